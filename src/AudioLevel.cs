using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A level whose road comes from the beats found in a music file: the beats are written as note-file
/// text, 1000 ticks a second, and built through Level's own code.
/// </summary>
public class AudioLevel : Level
{
	private Dictionary<string, List<float>> beats = new Dictionary<string, List<float>>();

	public void AddBeat(float seconds, string trackName)
	{
		if (!beats.ContainsKey(trackName))
			beats[trackName] = new List<float>();
		beats[trackName].Add(seconds);
		Debug.Log("Beat: " + trackName + " at " + seconds + " s");
	}

	void LevelCreated()
	{
		StringBuilder text = new StringBuilder();
		text.Append("0, 0, Header, 1, " + (beats.Count + 1) + ", 1000\n");
		text.Append("1, 0, Start_track\n1, 0, Tempo, 1000000\n");
		int track = 2;
		foreach (KeyValuePair<string, List<float>> item in beats)
		{
			text.Append(track + ", 0, Start_track\n");
			text.Append(track + ", 0, Title_t, \"" + item.Key + "\"\n");
			foreach (float seconds in item.Value)
				text.Append(track + ", " + (int)(seconds * 1000) + ", Note_on_c, 0, 60, 100\n");
			track++;
		}
		TrackNotesFile = new TextAsset(text.ToString());
		CreateLevel();
	}
}
