/*
 * Builds a throwaway home whose Music folder holds a text file, an empty mp3 and a three-second
 * WAV of clicks, then drives the audio_level scene through Play. Only the WAV may be offered, and
 * picking it must log one cymbal beat per click, build the level and play the clip once. A second
 * test feeds an EnergyBeatDetector two-sample blocks at set times and checks which count as beats
 * and how the gaps are binned.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NAudio.Wave;
using UnityEngine;
using Xunit;

public class AudioTests
{
	[Fact]
	public void PickedWavBecomesALevelWithAPartPerBeat()
	{
		// A fresh GUID folder, so no earlier run's files reach the picker.
		string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		string music = Path.Combine(home, "Music");
		Directory.CreateDirectory(Path.Combine(music, "old"));
		File.WriteAllText(Path.Combine(music, "notes.txt"), "");
		File.WriteAllText(Path.Combine(music, "old", "song.mp3"), "");
		// Loud clicks, each at the start of a 1014-frame analysis window.
		int[] windows = { 22, 44, 65, 87, 109 };
		// The upper-case extension must still be picked; the format is 44100 Hz, 16-bit mono.
		using (WaveFileWriter writer = new WaveFileWriter(Path.Combine(music, "old", "clicks.WAV"), new WaveFormat(44100, 16, 1)))
		{
			// Each click is 300 samples of a square wave, ±0.9 flipping every 10 samples; window
			// 22 starts at sample 22308.
			for (int i = 0; i < 44100 * 3; i++)
				writer.WriteSample(windows.Any(w => i >= w * 1014 && i < w * 1014 + 300) ? (i % 20 < 10 ? 0.9f : -0.9f) : 0f);
		}
		// Saved so the finally block can put it back for later tests.
		string oldHome = Environment.GetEnvironmentVariable("HOME");
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
		try
		{
			Play.Start("audio_level", "", "tutorial-done");
			Play.Frames();
		}
		finally
		{
			Environment.SetEnvironmentVariable("HOME", oldHome);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
		}
		Assert.Equal(new[] { "clicks.WAV" }, Host.buttons.Select(b => b.Value));
		Rect r = Host.buttons[0].Key;
		// Rect y counts from the top and screen points from the bottom, so this lands 5 pixels
		// inside the button's top-left corner.
		Play.Click(new Vector3(r.x + 5, Screen.height - r.y - 5));
		Play.Frames(2);
		float[] beats = Play.Log.Select(l => Regex.Match(l, "^Beat: cymbal at (.*) s$")).Where(m => m.Success).Select(m => float.Parse(m.Groups[1].Value)).ToArray();
		// Window 22 gives 22 × 1014 / 44100 ≈ 0.506 s.
		Assert.Equal(windows.Select(w => w * 1014 / 44100f), beats);
		Assert.DoesNotContain(Play.Log, l => l.StartsWith("Beat: beat"));
		AudioLevel level = Play.Find<AudioLevel>();
		// Every beat becomes either a note or a turn.
		Assert.Equal(beats.Length, level.totalNotes + level.turnObjects.Count(t => t != null));
		Assert.True(Play.Find<SubjectBehaviour>().playing);
		Assert.True(Play.Named("Listener").GetComponent<AudioSource>().isPlaying);
		// Once the clip has played to its end, it is neither analysed nor played again.
		Play.Frames(200);
		Assert.Single(Play.Log, l => l.StartsWith("Done processing"));
		Assert.False(Play.Named("Listener").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void EnergyBeatDetectorNeedsARiseAndAGap()
	{
		LevelAudioListener.EnergyBeatDetector detector = new LevelAudioListener.EnergyBeatDetector(null, 2);
		double[] silence = { 0, 0 }, loud = { 1, -1 }, soft = { 0.15, 0.15 };
		Assert.False(detector.findBeat(silence, 0f, 0.1f, 0.1f, true));
		Assert.True(detector.findBeat(loud, 0.2f, 0.1f, 0.1f, true));
		Assert.False(detector.findBeat(loud, 0.25f, 0.1f, 0.1f, true));
		Assert.False(detector.findBeat(silence, 0.3f, 0.1f, 0.1f, true));
		Assert.False(detector.findBeat(silence, 0.35f, 0.1f, 0.1f, true));
		Assert.False(detector.findBeat(soft, 0.4f, 0.1f, 0.1f, true));
		Assert.False(detector.findBeat(silence, 0.45f, 0.1f, 0.1f, true));
		Assert.True(detector.findBeat(loud, 0.6f, 0.1f, 0.1f, true));
		Assert.False(detector.findBeat(silence, 0.7f, 0.1f, 0.1f, true));
		Assert.False(detector.findBeat(silence, 0.75f, 0.1f, 0.1f, true));
		Assert.True(detector.findBeat(loud, 1.0f, 0.1f, 0.1f, true));
		// Gaps of 0.2, 0.4 and 0.4 s: the last joins the second bin.
		Assert.Equal(new[] { 0.2f, 0.4f, 0f }, detector.beatDistances.Take(3).Select(d => (float)Math.Round(d, 3)));
		Assert.Equal(new[] { 1, 2, 0 }, detector.beatDistHits.Take(3));
	}
}
