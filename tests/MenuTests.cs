/*
 * Boots the menus through Play and checks scene changes and button states. The boot lands on the
 * unlock screen, and each song button's state is read from its child's material name. Clicks
 * select songs and start them or their previews, while the track list, captions and Escape or Back
 * lead between scenes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static StartTrackButtonBehaviour[] Buttons()
	{
		return Play.All<StartTrackButtonBehaviour>().ToArray();
	}

	/// <summary>
	/// Reads a button's state as the material name of its child called Button, such as blank,
	/// selected or disabled.
	/// </summary>
	static string Material(Component button)
	{
		return button.transform.FindChild("Button").renderer.material.name;
	}

	/// <summary>
	/// Play.Start clears the prefs, so only the first song is unlocked.
	/// </summary>
	static void Boot()
	{
		Play.Start("soomla_loader", Play.Notes(Play.Track("a", 500, 1000)));
		Play.Frames(2);
	}

	[Fact]
	public void BootOpensTheUnlockScreenWithOnlyTheFirstSong()
	{
		Boot();
		Assert.Equal("unlocking_screen", Application.loadedLevelName);
		// Nine buttons: the first unlocked, the other eight disabled.
		Assert.Equal(new[] { "blank" }.Concat(Enumerable.Repeat("disabled", 8)), Buttons().Select(Material));
		Assert.True(MenuMusicBehaiour.Instance != null);
		Assert.True(new StoreAssets().IsItemUnlocked("going_up"));
		Assert.False(new StoreAssets().IsItemUnlocked("tomi"));
	}

	[Fact]
	public void PickedSongStartsWithPlay()
	{
		Boot();
		Play.Click(Buttons()[0].gameObject);
		Assert.Equal("selected", Material(Buttons()[0]));
		Play.Click(Play.Find<PlaySongBehaviour>().gameObject);
		Play.Frames();
		Assert.Equal("going_up", Application.loadedLevelName);
		Assert.True(Play.Find<Level>().levelCreated);
		Assert.True(MenuMusicBehaiour.Instance == null);
	}

	[Fact]
	public void OnlyOneButtonStaysSelected()
	{
		Boot();
		Play.Click(Buttons()[0].gameObject);
		Play.Click(Buttons()[3].gameObject);
		// Selecting button 3 returns button 0 to blank.
		Assert.Equal(new[] { "blank", "disabled", "disabled", "selected" }, Buttons().Take(4).Select(Material));
	}

	[Fact]
	public void LockedSongDoesNotPlayButItsPreviewDoes()
	{
		Boot();
		Play.Click(Buttons()[1].gameObject);
		Play.Click(Play.Find<PlaySongBehaviour>().gameObject);
		Assert.Equal("unlocking_screen", Application.loadedLevelName);

		Boot();
		Play.Click(Buttons()[1].gameObject);
		GameObject preview = Play.Named("Preview");
		Assert.True(preview.collider.enabled);
		Play.Click(preview);
		Assert.Equal("tomi", Application.loadedLevelName);
		Play.Frames();
		Assert.True(Play.Find<SubjectBehaviour>().previewMode);
		// Playing the preview does not unlock the song.
		Assert.Equal(0, PlayerPrefs.GetInt("tomi-open"));
	}

	[Fact]
	public void TrackListShowsUnlockedSongsWithStars()
	{
		Play.Start("tracklist", "", "going_up-open", "santa-open");
		// Set after Play.Start, which clears the prefs, and before the first frame reads them.
		PlayerPrefs.SetInt("santa-stars", 2);
		Play.Frames();
		// Each star adds an asterisk; going_up has no stars pref.
		Assert.Equal(new[] { "GOING UP", "SANTA**" }, Buttons().Select(b => b.GetComponent<TextMesh>().text));
		Play.Click(Buttons()[1].gameObject);
		Play.Click(Play.Find<PlaySongBehaviour>().gameObject);
		Assert.Equal("santa", Application.loadedLevelName);
	}

	[Fact]
	public void MainMenuLoadsItsScenesAndCutsLongCaptions()
	{
		// Play.Start leaves the table alone, so it is cleared after the first frame to keep other
		// tests untranslated.
		transfluent.TranslationUtility.table["MY MUSIC"] = "MUSIQUE PERSONNELLE";
		Play.Start("mainmenu");
		Play.Frames();
		transfluent.TranslationUtility.table.Clear();
		ListButtonBehaviour[] buttons = Play.All<ListButtonBehaviour>().ToArray();
		// Cut to 15 characters and a hyphen.
		Assert.Equal("MUSIQUE PERSONN-", buttons[2].GetComponent<TextMesh>().text);
		Play.Click(buttons[3].gameObject);
		Assert.Equal("sapo", Application.loadedLevelName);
	}

	[Fact]
	public void EscapeAndBackReturnToTheMainMenu()
	{
		Play.Start("tracklist");
		Play.Frames();
		Play.Key(KeyCode.Escape);
		Assert.Equal("mainmenu", Application.loadedLevelName);
		Play.Start("unlocking_screen");
		Play.Frames();
		Play.Click(Play.Named("Back"));
		Assert.Equal("mainmenu", Application.loadedLevelName);
	}
}
