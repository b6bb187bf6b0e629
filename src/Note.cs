using UnityEngine;

/// <summary>
/// Either a sound note with tune, volume and duration, or a tempo change carrying tempo.
/// </summary>
public class Note {
	/// <summary>
	/// Raw tick value from the parsed text, not converted to seconds.
	/// </summary>
	public float time;  //Value in seconds when note occurs
	public int tune;
	public float volume;
	public float duration;
	public MidiTrack track;
	public string type="sound";		//sound / tempo
	public float tempo;

	//Info of each note ( information from midi parsing )
	public void DebugInfo() {
		Debug.Log ("Time:\t"+time+"\ttune:\t"+tune+"\tvolume:\t"+volume+"\tduration:\t"
		           +duration+"\ttype:"+type+"\ttempo"+tempo);
	}
}
