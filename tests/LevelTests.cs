using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static Level Build(string notes, params string[] prefs)
	{
		Play.Start("going_up", notes, prefs);
		Play.Frames();
		return Play.Find<Level>();
	}

	[Fact]
	public void BuildsTheRoadFromTheNoteFile()
	{
		Level level = Build(Play.Notes(Play.Track("a", 500, 1000, 1500, 2500, 3000), Play.Track("b", 750, 2750), Play.Track("curves", 2200)));
		Assert.True(level.levelCreated);
		// Velocity 0.01: a tick is 0.01 units; the road starts cameraDisplacement (2) ahead.
		Vector3 turn = new Vector3(0, 0, 24);
		Assert.Single(level.turnObjects, t => t != null);
		Assert.True(Vector3.Distance(turn, level.turnObjects[0].transform.position) < 0.01f);
		Vector3 after = Directions.vDirections[(int)level.turns[0]];
		Vector3[] expected = { new Vector3(0, 0, 7), new Vector3(0, 0, 9.5f), new Vector3(0, 0, 12), new Vector3(0, 0, 17),
			turn + after * 3, turn + after * 5.5f, turn + after * 8 };
		Vector3[] notes = Host.Objects.Where(g => g.transform.parent == level.transform && g.CompareTag("mutesfx")).Select(g => g.transform.position).ToArray();
		Assert.Equal(7, level.totalNotes);
		Assert.Equal(expected.Length, notes.Length);
		for (int i = 0; i < notes.Length; i++)
			Assert.True(Vector3.Distance(expected[i], notes[i]) < 0.01f, "note " + i + " at " + notes[i]);
		Assert.Equal(level.getLastPart().transform.position, notes[6]);
		// A long song: more note parts than the pills' first scan held.
		level = Build(Play.Notes(Play.Track("a", Enumerable.Range(1, 1200).Select(i => i * 100).ToArray())));
		Assert.True(level.totalNotes > 500);
	}

	[Fact]
	public void MidiParserReadsTracksNotesAndTempo()
	{
		MidiParser midi = new MidiParser();
		midi.readChannelTimes(new TextAsset("0, 0, Header, 1, 4, 480\n1, 0, Start_track\n1, 0, Tempo, 500000\n1, 960, Tempo, 250000\n"
			+ "2, 0, Start_track\n2, 0, Title_t, \"Late piano\"\n2, 900, Note_on_c, 0, 60, 90\n2, 1060, Note_on_c, 0, 62, 90\n2, 1380, Note_off_c, 0, 60, 0\n"
			+ "3, 0, Start_track\n3, 0, Title_t, \"empty\"\n"
			+ "4, 0, Start_track\n4, 0, Instrument_name_t, \"Bass\"\n4, 100, Note_on_c, 0, 40, 90\n4, 200, Note_on_c, 0, 40, 0\n4, 1100, Note_on_c, 0, 41, 90\n"));
		Assert.Equal(new[] { "dummy", "Bass", "Latepiano" }, midi.tracks.Select(t => t.name));
		Assert.Equal(480, midi.bpm);
		Assert.Equal(500000, midi.startTempo);
		Assert.Equal(2, midi.tracks[0].cantBeats);
		Assert.Equal("tempo", midi.tracks[0].notes[1].type);
		Assert.Equal(250000, midi.tracks[0].notes[1].tempo);
		// The note off closes the note: its length in ticks converted with the tempo set last.
		Note piano = midi.tracks[2].notes[0];
		Assert.Equal((1380 - 900) * .000001f * 250000 / 480, piano.duration, 3);
		// After the tempo halves at 960, gaps count half: 100 ticks to the piano, 140 to the bass.
		float[] times = { 0, 100, 900, 960, 1060, 1100 };
		float[] gaps = { 0, 100, 800, 60, 50, 20 };
		for (int i = 0; i < times.Length; i++)
		{
			Assert.Equal(gaps[i], midi.MoveAllTracks(), 3);
			Assert.Equal(times[i], midi.currentBeat);
		}
		Assert.Equal(0.5f, midi.songTempo);
		Assert.False(midi.done);
		Assert.Equal(-1, midi.MoveAllTracks());
		Assert.True(midi.done);
	}

	[Fact]
	public void PreviewBuildsOnlyTheFirstMinuteWithoutPills()
	{
		// A note every second; every third one (a gap over turnTime) is a turn. 60 s is 60000 ticks.
		string notes = Play.Notes(Play.Track("a", Enumerable.Range(1, 65).Select(i => i * 1000).ToArray()));
		Assert.Equal(44, Build(notes).totalNotes);
		Level preview = Build(notes, "preview-mode");
		Assert.Equal(40, preview.totalNotes);
		Assert.Empty(Play.All<RandomRotationAtStart>());
		Assert.True(Play.Find<SubjectBehaviour>().previewMode);
		Assert.Equal(0, PlayerPrefs.GetInt("preview-mode"));
	}

	[Fact]
	public void NoteTooCloseToTheLastTurnIsDroppedUnlessBackground()
	{
		Level level = Build(Play.Notes(Play.Track("a", 2500, 2530, 3000), Play.Track("background", 2520)));
		Assert.Single(level.turnObjects, t => t != null);
		// 2500 is the turn; 2530 lies 0.3 units past it and is dropped, the background note is kept.
		Assert.Equal(2, level.totalNotes);
	}

	[Fact]
	public void TutorialOnlyUntilItIsDone()
	{
		// Seven turns: arrows before the first five, then the one that ends the tutorial.
		string notes = Play.Notes(Play.Track("a", Enumerable.Range(1, 7).Select(i => i * 2100).ToArray()));
		Build(notes);
		Assert.NotNull(Play.Find<TutorialComponent>());
		Assert.Equal(new[] { 5, 1 }, new[] { "SpawnArrow", "TutorialDone" }.Select(m => Play.All<TutorialTriggerBehaviour>().Count(t => t.message == m)));
		SubjectBehaviour subject = Play.Find<SubjectBehaviour>();
		subject.powerupTime = 100f;
		subject.autoTurnPowerup();
		Play.Frames(650);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial-done"));
		Build(notes, "tutorial-done");
		Assert.Null(Play.Find<TutorialComponent>());
		Assert.Empty(Play.All<TutorialTriggerBehaviour>());
	}

	[Fact]
	public void FirstNoteAlwaysGetsAPattern()
	{
		// One draw in 25 picks "patterns" twice; a pattern must still be made.
		Random.seed = 1;
		for (int i = 0; i < 200; i++)
			new PatternManager().setNextNote(new GameObject("part"), 60);
	}

	[Fact]
	public void TurnArrowsShowTheNewHeading()
	{
		Level level = Build(Play.Notes(Play.Track("a", Enumerable.Range(1, 40).Select(i => i * 2100).ToArray())));
		int turns = level.turnObjects.Count(t => t != null);
		Assert.True(turns > 30);
		Directions.Direction heading = Directions.Direction.forward;
		for (int k = 0; k < turns; k++)
		{
			Vector3 arrow = level.turnObjects[k].transform.rotation * Vector3.left;
			Assert.True(Vector3.Distance(Directions.vDirections[(int)level.turns[k]], arrow) < 0.01f, "turn " + k);
			Assert.NotEqual(heading, level.turns[k]);
			heading = level.turns[k];
		}
	}
}
