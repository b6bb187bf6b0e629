using UnityEngine;
using System;

//An array of notes that represent a single instrument
public class MidiTrack{
	public int currentPosition=0;
	public string name=null;

	public Note[] notes = new Note[100000];

	/// <summary>
	/// Number of filled slots; notes[0..cantBeats) are the parsed entries in parse order.
	/// </summary>
	public int cantBeats=0;

	public void addNote(Note n) {
		notes[cantBeats++]=n;
	}

	//Fetches the next note and increments the currentPosition
	public Note getNoteAndSkip {
		get {
			if(currentPosition<cantBeats) {
				return notes[currentPosition++];
			}
			else {
				return null;
			}
		}
	}

	//Gets a reference to the current note
	public Note currentNote {
		get {
			if(currentPosition<cantBeats) {
				return notes[currentPosition];
			}
			else {
				return null;
			}
		}
	}

	//Gets a reference to the last note
	public Note lastNote {
		get {
			if(currentPosition>0 && currentPosition<=cantBeats) {
				return notes[currentPosition-1];
			}
			else {
				return null;
			}
		}
	}


	//Should be called when the notes have all been parsed
	public void cleanUp() {
		//Remove null items
		Note[] n = new Note[cantBeats];
		Array.Copy(notes,n,cantBeats);
		notes=n;

		if(name==null) {
			name="dummy";
		}

	}


	//Gets the time where the track gets to the first note
	public float startBeat {
		get {
			if(notes!=null && notes.Length>0 && notes[0]!=null) {
				return notes[0].time;
			} else {
				return 0;
			}
		}
	}

	/// <summary>
	/// Advances past every note strictly earlier than currentBeat; a later note stops it.
	/// </summary>
	public void skipTo(float currentBeat) {
		while(currentPosition<notes.Length && notes[currentPosition].time<currentBeat) {
			currentPosition++;
		}
	}



	//Merges the other array with this one, and then sorts by time
	//This track will keep its currentPosition. The time will be the same if possible

	public void mergeWith(Note[] other) {
		//Copy the other notes at the end of this notes
		if(notes!=null) {
			Note[] merged = new Note[cantBeats+other.Length];
			Array.Copy(notes,merged,cantBeats);
			Array.Copy(other,0,merged,cantBeats,other.Length);
			notes=merged;
			cantBeats=merged.Length;

			//Sort the array by beat
			Array.Sort(notes,(Note n1,Note n2) => (int) (n1.time*1000-n2.time*1000));
		}
	}


}
