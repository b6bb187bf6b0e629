using System;
using UnityEngine;

/// <summary>
/// Builds a chain of jump disks from the "jumps" tracks at Start, then drifts above the current
/// disk while keeping the audio in step.
/// </summary>
public class SapoBehaviour : MonoBehaviour {

	AudioSource audioSource;
	MidiParser midi;

	//Resources
	public TextAsset TrackNotesFile;
	public GameObject jumpNotePrefab;
	public GameObject dropNotePrefab;
	public TrackNote[] roadCubes;

	public GameObject currentDisk;

	[Serializable]
	public class TrackNote {
		public string name;
		public GameObject noteModel;
	}

	//A reference to the second when the sapo was created.
	float elapsed;

	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource> ();

		//Parse the midi file
		midi = new MidiParser ();
		midi.readChannelTimes (TrackNotesFile);


		//Create a link chain of disks until the end of the song
		//Go through all the tracks
		GameObject previousDisk = null;
		int notesCount = 0;
		float maxDistance = 3.5f;
		// Runs through the whole song at once; MoveAllTracks returns -1 at the end.
		while (true) {
			//Move until any track
			float toMove = midi.MoveAllTracks ();
			//Quit if the song finishes
			if (toMove < 0)
				break;

			// MoveAllTracks has already consumed a note, so this is the one after it, or null at
			// the end of the track.
			Note currentNote = midi.currentTrack.currentNote;

			//Jump notes Tracks (instrument names)
			if (midi.currentTrack.name.Contains("jumps")) {
				Vector3 newPos;
				if(previousDisk==null) {
					newPos = Vector3.zero;
				}
				else {
					// Max always gives at least 15 along x, and z is reset to (tune-64)*0.4, e.g.
					// tune 69 gives z 2.
					newPos = previousDisk.transform.position + Vector3.right*Math.Max((currentNote!=null?currentNote.duration*3:5),15) 
						+ ((Vector3.forward*(currentNote!=null?currentNote.tune-64:UnityEngine.Random.Range(-4.5f,5.5f))*.4f) - new Vector3(0,0,previousDisk.transform.position.z));
					// The 15-unit minimum is always over 3.5, so each disk is pulled back to 3.5
					// units from the previous one.
					if(Vector3.Distance(previousDisk.transform.position,newPos)>maxDistance) {
						Debug.Log("Muy lejos");
						newPos=previousDisk.transform.position+(newPos-previousDisk.transform.position).normalized*maxDistance;
					}
				}
				//Instantiate the disk and send the note information
				GameObject jump=Instantiate(jumpNotePrefab,newPos,Quaternion.identity) as GameObject;
				if(currentNote!=null) {
					jump.SendMessage("SetTime",currentNote.time);
				}
				jump.SendMessage("SetSapo",this);

				//In order to be chained, it will need the previous note
				if(previousDisk!=null) {
					previousDisk.SendMessage("NextDisk",jump);
				}
				previousDisk=jump;
				notesCount++;
			}
			
			// Still true on later steps while notesCount is 1, so currentDisk keeps following the
			// first disk.
			if (notesCount == 1) {
				//The sapo should spawn in the first disk
				currentDisk=previousDisk;
			}
		}

	}

	//Changes the target of the sapo with the next note in the chain
	public void SetCurrentDisk(GameObject g) {
		Debug.Log("SetcurrentDisk");
		currentDisk = g;
	}

	//Searches the object reference to the note model in the info
	GameObject getInstrumentModel(string trackName) {

		foreach(TrackNote t in roadCubes) {
			if(t==null || t.name==null) continue;
			if(t.name.Replace("\"",string.Empty)==trackName.Replace("\"",string.Empty)) {
				return t.noteModel;
			}
		}	

		//In case no resource with that name was found, return a random one
		return roadCubes[midi.currentTrackIndex%roadCubes.Length].noteModel;
	}
	
	
	void Update () {
		elapsed += Time.deltaTime;

		// Rewinds or skips the audio only when it drifts more than 0.1 s from the game time.
		if (Mathf.Abs (audioSource.time - elapsed) > 0.1f) {
			audioSource.time = elapsed;
		}
		
		//Component not ready
		if (currentDisk == null)
			return;

		//Continue towards next disk
		transform.position = Vector3.Lerp (transform.position, currentDisk.transform.position + Vector3.up * 10, .05f);

	}
	
	//Temp buttons
	void OnGUI() {
		if(GUI.Button(new Rect(0,0,100,100),"RESTART")) {
			Application.LoadLevel(Application.loadedLevel);
		}
		if(GUI.Button(new Rect(0,110,100,100),"MENU")) {
			Application.LoadLevel("tracklist");
		}
	}



}
