// The host's part: builds each scene's objects in code, as the editor's scene files would (the
// scenes themselves are not written). Art is blank: plain objects with a renderer and a box collider.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds each scene's objects in code and registers each builder with Host under its scene name.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Three shared materials; buttons switch between them to show their state, and Show prints
	/// their names.
	/// </summary>
	static Material blank = new Material("blank"), selected = new Material("selected"), disabled = new Material("disabled");

	/// <summary>Registers every scene in build order; the file (a note file, or a .mid file for
	/// midi_check) is what the level, sapo and midi_check scenes read, notes.csv beside the example
	/// when none is given.</summary>
	public static void Register(string file)
	{
		// The file is read once, here, and shared by every level, sapo and midi_check scene; a
		// missing file throws before any scene is registered.
		TextAsset asset = new TextAsset(File.ReadAllBytes(file ?? Path.Combine(AppContext.BaseDirectory, "notes.csv")));
		// Index 8 is "pathNote", so LayerMask.NameToLayer("pathNote") in NotePart gives 8; the
		// empty entries are unnamed layers.
		LayerMask.layerNames = new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "pathNote" };
		Add("soomla_loader", Loader);
		Add("mainmenu", MainMenu);
		foreach (string name in Level.LevelNames)
			Add(name, () => LevelScene(asset));
		Add("credits", () =>
		{
			MainCamera(null, new Vector3(0, 0, -10));
			Text("Credits", null, Vector3.zero, "CREDITS");
		});
		Add("unlocking_screen", () => TrackList(true));
		Add("tracklist", () => TrackList(false));
		Add("audio_level", AudioLevelScene);
		Add("sapo", () => Sapo(asset));
		// A single object whose parser reads the given file as MIDI.
		Add("midi_check", () => Make("MidiCheck", null, Vector3.zero).AddComponent<MidiBinaryParser>().midiFile = asset);
	}

	static void Add(string scene, Action build)
	{
		// The banner prints each time the scene is built, before any of its objects exist.
		Host.Register(scene, () =>
		{
			Console.WriteLine("== scene " + scene + " ==");
			build();
		});
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		// The parent is set before localPosition, so the position is relative to it; a null parent
		// leaves it in world space.
		g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		return g;
	}

	/// <summary>A plain object with a renderer and a box collider.</summary>
	static GameObject Block(string name, Transform parent, Vector3 localPosition, string tag = "Untagged")
	{
		GameObject g = Make(name, parent, localPosition);
		g.tag = tag;
		g.AddComponent<Renderer>().material = blank;
		g.AddComponent<BoxCollider>();
		return g;
	}

	static TextMesh Text(string name, Transform parent, Vector3 localPosition, string text)
	{
		GameObject g = Make(name, parent, localPosition);
		g.AddComponent<Renderer>().material = blank;
		TextMesh mesh = g.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static Camera MainCamera(Transform parent, Vector3 localPosition)
	{
		GameObject g = Make("Camera", parent, localPosition);
		g.tag = "MainCamera";
		return g.AddComponent<Camera>();
	}

	static void Loader()
	{
		GameObject loader = Make("Loader", null, Vector3.zero);
		loader.AddComponent<LoadMenuBehaviour>();
		loader.AddComponent<UnityAnalyticsIntegration>();
		GameObject music = Make("MenuMusic", null, Vector3.zero);
		music.AddComponent<MenuMusicBehaiour>();
		music.AddComponent<AudioSource>();
	}

	/// <summary>A list button: its caption, a box to click and a "Button" child.</summary>
	static GameObject ListButton<T>() where T : ListButtonBehaviour, new()
	{
		// The button itself has no renderer; its "Button" child carries the material that
		// StartTrackButtonBehaviour.UnSelected swaps through FindChild("Button").
		GameObject button = Make("TrackButton", null, Vector3.zero);
		button.AddComponent<BoxCollider>();
		button.AddComponent<TextMesh>();
		button.AddComponent<AudioSource>();
		T behaviour = button.AddComponent<T>();
		behaviour.enabledMaterial = blank;
		behaviour.selectedMaterial = selected;
		behaviour.disabledMaterial = disabled;
		Make("Button", button.transform, Vector3.zero).AddComponent<Renderer>().material = blank;
		return Host.Prefab(button);
	}

	static GameObject Loading()
	{
		// Empty text keeps Show from listing it until LoadingTextBehaviour fills it in.
		TextMesh text = Text("Loading", null, new Vector3(0, -4.5f, 0), "");
		text.gameObject.AddComponent<LoadingTextBehaviour>();
		return text.gameObject;
	}

	static MenuBehaviour.button Entry(string scene, string caption)
	{
		MenuBehaviour.button b = new MenuBehaviour.button();
		b.sceneName = scene;
		b.sceneCaption = caption;
		return b;
	}

	static void MainMenu()
	{
		MainCamera(null, new Vector3(0, 0, -10));
		MenuBehaviour menu = Make("Menu", null, Vector3.zero).AddComponent<MenuBehaviour>();
		menu.buttonPrefab = ListButton<ListButtonBehaviour>();
		menu.loadingPrefab = Loading();
		menu.tracks.sceneNames = new MenuBehaviour.button[] {
			Entry("tracklist", "TRACKS"), Entry("unlocking_screen", "UNLOCK SONGS"), Entry("audio_level", "MY MUSIC"), Entry("sapo", "SAPO") };
	}

	/// <summary>The unlock screen (every song on a circle, the buy dialog and a back button) or the
	/// track list (the unlocked songs with their stars).</summary>
	static void TrackList(bool unlockScreen)
	{
		MainCamera(null, new Vector3(0, 0, -10));
		GameObject list = Make("TrackList", null, Vector3.zero);
		MenuBehaviour menu;
		// On the unlock screen the play button sits at the centre; on the track list it is moved
		// to 3, -3.
		GameObject play = Block("PlayButton", Make("Play", list.transform, Vector3.zero).transform, unlockScreen ? Vector3.zero : new Vector3(3, -3, 0));
		play.AddComponent<TextMesh>().text = "PLAY";
		play.AddComponent<PlaySongBehaviour>();
		if (unlockScreen)
		{
			UnlockListBehaviour unlock = list.AddComponent<UnlockListBehaviour>();
			unlock.playButton = play;
			menu = unlock;
			// At z -1 the dialog is nearer the camera at z -10 than the list;
			// BuyDialogBehaviour.Start hides every renderer and collider under it until
			// ShowBuyDialog, which broadcasts SetItemScene to the preview button.
			GameObject dialog = Make("BuyDialog", null, new Vector3(4, 2, -1));
			dialog.AddComponent<Renderer>().material = blank;
			dialog.AddComponent<BuyDialogBehaviour>();
			GameObject preview = Block("Preview", Make("Panel", dialog.transform, Vector3.zero).transform, Vector3.zero);
			preview.AddComponent<TextMesh>().text = "PREVIEW";
			preview.AddComponent<PreviewLevelButton>().disabledMaterial = disabled;
			Make("Plane", preview.transform, Vector3.zero).AddComponent<Renderer>().material = blank;
			GameObject back = Block("Back", list.transform, new Vector3(-5, -4, 0));
			back.AddComponent<TextMesh>().text = "BACK";
			back.AddComponent<RestartButtonComponent>();
		}
		else
			menu = list.AddComponent<TrackListBehaviour>();
		menu.buttonPrefab = ListButton<StartTrackButtonBehaviour>();
		menu.loadingPrefab = Loading();
		// Captions come from the scene names: "some_song" becomes "SOME SONG".
		menu.tracks.sceneNames = new MenuBehaviour.button[Level.LevelNames.Count];
		for (int i = 0; i < Level.LevelNames.Count; i++)
			menu.tracks.sceneNames[i] = Entry(Level.LevelNames[i], Level.LevelNames[i].ToUpper().Replace("_", " "));
	}

	static Level.TrackNote Part(string name, GameObject model)
	{
		Level.TrackNote note = new Level.TrackNote();
		note.name = name;
		note.noteModel = model;
		return note;
	}

	/// <summary>A note part: tagged "mutesfx" on layer pathNote, with its pill child.</summary>
	static GameObject NotePart(string name)
	{
		// Notes start tagged "mutesfx"; SubjectBehaviour.ShowDebrief counts as played only the
		// SfxTriggerBehaviour objects tagged "sfx".
		GameObject note = Block(name, null, Vector3.zero, "mutesfx");
		note.layer = LayerMask.NameToLayer("pathNote");
		note.AddComponent<SfxTriggerBehaviour>().enabledMaterial = selected;
		Make("pill", note.transform, Vector3.zero).AddComponent<Renderer>().material = blank;
		return Host.Prefab(note);
	}

	static GameObject Pill(string tag)
	{
		// Name and tag are the same; RandomRotationAtStart is what Describe counts as a pill.
		GameObject pill = Block(tag, null, Vector3.zero, tag);
		pill.AddComponent<RandomRotationAtStart>();
		return Host.Prefab(pill);
	}

	static GameObject TutorialTrigger(string name, string message)
	{
		GameObject trigger = Block(name, null, Vector3.zero);
		// The message names what the trigger asks for; SubjectBehaviour has a TutorialDone that
		// sets the "tutorial-done" flag.
		trigger.AddComponent<TutorialTriggerBehaviour>().message = message;
		return Host.Prefab(trigger);
	}

	/// <summary>Song > Level (its road parts, turns and pills) > Subject (Trail, Messages, Score,
	/// Camera), and Level > UI, a camera that only the debrief buttons use. Inspector values that
	/// differ from Level's defaults: subjectVelocity 0.01, turnTolerance 150, cameraDisplacement 2.</summary>
	static T Road<T>(TextAsset notes, params Level.TrackNote[] noteParts) where T : Level, new()
	{
		GameObject song = Make("Song", null, Vector3.zero);
		song.AddComponent<Song>();
		song.AddComponent<AudioSource>();
		T level = Make("Level", song.transform, Vector3.zero).AddComponent<T>();
		level.TrackNotesFile = notes;
		level.subjectVelocity = 0.01f;
		level.turnTolerance = 150f;
		level.cameraDisplacement = 2f;
		// TutorialComponent also keeps this block out of Describe's part count.
		GameObject tutorial = Block("firstturntutorial", null, Vector3.zero);
		TutorialComponent tutorialComponent = tutorial.AddComponent<TutorialComponent>();
		tutorialComponent.dialogPrefab = Host.Prefab(Text("TutorialDialog", null, Vector3.zero, "SWIPE AT THE ARROWS").gameObject);
		tutorialComponent.duration = 3f;
		GameObject turn = Make("turn", null, Vector3.zero);
		turn.AddComponent<Renderer>().material = blank;
		level.turnCube = Host.Prefab(turn);
		// The note parts come first, then five fixed entries: with LevelScene's one part the array
		// has 6, "dummy" at index 1 and "donetutorial" at index 5.
		level.roadCubes = new Level.TrackNote[noteParts.Length + 5];
		noteParts.CopyTo(level.roadCubes, 0);
		level.roadCubes[noteParts.Length] = Part("dummy", Host.Prefab(Block("dummy", null, Vector3.zero)));
		level.roadCubes[noteParts.Length + 1] = Part("curves", Host.Prefab(Block("curves", null, Vector3.zero)));
		level.roadCubes[noteParts.Length + 2] = Part("firstturntutorial", Host.Prefab(tutorial));
		level.roadCubes[noteParts.Length + 3] = Part("turntutorial", TutorialTrigger("turntutorial", "SpawnArrow"));
		level.roadCubes[noteParts.Length + 4] = Part("donetutorial", TutorialTrigger("donetutorial", "TutorialDone"));
		level.pillTypes = new GameObject[] { Pill("autoturn"), Pill("badTrip"), Pill("downer"), Pill("magnet"), Pill("rotate") };
		// Far below the road and disabled; ShowDebrief puts the debrief at this camera's position,
		// and Show tries every camera whether enabled or not, so the debrief buttons still get
		// screen positions.
		Camera ui = Make("UI", level.transform, new Vector3(0, -10000, 0)).AddComponent<Camera>();
		ui.enabled = false;

		// SubjectBehaviour.Start takes its Level from this parent and finds its "Trail" child by
		// name, so this nesting and name must stay.
		SubjectBehaviour subject = Make("Subject", level.transform, Vector3.zero).AddComponent<SubjectBehaviour>();
		// cameraDisplacement ahead, the same place SubjectBehaviour puts the trail when the run
		// starts.
		GameObject trail = Make("Trail", subject.transform, new Vector3(0, 0, level.cameraDisplacement));
		trail.AddComponent<TrailBehaviour>();
		trail.AddComponent<BoxCollider>().isTrigger = true;
		// Unity sends trigger contacts only when one side has a Rigidbody, so the trail needs one
		// to meet pills and notes.
		trail.AddComponent<Rigidbody>();
		GameObject message = Text("Message", null, Vector3.zero, "").gameObject;
		message.AddComponent<PillMessageBehaviour>();
		// Program prints the text of each message made from this prefab once.
		Make("Messages", subject.transform, Vector3.zero).AddComponent<MessageManager>().messageContainer = Host.Prefab(message);
		Text("Score", subject.transform, new Vector3(-3, 3, 0), "0").gameObject.AddComponent<ScoreHandler>();
		// A child of the runner, so it follows behind and above it.
		MainCamera(subject.transform, new Vector3(0, 1, -5));
		GameObject magnet = Make("Magnet", null, Vector3.zero);
		magnet.AddComponent<MagnetBehaviour>().time = 5f;
		subject.magnetPrefab = Host.Prefab(magnet);
		GameObject debrief = Make("Debrief", null, Vector3.zero);
		// Replay and Next sit 5 units ahead of the debrief's origin, which is placed at the UI
		// camera.
		GameObject replay = Block("Replay", debrief.transform, new Vector3(-2, 0, 5));
		replay.AddComponent<TextMesh>().text = "REPLAY";
		replay.AddComponent<ReplayButtonComponent>();
		GameObject next = Block("Next", debrief.transform, new Vector3(2, 0, 5));
		next.AddComponent<TextMesh>().text = "NEXT";
		next.AddComponent<NextLevelButtonComponent>();
		subject.debriefPrefab = Host.Prefab(debrief);
		return level;
	}

	static void LevelScene(TextAsset notes)
	{
		Road<Level>(notes, Part("others", NotePart("note")));
	}

	/// <summary>The listener's inspector values: minPeakAmp 0.02 (the samples are floats of at most
	/// 1).</summary>
	static void AudioLevelScene()
	{
		// Null notes: AudioLevel writes its own note text from the beats it collects before
		// building.
		AudioLevel level = Road<AudioLevel>(null, Part("cymbal", NotePart("cymbal")), Part("beat", NotePart("beat")), Part("others", NotePart("note")));
		// Under the Subject, so the listener moves with the runner.
		GameObject listener = Make("Listener", level.GetComponentInChildren<SubjectBehaviour>().transform, Vector3.zero);
		listener.AddComponent<AudioSource>();
		listener.AddComponent<LevelAudioListener>().minPeakAmp = 0.02f;
	}

	static void Sapo(TextAsset notes)
	{
		MainCamera(null, new Vector3(12, 5, -20)).orthographicSize = 12;
		// The sapo starts 10 units over the disk at the origin, the height JumpNoteBehaviour
		// expects it to hover at.
		GameObject sapo = Block("Sapo", null, new Vector3(0, 10, 0));
		sapo.AddComponent<AudioSource>();
		SapoBehaviour behaviour = sapo.AddComponent<SapoBehaviour>();
		behaviour.TrackNotesFile = notes;
		// An empty array of road parts for the sapo.
		behaviour.roadCubes = new SapoBehaviour.TrackNote[0];
		GameObject disk = Block("Disk", null, Vector3.zero);
		disk.AddComponent<JumpNoteBehaviour>();
		behaviour.jumpNotePrefab = Host.Prefab(disk);
	}
}
