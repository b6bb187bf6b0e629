/*
 * Plays the sapo scene with a piano track and a four-note Frog jumps track. It expects one jump
 * disk per frog note, laid rightwards at most 3.5 units apart, the frog reaching the last disk,
 * and clicks near the top left reloading or leaving. A second test feeds midi_check a MIDI and a
 * RIFF header and reads the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SapoTests
{
	[Fact]
	public void SapoTravelsTheChainOfJumpDisks()
	{
		Play.Start("sapo", Play.Notes(Play.Track("Piano", 300, 900), Play.Track("Frog jumps", 500, 1000, 1500, 2000)));
		Play.Frames();
		GameObject[] disks = Play.All<JumpNoteBehaviour>().Select(d => d.gameObject).ToArray();
		Assert.Equal(4, disks.Length);
		for (int i = 1; i < disks.Length; i++)
		{
			Assert.True(disks[i].transform.position.x > disks[i - 1].transform.position.x);
			Assert.True(Vector3.Distance(disks[i].transform.position, disks[i - 1].transform.position) <= 3.5001f);
		}
		SapoBehaviour sapo = Play.Find<SapoBehaviour>();
		Assert.Same(disks[1], sapo.currentDisk);
		Play.Frames(300);
		Assert.Same(disks[3], sapo.currentDisk);
		// The frog rests 10 units above its disk.
		Assert.True(Vector3.Distance(disks[3].transform.position + Vector3.up * 10, sapo.transform.position) < 0.1f);

		Play.Click(new Vector3(50, Screen.height - 50));
		Assert.Equal("sapo", Application.loadedLevelName);
		Assert.DoesNotContain(disks[0], Host.Objects);
		Play.Click(new Vector3(50, Screen.height - 160));
		Assert.Equal("tracklist", Application.loadedLevelName);
	}

	[Fact]
	public void MidiCheckReadsTheHeader()
	{
		Play.Start("midi_check", "MThd\0\0\0\u0006");
		Play.Frames();
		Assert.Equal(new[] { "Midi OK", "ChunkSize: \0\0\0\u0006" }, Play.Log);
		Play.Start("midi_check", "RIFF\0\0\0\u0006");
		Play.Frames();
		Assert.Equal("Midi invalido", Play.Log[0]);
	}
}
