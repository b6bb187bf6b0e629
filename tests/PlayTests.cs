/*
 * Plays going_up on one fixed eleven-note file. Checks swipes at both turns, missed and wrong
 * swipes, perfect and plain timing, each pill's effect, which message stays shown, the screen
 * split between enabled cameras, preview mode keeping no stars, and Next passing over locked
 * levels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	// Turns at 2.5 s and 5 s (gaps over turnTime); the road ends at 6.5 s.
	static readonly string notes = Play.Notes(Play.Track("a", 500, 1000, 1500, 2000, 2500, 3000, 4000, 5000, 5500, 6000, 6500));

	static Level Start(params string[] prefs)
	{
		Play.Start("going_up", notes, prefs);
		Level level = Play.Find<Level>();
		// Zeroed before the first frame builds the level.
		level.randomPillsSpaned = 0;
		Play.Frames();
		return level;
	}

	static int Score()
	{
		return Play.Find<ScoreHandler>().score;
	}

	[Fact]
	public void SwipesTakeEachTurnToTheDebriefAndStarsAreKept()
	{
		Level level = Start();
		Directions.Direction heading = Directions.Direction.forward;
		for (int k = 0; k < 2; k++)
		{
			// Stops 0.3 units short of turn k; the heading carries over so each swipe is relative
			// to the last turn.
			Play.RunTo(level, k, 0.3f);
			Play.Swipe(Play.SwipeFor(heading, level.turns[k]));
			heading = level.turns[k];
		}
		Assert.Null(Play.Find<ReplayButtonComponent>());
		Play.Frames(100);
		Assert.False(Play.Find<SubjectBehaviour>().playing);
		Assert.NotNull(Play.Find<ReplayButtonComponent>());
		Assert.NotNull(Play.Find<NextLevelButtonComponent>());
		// Both turns are taken within 1 unit, so each is perfect: 2 × 200.
		Assert.Equal(400, Score());
		Assert.False(Play.Find<ScoreHandler>().renderer.enabled);
		Assert.Equal(3, PlayerPrefs.GetInt("going_up-stars"));

		// Clicked through the level's UI camera, not Camera.main.
		Play.Click(Play.Named("Replay"), level.transform.FindChild("UI").GetComponent<Camera>());
		Assert.Equal("going_up", Application.loadedLevelName);
		Assert.NotSame(level, Play.Find<Level>());
	}

	[Fact]
	public void MissedTurnEndsTheRunAndKeepsFewerStars()
	{
		Level level = Start();
		Play.RunTo(level, 0, 0.1f);
		// At 0.2 units a frame, 7 more frames keep the trail within the 1.5 reach; 2 more carry it
		// past and end the run.
		Play.Frames(7);
		Assert.True(Play.Find<SubjectBehaviour>().playing);
		Play.Frames(2);
		Assert.False(Play.Find<SubjectBehaviour>().playing);
		Assert.NotNull(Play.Find<ReplayButtonComponent>());
		Assert.Equal(1, PlayerPrefs.GetInt("going_up-stars"));
	}

	[Fact]
	public void WrongSwipeIsIgnoredAndPerfectEarnsMore()
	{
		Level level = Start();
		// 10 units a second: perfect within 1 unit of the turn, taken within 1.5.
		Play.RunTo(level, 0, 1.3f);
		int right = Play.SwipeFor(Directions.Direction.forward, level.turns[0]);
		// Any swipe but the right one: 2 when the right one is 1, else 1.
		Play.Swipe(right == 1 ? 2 : 1);
		Assert.Equal(0, Score());
		Play.Swipe(right);
		// Two swipes take 4 frames, 0.8 units, so the turn is taken about 0.5 units off: perfect,
		// 200.
		Assert.Equal(200, Score());
		Assert.Equal("PERFECT!", Play.Find<PillMessageBehaviour>().GetComponent<TextMesh>().text);
		Play.RunTo(level, 1, 1.85f);
		// From 1.85, a 2-frame swipe takes it about 1.45 off: within reach but not perfect, 100
		// more.
		Play.Swipe(Play.SwipeFor(level.turns[0], level.turns[1]));
		Assert.Equal(300, Score());
	}

	/// <summary>
	/// Drops a copy of the tagged pill prefab on the trail and runs a frame so it is met.
	/// </summary>
	static void Meet(string pill)
	{
		GameObject prefab = Play.Find<Level>().pillTypes.First(p => p.CompareTag(pill));
		Object.Instantiate(prefab, Play.Named("Trail").transform.position, Quaternion.identity);
		Play.Frames();
	}

	[Fact]
	public void PowerupsTakeEffect()
	{
		Level level = Start();
		Meet("downer");
		Assert.Equal(-100, Score());
		Meet("badTrip");
		Play.RunTo(level, 0, 0.3f);
		int swipe = Play.SwipeFor(Directions.Direction.forward, level.turns[0]);
		// The opposite swipe (1↔2, 3↔4) takes the turn after badTrip: -100 plus 200.
		Play.Swipe(swipe % 2 == 1 ? swipe + 1 : swipe - 1);
		Assert.Equal(100, Score());
		Meet("autoturn");
		// Taken by itself as soon as it is within reach, 1.5 units off: not perfect.
		Play.RunTo(level, 1, 0.1f);
		Assert.Equal(200, Score());
		Meet("magnet");
		Play.Frames();
		MagnetBehaviour magnet = Play.Find<MagnetBehaviour>();
		Assert.Same(Play.Find<SubjectBehaviour>().transform, magnet.transform.parent);
		Assert.NotEmpty(Play.All<PillMagnetBehaviour>());
		Play.Frames(300);
		Assert.Null(Play.Find<MagnetBehaviour>());
		Assert.DoesNotContain(Play.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void PowerupMessagesAreNotReplacedByPlainOnes()
	{
		Start();
		MessageManager messages = Play.Find<MessageManager>();
		messages.spawnMessage("MAGNET", true);
		messages.spawnMessage("GOOD");
		Play.Frames();
		PillMessageBehaviour shown = Play.Find<PillMessageBehaviour>();
		Assert.Equal("MAGNET", shown.GetComponent<TextMesh>().text);
		Assert.Equal(shown.powerupColor, shown.GetComponent<TextMesh>().color);
		messages.spawnMessage("DOWNER", true);
		Play.Frames();
		// A new powerup message replaces the shown one.
		Assert.Equal("DOWNER", Play.All<PillMessageBehaviour>().Single().GetComponent<TextMesh>().text);
		Play.Frames(100);
		Assert.Empty(Play.All<PillMessageBehaviour>());
	}

	[Fact]
	public void EnabledCamerasShareTheScreen()
	{
		Level level = Start();
		level.transform.FindChild("UI").GetComponent<Camera>().enabled = true;
		Play.Frames(100);
		Assert.Equal(0.5f, Camera.main.rect.x, 2);
		// With the UI camera on, the main camera keeps the right half.
		Assert.Equal(0.5f, Camera.main.rect.width, 2);
	}

	[Fact]
	public void PreviewKeepsNoStars()
	{
		Start("preview-mode");
		Play.Frames(400);
		Assert.NotNull(Play.Find<ReplayButtonComponent>());
		Assert.Equal(0, PlayerPrefs.GetInt("going_up-stars"));
	}

	[Fact]
	public void NextSkipsLockedLevels()
	{
		Level level = Start("cosetta-open");
		Play.Frames(400);
		Camera ui = level.transform.FindChild("UI").GetComponent<Camera>();
		Play.Click(Play.Named("Next"), ui);
		// cosetta-open lets Next go to cosetta; from there it goes to the main menu.
		Assert.Equal("cosetta", Application.loadedLevelName);
		Play.Frames(400);
		Play.Click(Play.Named("Next"), Play.Find<Level>().transform.FindChild("UI").GetComponent<Camera>());
		Assert.Equal("mainmenu", Application.loadedLevelName);
	}
}
