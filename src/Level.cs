/*
 * Builds a level's road from a note file. CreateLevel has MidiParser read the file. CreatePath
 * then steps through the parsed tracks, placing one piece per step along the current heading: a
 * turn cube where curveConditions allows one, otherwise a track-specific road part. Road parts
 * tagged "mutesfx" are counted and passed to PatternManager. In non-preview mode, pills are
 * scattered between pathNote objects afterwards. roadParts, turns and turnObjects are filled
 * during that pass and read afterwards by getNextCurveDirection and getLastPart, so CreateLevel
 * must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level : MonoBehaviour
{

	public static List<string> LevelNames = new List<string>() {   
		"going_up",
		"tomi",
		"cosetta",
		"sumith_1",
		"24Hs",
		"nohayesquinas",
		"angel_live",
		"amediskiada",
		"santa",
	};
	[System.Serializable]
	public class TrackNote
	{
		public string name;
		public GameObject noteModel;
	}

	/// <summary>
	/// Heading after each turn, stored in creation order by CreatePath; getNextCurveDirection reads
	/// it back by turn number.
	/// </summary>
	public Directions.Direction[] turns;
	/// <summary>
	/// Next free slot in turnObjects, advanced once per createCurve call.
	/// </summary>
	int turnIndex = 0;
	protected PatternManager patternManager;
	public MidiParser midi;
	private GameObject lastNoteFx;
	private GameObject firstNoteFx;

	public GameObject[] pillTypes = new GameObject[0];
	public TrackNote[] roadCubes;
	public int totalNotes = 0;
	public GameObject turnCube;
	/// <summary>
	/// Set in CreateLevel as (turnTolerance * subjectVelocity)²; with the defaults 30 and 1 that is
	/// 900.
	/// </summary>
	[HideInInspector]  public float squaredTurnDistance;
	public float perfectDeltaTime = 0.1f;
	public TextAsset TrackNotesFile;
	public float cameraDisplacement;
	public bool useCurveNotes;
	public float skipTo = 0f;
	/// <summary>
	/// Minimum beat gap between turns; each turn taken from a "curves" track multiplies it by
	/// difficultyAccelerator while it is still above minTurnTime. From 2000 at 0.98 it is 1507.2
	/// after 14 turns and drops to about 1477 on the 15th, then stops shrinking.
	/// </summary>
	public float turnTime = 2000f;
	public float minTurnTime = 1500f;
	public float noteTurnTime = 700f;
	public float difficultyAccelerator = 0.98f;
	public float subjectVelocity = 1f;
	public float turnTolerance = 30f;
	public bool randomCurves = true;

	public int randomPillsSpaned = 10;
	public int maxTutorialArrows = 5;

	[System.Serializable]
	public class DifficultySettings
	{
		public float turnTime = 2000f;
		public float minTurnTime = 1500f;
		public float noteTurnTime = 700f;
		public float difficultyAccelerator = 0.98f;
		public float subjectVelocity = 1f;
	}
	/// <summary>
	/// Beat of the last turn and of the last "mutesfx" note, used to measure gaps in
	/// curveConditions.
	/// </summary>
	protected float lastTurnTime = 0f;
	protected float lastNoteTime = 0f;
	protected GameObject[] roadParts;
	[HideInInspector] public GameObject[] turnObjects;
	[HideInInspector] public bool levelCreated = false;
	private bool showTutorial = false;
	private bool previewMode = false;
	public DifficultySettings[] levelSettings;

	/// <summary>
	/// Cleared when a "mutesfx" note is placed and set again after each turn; while false and
	/// allowDownSwipe is on, index 4 is banned in getNextCurveRotation.
	/// </summary>
	protected bool allowDownSwipeTemp = true;
	public bool allowDownSwipe = true;
	public bool allowUpSwipe = true;
	public bool allowRightSwipe = true;
	public bool allowLeftSwipe = true;

	private SubjectBehaviour subject;

	void Start()
	{
		// A level without a note file (AudioLevel) fills it later and builds then.
		if (TrackNotesFile != null)
			CreateLevel();
	}

	/// <summary>
	/// Arrays are fixed capacities (1000 turns, 10000 road parts); roadParts is trimmed to the used
	/// length afterwards. The preview-mode pref is read once and reset to 0, so preview applies to
	/// a single build.
	/// </summary>
	public virtual void CreateLevel()
	{
		subject = GetComponentInChildren<SubjectBehaviour>();
		midi = new MidiParser();

		//Load midi json file
		midi.readChannelTimes(TrackNotesFile);
		//Init variables
		turns = new Directions.Direction[1000];
		roadParts = new GameObject[10000];
		turnObjects = new GameObject[1000];
		squaredTurnDistance = Mathf.Pow(turnTolerance * subjectVelocity, 2);
		showTutorial = PlayerPrefs.GetInt("tutorial-done") == 0;
		previewMode = PlayerPrefs.GetInt("preview-mode") == 1;
		//Start creating level
		int len = CreatePath();
		// Trimming makes getLastPart return the final placed piece instead of an empty slot.
		if (len < roadParts.Length)
		{
			GameObject[] newRoadParts = new GameObject[len];
			System.Array.Copy(roadParts, newRoadParts, len);
			roadParts = newRoadParts;
		}
		subject.previewMode = previewMode;
		levelCreated = true;
		PlayerPrefs.SetInt("preview-mode", 0);
	}

	/// <summary>
	/// Slot 0 is a "dummy" model placed cameraDisplacement ahead. Each loop step advances the
	/// parser with MoveAllTracks, whose return value, scaled by subjectVelocity, is the distance
	/// from the previous piece. Returns the number of slots used.
	/// </summary>
	int CreatePath()
	{
		Directions.Direction startDirection = Directions.Direction.forward;
		turnObjects = new GameObject[1000];
		roadParts[0] = (GameObject)Instantiate(
			getInstrumentModel("dummy"),
			transform.position + Directions.vDirections[(int)startDirection] * cameraDisplacement,
			Quaternion.identity);
		patternManager = new PatternManager();
		GameObject prevCube = roadParts[0];

		if (showTutorial)
		{
			GameObject _tutorial = Instantiate(getInstrumentModel("firstturntutorial"), roadParts[0].transform.position, Quaternion.identity) as GameObject;
			_tutorial.transform.parent = transform;
		}
		int tutorialsCount = 0;
		float cubeDistance = 0;

		int i;
		for (i = 1; i < roadParts.Length; i++)
		{
			cubeDistance = midi.MoveAllTracks() ;
			// In preview mode the path ends once currentBeat passes 60 * bpm * 1000000 /
			// startTempo.
			if (previewMode && midi.currentBeat > 60f * midi.bpm * (1000000f / midi.startTempo))
			{
				break;
			}
			if (midi.done)
			{
				break;
			}
			Vector3 nextCubePos = roadParts[i - 1].transform.position + Directions.vDirections[(int)startDirection] * cubeDistance * subjectVelocity;

			// prevCube changes only at turns, so a non-"background" piece within 0.4 units of the
			// last turn (or the start piece) is dropped; i-- makes the next step reuse the slot.
			if (Vector3.Distance(nextCubePos, prevCube.transform.position) < 0.4f && midi.currentTrack.name != "background")
			{
				i--;
			}
			else if (curveConditions(nextCubePos, i, midi.currentTrack.name))
			{
				// With maxTutorialArrows 5, turns 0–4 get an arrow 5 units before them, and turn 5
				// gets the "donetutorial" marker and ends the tutorial.
				if (showTutorial)
				{
					if (tutorialsCount < maxTutorialArrows)
					{
						Instantiate(getInstrumentModel("turntutorial"), nextCubePos - Directions.vDirections[(int)startDirection] * 5f, Quaternion.identity);
					}
					else
					{
						Instantiate(getInstrumentModel("donetutorial"), nextCubePos - Directions.vDirections[(int)startDirection] * 5f, Quaternion.identity);
						showTutorial = false;
					}
				}


				int nextCurveRotation = getNextCurveRotation(nextCubePos, startDirection);
				// tutorialsCount advances on every turn, so it also serves as the index into
				// turns.
				turns[tutorialsCount++] = startDirection = createCurve(nextCubePos, i, startDirection, nextCurveRotation, prevCube);
				prevCube = roadParts[i];
				lastTurnTime = midi.currentBeat;
				allowDownSwipeTemp = true;
			}
			else
			{
				createRoadPart(nextCubePos, i, startDirection, midi.currentBeat, prevCube);
			}

		}

		if (!previewMode)
			addRandomPills();
		return i;
	}

	float getLastTurnDistance()
	{
		return midi.currentBeat - lastTurnTime;
	}

	float getLastNoteDistance()
	{
		return midi.currentBeat - lastNoteTime;
	}
	/// <summary>
	/// In random mode a turn needs more than turnTime beats since the last one and Random.value
	/// above 0.2 / gap; with a gap over 2000 that bar is below 0.0001. Otherwise the current track
	/// must be named "curves" (quotes stripped), with enough beats since both the last turn and the
	/// last note.
	/// </summary>
	bool curveConditions(Vector3 pos, int index, string trackName)
	{
		bool conditions = false;
		if (randomCurves && Random.value > 0.2f / getLastTurnDistance() && getLastTurnDistance() > turnTime)
		{
			conditions = true;
		}
		else if (!randomCurves && trackName != null && getLastTurnDistance() > turnTime && getLastNoteDistance() > noteTurnTime)
		{
			trackName = trackName.Replace("\"", string.Empty);
			if (trackName == "curves")
			{
				conditions = true;
				if (turnTime > minTurnTime)
				{
					turnTime *= difficultyAccelerator;
				}
			}
		}
		return conditions;
	}
	/// <summary>
	/// Returns 1–4, an index into pathDirections for the current heading. The ban array's order
	/// ties 1 to right, 2 left, 3 up and 4 down. For a "curves" note with useCurveNotes on, tune %
	/// 4 + 1 is used directly: tune 62 gives 3. Otherwise up to four picks are made, each
	/// preferring an unbanned index within 10 draws and then banning it. A pick is accepted when no
	/// collider lies within 130 units that way; if all four are blocked, the last pick is returned
	/// anyway.
	/// </summary>
	protected int getNextCurveRotation(Vector3 pos, Directions.Direction currentDirection)
	{
		if (useCurveNotes && midi.currentTrack.name.Replace("\"", string.Empty) == "curves" && midi.currentTrack.currentNote != null)
		{
			Debug.Log("hard tracked curve");
			return (midi.currentTrack.currentNote.tune % 4) + 1;
		}

		int nextInds = 0;
		bool[] banDirections = new bool[4] { !allowRightSwipe, !allowLeftSwipe, !allowUpSwipe, !allowDownSwipe };
		if (allowDownSwipe)
		{
			banDirections[3] = !allowDownSwipeTemp;
		}

		for (int i = 0; i < 4; i++)
		{
			int repeats = 10;
			while (repeats-- > 0)
			{
				nextInds = Random.Range(1, 5);
				if (banDirections[nextInds - 1] == false)
					break;
			}
			banDirections[nextInds - 1] = true;

			//checking  collision;
			if (!Physics.Raycast(pos, Directions.vDirections[(int)Directions.pathDirections[(int)currentDirection][nextInds]], 130))
			{
				break;
			}
		}
		if (nextInds == 4 && !allowDownSwipeTemp)
		{
			Debug.Log("Fucking down with notes");
		}
		return nextInds;
	}

	/// <summary>
	/// Faces the model along the heading and parents it to the level. A "mutesfx" tag marks a
	/// counted note: it updates totalNotes and lastNoteTime, bans the down swipe until the next
	/// turn, and hands the note's tune, if any, to PatternManager.
	/// </summary>
	protected void createRoadPart(Vector3 pos, int index, string trackName, Directions.Direction currDir, float beat, GameObject parent)
	{
		GameObject cube = (GameObject)Instantiate(getInstrumentModel(trackName), pos, Quaternion.identity);

		cube.transform.rotation = Quaternion.LookRotation(Directions.vDirections[(int)currDir]);

		roadParts[index] = cube;
		cube.transform.parent = transform;

		if (cube.CompareTag("mutesfx"))
		{
			totalNotes++;
			lastNoteTime = beat;
			allowDownSwipeTemp = false;
			if (midi.currentTrack.currentNote != null)
			{
				patternManager.setNextNote(cube, midi.currentTrack.currentNote.tune);
			}
			else
			{
				patternManager.setNextNote(cube);

			}
		}
	}
	/// <summary>
	/// Both shorter overloads end here with midi.currentTrack.name as the model key.
	/// </summary>
	protected void createRoadPart(Vector3 pos, int index, Directions.Direction currDir, float beat, GameObject parent)
	{
		createRoadPart(pos, index, currDir, Vector3.zero, beat, parent);
	}

	protected void createRoadPart(Vector3 pos, int index, Directions.Direction currDir, Vector3 scale, float beat, GameObject parent)
	{
		createRoadPart(pos, index, midi.currentTrack.name, currDir, beat, parent);
	}


	/// <summary>
	/// The turn cube faces the old heading and is rolled about its own forward axis by the chosen
	/// angle; the new heading comes from pathDirections. Its trigger box reaches back toward the
	/// previous turn. If that turn is 40 units back, depth is 50 and the centre is at -18.75, so
	/// the box spans z -43.75 to 6.25.
	/// </summary>
	protected Directions.Direction createCurve(Vector3 pos, int index, Directions.Direction currDir, int nextRotation, GameObject lastTurn)
	{
		float[] angles = new float[] { Mathf.PI, 0, 3 * Mathf.PI / 2, Mathf.PI / 2 };
		Directions.Direction prevDirection = currDir;
		GameObject turn = (GameObject)Instantiate(turnCube, pos, Quaternion.identity);
		turn.transform.rotation = Quaternion.LookRotation(Directions.vDirections[(int)currDir]);
		// Angles are in radians, indexed by rotation - 1: 1→π, 2→0, 3→3π/2, 4→π/2, about the
		// turn's own forward, which is the heading.
		turn.transform.RotateAroundLocal(Vector3.forward, angles[nextRotation - 1]);

		roadParts[index] = turn;
		currDir = Directions.pathDirections[(int)currDir][nextRotation];
		turnObjects[turnIndex++] = turn;
		patternManager.createPattern(turn);

		BoxCollider col = turn.AddComponent<BoxCollider>();
		col.isTrigger = true;
		float nextSize = Vector3.Distance(turn.transform.position, lastTurn.transform.position) * 1.25f;
		col.size = new Vector3(5, 5, nextSize);
		col.center = new Vector3(0, 0, nextSize * -0.375f);
		return currDir;
	}

	/// <summary>
	/// BroadcastMessage reaches components on this object and all its children.
	/// </summary>
	public void SetSongTime(float t)
	{
		gameObject.BroadcastMessage("SetSongTime", t);
	}
	/// <summary>
	/// Gathers roadParts[0] and every pathNote-layer object, in order. The two spare slots keep
	/// notes[randomInd + 1] in range, and the null after the last note makes the final index
	/// unusable. Each round draws up to 10 unused indices from 1 to arrIndex-1, skips pairs under 1
	/// unit apart, and places a pill midway, facing the next note. Running out of pill types ends
	/// all rounds.
	/// </summary>
	private void addRandomPills()
	{
		GameObject[] notes = new GameObject[roadParts.Length + 2];
		int arrIndex = 0;
		notes[arrIndex++] = roadParts[0];
		foreach (GameObject item in roadParts)
		{

			if (item != null && item.layer == LayerMask.NameToLayer("pathNote"))
			{
				notes[arrIndex++] = item;
			}
		}

		// Starts as zeros, which never clash because draws begin at 1.
		int[] alreadyUsedInds = new int[randomPillsSpaned];
		int currUsedInd = 0;

		for (int i = 0; i < randomPillsSpaned; i++)
		{
			int randomInd = 0;
			int reps = 10;
			while (reps-- > 0)
			{
				randomInd = Random.Range(1, arrIndex);
				if (System.Array.IndexOf(alreadyUsedInds, randomInd) == -1)
				{
					GameObject currentNote = notes[randomInd];
					GameObject nextNote = notes[randomInd + 1];
					if (currentNote == null || nextNote == null)
						continue;
					Vector3 diff = nextNote.transform.position - currentNote.transform.position;
					if (diff.magnitude < 1)
						continue;
					GameObject pillType = getPillType();
					if (pillType == null)
						return;
					Instantiate(pillType, currentNote.transform.position + diff * 0.5f, Quaternion.LookRotation(diff));
					break;
				}
			}
			// Records the last index drawn even when no pill was placed in that round.
			alreadyUsedInds[currUsedInd++] = randomInd;
		}
	}

	/// <summary>
	/// Each drawn slot is nulled, so a prefab is used at most once for this component's lifetime.
	/// Returns null when 10 draws hit only empty slots.
	/// </summary>
	private GameObject getPillType()
	{
		int reps = 10;
		GameObject pillType = null;
		while (pillType == null && reps-- > 0)
		{
			int index = Random.Range(0, pillTypes.Length);
			pillType = pillTypes[index];
			pillTypes[index] = null;
		}
		return pillType;
	}

	/// <summary>
	/// Names match with double quotes stripped on both sides, and the first match wins. Without a
	/// match, the last "others" entry is returned, or null if there is none.
	/// </summary>
	protected GameObject getInstrumentModel(string trackName)
	{
		GameObject defaultInstrument = null;
		foreach (TrackNote item in roadCubes)
		{
			if (item == null || item.name == null)
				continue;

			if (item.name == "others")
				defaultInstrument = item.noteModel;
			if (item.name.Replace("\"", string.Empty) == trackName.Replace("\"", string.Empty))
			{
				return item.noteModel;
			}
		}
		return defaultInstrument;

	}

	public Vector3 getNextCurveDirection(int currentTurn)
	{
		return Directions.vDirections[(int)turns[currentTurn]];
	}

	public GameObject getLastPart()
	{
		return roadParts[roadParts.Length - 1];
	}

}
