using System.Linq;
using System;
using UnityEngine;

//ParserContainer for a midi music piece
//when parsing isn't the class alone but actually the monobehaviour script
//Contains all the tracks of the music piece
public class MidiParser{
	
	/// <summary>
	/// Tracks that have at least one note, sorted by the time of their first note.
	/// </summary>
	public MidiTrack[] tracks;
	public float songTempo;
	public MidiTrack currentTrack;
	public float currentBeat=0;
	public bool done;
	public float bpm;
	public float startTempo;
	public float tempo=-1;


	/// <summary>
	/// Splits on "Start_track", so any text before the first marker becomes its own track and is
	/// dropped if it has no notes.
	/// </summary>
	public void readChannelTimes(TextAsset notesTxt)  {
		//Divide the text per track
		string[] trackDelimiters ={"Start_track"};
		string[] trackTexts = notesTxt.text.Split(trackDelimiters,StringSplitOptions.None);

		MidiTrack[] parsedTracks = new MidiTrack[trackTexts.Length];
		int cantValidTracks=0;
		for(int trackIndex=0; trackIndex<trackTexts.Length;trackIndex++) {
			//Parse each track
			string s = trackTexts[trackIndex];
			MidiTrack track = parseTrack(s);
			// A track counts as valid only if it holds at least one note or tempo entry.
			if(track.cantBeats>0) {
				parsedTracks[cantValidTracks++]= track;
			}
			Debug.Log (track.name);
		}
		
		tracks = new MidiTrack[cantValidTracks];
		Array.Copy(parsedTracks,tracks,cantValidTracks);
		
		//Sort the tracks from lowest to highest startBeat
		Array.Sort (tracks,(MidiTrack t1,MidiTrack t2) => (int)(t1.startBeat-t2.startBeat));
		tempo=startTempo;
		songTempo=1;
	}

	public void DebugMidi() {
		//Print each track info
		foreach (MidiTrack t in tracks) {
			Debug.Log ("Track: "+t.name);
			foreach(Note n in t.notes) {
				n.DebugInfo();
			}

		}

	}

	//Parses one track of a midi file
	private MidiTrack parseTrack(string trackString) {
		MidiTrack track = new MidiTrack();
		string[] lines = trackString.Split('\n');

		//Parse each line and add it to the track
		foreach (string s in lines) {
			parseNote(s,track);
		}

		//Trim the unused space
		track.cleanUp();


		return track;
	}

	//Converts the string representation of a note to an actual Note Object
	private Note parseNote(string line,MidiTrack mt) {
		// Lines are comma separated with a leading space kept on each field, which is why the
		// compared strings start with a space.
		string[] splittedLine = line.Split(',');

		//Discard lines shorter than 3 and well formatted lines
		if(splittedLine.Length>2) {
			//Only parse "note on" events
			if(splittedLine[2]==" Note_on_c" && Convert.ToInt32(splittedLine[5])>0) {
				//Parse the time and tune
				Note n = new Note();
				n.time = Convert.ToInt32(splittedLine[1]);
				n.tune=Convert.ToInt32(splittedLine[4]);
				n.volume = Convert.ToInt32(splittedLine[5]);
				n.track = mt;
				n.type="sound";
				mt.addNote(n);

				return n;
			} 

			//When a note off appears, set its duration in the correspondent note on
			else if(splittedLine[2]==" Note_off_c" || (splittedLine[2] ==" Note_on_c" && Convert.ToInt32(splittedLine[5])==0)) {
				//The note off tim is converted to miliseconds
				setNoteDuration(Convert.ToInt32(splittedLine[4]),Convert.ToInt32(splittedLine[1]),mt);
			} else if(splittedLine[2]==" Title_t" || splittedLine[2]==" Instrument_name_t") {
				// Drops the first character, then all quotes and spaces, so a name like "Piano
				// jumps" becomes Pianojumps.
				mt.name=splittedLine[3].Substring(1,(splittedLine[3].Length-1)).Replace("\"",string.Empty).Replace(" ",string.Empty);
			}
			else if(splittedLine[2]==" Header") {
				bpm = Convert.ToInt32(splittedLine[5]);
			}

			//Change the tempo at a specific time
			else if(splittedLine[2]==" Tempo") {
				// Only the first tempo line sets startTempo; later ones are stored as tempo notes
				// and applied during playback.
				if(tempo==-1) {
					tempo = Convert.ToInt32(splittedLine[3]);
					startTempo = tempo;
				}
				Note tempoNote = new Note();
				tempoNote.type="tempo";
				tempoNote.time = Convert.ToInt32(splittedLine[1]);
				tempoNote.tempo=Convert.ToInt32(splittedLine[3]);
				tempo = tempoNote.tempo;
				mt.addNote(tempoNote);
				return tempoNote;
			}


		}
		return null;
	}

	//Sets the note duration given its note off.
	private void setNoteDuration(int noteOffTune, int noteOffTime, MidiTrack track) {
		//Find the last note with that tune 
		Note holdNote=null;
		foreach(Note n in track.notes) {
			//Quit at null
			if(n==null) {
				continue;
			}
			// Picks the last still-open note (duration 0) with the same tune, so overlapping equal
			// notes close newest first.
			if(n.tune==noteOffTune && n.duration==0) {
				holdNote=n;
			}
		}

		//Set its duration
		if(holdNote!=null) {
			//Pasa a milisegundos y lo guarda
			holdNote.duration = (noteOffTime-holdNote.time)*.000001f*tempo/bpm;
		}
	}


	public int currentTrackIndex {
		get {
			return Array.IndexOf(tracks,currentTrack);
		}
	}

	/* Writes each track in the array until one goes faster than the current beat
	 */ 
	//Returns the amount of beats the next note is far away (in seconds)
	public float MoveAllTracks() {
		// Sentinel larger than any expected gap; gaps of 1000000 or more are never picked.
		float shortestChange = 1000000;
		for(int trackIndex=0; trackIndex<tracks.Length;trackIndex++) {
			MidiTrack track = tracks[trackIndex];
			//Skip if track is done
			if(track.currentPosition>=track.notes.Length) continue;

			if((track.notes[track.currentPosition].time-currentBeat)*songTempo<shortestChange) {
				shortestChange = track.notes[track.currentPosition].time-currentBeat;
				currentTrack = track;
				shortestChange=shortestChange*songTempo;
			}
		}

		//Do the move in the track with the shortest change item
		Note n = currentTrack.getNoteAndSkip;

		if(n==null) {
			//Means the song is done
			done=true;
			return -1;
		}

		//Check tempo change
		if(n.type=="tempo") {
			Debug.Log("Tempo note: "+n.tempo+" "+tempo);
			// Example: startTempo 500000 and a tempo note of 250000 give songTempo 0.5.
			songTempo=n.tempo/startTempo;
			tempo=n.tempo;
		}
		
		currentBeat = n.time;
		return (shortestChange);
	}

	public float updateTempo(float multi) {
		tempo = multi;
		//song Tempo is 100000
		//Multiply by 100000 to get the real speed
		songTempo = 100000*bpm/tempo;
		Debug.Log ("Update tempo: "+multi);
		return songTempo;
	}



}
