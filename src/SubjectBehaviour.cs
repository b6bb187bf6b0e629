using UnityEngine;

/// <summary>
/// The player's runner. Once the level is built it runs along the road in time with the song, turns
/// when a swipe matches the next turn, takes the power-ups its Trail meets, and ends the run when a
/// turn is missed or the road ends.
/// </summary>
public class SubjectBehaviour : MonoBehaviour
{
	[HideInInspector] public bool previewMode = false;
	[HideInInspector] public bool playing = false;
	public float powerupTime = 5f;
	public GameObject debriefPrefab;
	public GameObject magnetPrefab;

	private Level level;
	private Transform trail;
	private MessageManager messageManager;
	private ScoreHandler scoreHandler;
	private Directions.Direction heading = Directions.Direction.forward;
	private int nextTurn = 0;
	private float velocity;
	private bool runOver = false;
	private float autoTurnTime = 0f;
	private float badTripTime = 0f;
	private Vector3 swipeStart;
	private GameObject magnetObject;

	void Start()
	{
		level = transform.parent.GetComponent<Level>();
		trail = transform.FindChild("Trail");
		messageManager = GetComponentInChildren<MessageManager>();
		scoreHandler = GetComponentInChildren<ScoreHandler>();
	}

	void Update()
	{
		if (!playing)
		{
			if (runOver || !level.levelCreated)
				return;
			// Ticks per second times subjectVelocity, so the trail meets each note at its time.
			velocity = level.subjectVelocity * level.midi.bpm * 1000000f / level.midi.startTempo;
			trail.position = transform.position + transform.forward * level.cameraDisplacement;
			playing = true;
		}
		autoTurnTime -= Time.deltaTime;
		badTripTime -= Time.deltaTime;
		transform.position += Directions.vDirections[(int)heading] * velocity * Time.deltaTime;
		int swipe = ReadSwipe();

		GameObject turn = nextTurn < level.turnObjects.Length ? level.turnObjects[nextTurn] : null;
		if (turn != null)
		{
			Vector3 toTurn = turn.transform.position - trail.position;
			if (toTurn.sqrMagnitude <= level.squaredTurnDistance)
			{
				if (autoTurnTime > 0 || (swipe != 0 && Directions.pathDirections[(int)heading][swipe] == level.turns[nextTurn]))
					TakeTurn(turn, toTurn.magnitude / velocity);
			}
			else if (Vector3.Dot(toTurn, Directions.vDirections[(int)heading]) < 0)
				EndRun();
		}
		else if (Vector3.Dot(level.getLastPart().transform.position - trail.position, Directions.vDirections[(int)heading]) < 0)
			EndRun();
	}

	/// <summary>
	/// A mouse drag, press to release: its larger axis gives 1 right, 2 left, 3 up or 4 down, and 0
	/// for no swipe or one the level does not allow. A bad trip mirrors it.
	/// </summary>
	int ReadSwipe()
	{
		if (Input.GetMouseButtonDown(0))
			swipeStart = Input.mousePosition;
		if (!Input.GetMouseButtonUp(0))
			return 0;
		Vector3 delta = Input.mousePosition - swipeStart;
		if (delta.magnitude < 20f)
			return 0;
		if (badTripTime > 0)
			delta = -delta;
		if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			return delta.x > 0 ? (level.allowRightSwipe ? 1 : 0) : (level.allowLeftSwipe ? 2 : 0);
		return delta.y > 0 ? (level.allowUpSwipe ? 3 : 0) : (level.allowDownSwipe ? 4 : 0);
	}

	void TakeTurn(GameObject turn, float secondsOff)
	{
		heading = level.turns[nextTurn++];
		Vector3 direction = Directions.vDirections[(int)heading];
		transform.rotation = Quaternion.LookRotation(direction);
		transform.position = turn.transform.position - direction * level.cameraDisplacement;
		if (secondsOff <= level.perfectDeltaTime)
		{
			scoreHandler.PointsEarned(200);
			messageManager.spawnMessage("PERFECT!");
		}
		else
		{
			scoreHandler.PointsEarned(100);
			messageManager.spawnMessage("GOOD");
		}
	}

	void EndRun()
	{
		SendMessageUpwards("TrackOver", this);
	}

	/// <summary>
	/// Hides the score, shows the debrief under the level's UI camera and, outside preview mode, keeps
	/// the best stars: 0 to 3 from the share of the notes that were played.
	/// </summary>
	void ShowDebrief()
	{
		playing = false;
		runOver = true;
		BroadcastMessage("GameOver");
		Transform ui = level.transform.FindChild("UI");
		GameObject debrief = (GameObject)Instantiate(debriefPrefab, ui.position, ui.rotation);
		debrief.transform.parent = level.transform;
		if (previewMode)
			return;
		int played = 0;
		foreach (SfxTriggerBehaviour note in level.GetComponentsInChildren<SfxTriggerBehaviour>())
		{
			if (note.CompareTag("sfx"))
				played++;
		}
		int stars = level.totalNotes > 0 ? 3 * played / level.totalNotes : 0;
		string key = Application.loadedLevelName + "-stars";
		if (stars > PlayerPrefs.GetInt(key))
			PlayerPrefs.SetInt(key, stars);
	}

	void RestartLevel()
	{
		Application.LoadLevel(Application.loadedLevelName);
	}

	void TutorialDone()
	{
		PlayerPrefs.SetInt("tutorial-done", 1);
	}

	public void autoTurnPowerup()
	{
		autoTurnTime = powerupTime;
		messageManager.spawnMessage("AUTO TURN", true);
	}

	public void badTrip()
	{
		badTripTime = powerupTime;
		messageManager.spawnMessage("BAD TRIP", true);
	}

	public void downer()
	{
		scoreHandler.PointsEarned(-100);
		messageManager.spawnMessage("DOWNER", true);
	}

	public void magnet()
	{
		messageManager.spawnMessage("MAGNET", true);
		if (magnetObject != null)
			return;
		magnetObject = (GameObject)Instantiate(magnetPrefab, transform.position, transform.rotation);
		magnetObject.transform.parent = transform;
		magnetObject.GetComponent<MagnetBehaviour>().trail = trail;
	}

	void magnetEnd()
	{
		magnetObject = null;
	}
}
