// The host's part: starts a scene and runs the engine stand-in's frames on commands typed one a
// line: click X Y, drag X1 Y1 X2 Y2, key NAME, wait SECONDS, show. Screen pixels count from the
// bottom left of an 800x600 screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reads one command a line from standard input and drives Host one frame at a time, printing each
/// newly built road and each new message the first time a frame finds it.
/// </summary>
public static class Program
{
	/// <summary>
	/// Last pointer position; the key and wait commands reuse it so the pointer stays where the
	/// last click or drag left it.
	/// </summary>
	static Vector3 mouse;
	/// <summary>
	/// Objects already printed; HashSet.Add returns false for a repeat, so Frame prints each built
	/// level and each message once.
	/// </summary>
	static HashSet<UnityEngine.Object> described = new HashSet<UnityEngine.Object>();

	public static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: SCENE [FILE]; scenes: soomla_loader, mainmenu, " + string.Join(", ", Level.LevelNames)
				+ ", credits, unlocking_screen, tracklist, audio_level, sapo, midi_check");
			// Exit code 2 means no scene was given; Unknown returns 1.
			return 2;
		}
		// A second argument names the note file; null makes Scenes read notes.csv beside the
		// executable.
		Scenes.Register(args.Length > 1 ? args[1] : null);
		if (!Host.Load(args[0]))
			return Unknown();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				continue;
			// Numbers are read with the invariant culture, and a word that does not parse becomes
			// 0, so "click a b" clicks at 0 0.
			float[] n = w.Skip(1).Select(s => { float f; float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f); return f; }).ToArray();
			switch (w[0])
			{
				case "click":
					// A press frame then a release frame at the same point.
					Frame(new Vector3(n[0], n[1]), true);
					Frame(new Vector3(n[0], n[1]), false);
					break;
				case "drag":
					// Press at the first point and release at the second;
					// SubjectBehaviour.ReadSwipe measures the drag between them, so "drag 400 300
					// 500 300" gives a delta of 100 right.
					Frame(new Vector3(n[0], n[1]), true);
					Frame(new Vector3(n[2], n[3]), false);
					break;
				case "key":
					// Enum.Parse ignores case here, so "escape" matches KeyCode.Escape; the key is
					// held for one frame and cleared by SetKeys with no arguments.
					Input.SetKeys((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
					Frame(mouse, false);
					Input.SetKeys();
					break;
				case "wait":
					// The frame count is the seconds over deltaTime, rounded: with a deltaTime of
					// 0.02, "wait 1.5" runs 75 frames.
					for (int i = 0; i < Math.Round(n[0] / Time.deltaTime); i++)
						Frame(mouse, false);
					break;
				case "show":
					Show();
					break;
				default:
					Console.WriteLine("unknown command: " + w[0]);
					break;
			}
			// Checked after every command, since a frame may load another scene that Host does not
			// know.
			if (Host.unknownLevel != null)
				return Unknown();
		}
		return 0;
	}

	static int Unknown()
	{
		Console.WriteLine("unknown scene: " + Host.unknownLevel);
		return 1;
	}

	static void Frame(Vector3 position, bool pressed)
	{
		mouse = position;
		Input.SetMouse(position, pressed);
		Host.Frame();
		foreach (GameObject g in Host.Objects)
		{
			Level level = g.GetComponent<Level>();
			// Waits for levelCreated so the road is summed up only once it is built.
			if (level != null && level.levelCreated && described.Add(level))
				Describe(level);
			PillMessageBehaviour message = g.GetComponent<PillMessageBehaviour>();
			if (message != null && described.Add(message))
				Console.WriteLine("message: " + g.GetComponent<TextMesh>().text);
		}
	}

	/// <summary>Each live object with a collider or a shown text, and the GUI buttons, with their
	/// screen positions.</summary>
	static void Show()
	{
		// Main camera first, so an object it sees is placed through it; otherwise the first other
		// camera that sees it gives the position.
		Camera[] cameras = Host.Objects.Select(g => g.GetComponent<Camera>()).Where(c => c != null).OrderBy(c => c == Camera.main ? 0 : 1).ToArray();
		foreach (GameObject g in Host.Objects)
		{
			Collider collider = g.GetComponent<Collider>();
			TextMesh text = g.GetComponent<TextMesh>();
			bool shown = (collider != null && collider.enabled) || (text != null && text.text != "" && g.renderer != null && g.renderer.enabled);
			if (!shown)
				continue;
			string where = "not in view";
			foreach (Camera c in cameras)
			{
				Vector3 p = c.WorldToScreenPoint(g.transform.position);
				// p.z > 0 keeps points in front of the camera; x and y must fall inside the
				// screen.
				if (p.z > 0 && p.x >= 0 && p.x < Screen.width && p.y >= 0 && p.y < Screen.height)
				{
					where = string.Format("at {0:F0} {1:F0}", p.x, p.y);
					break;
				}
			}
			Renderer[] renderers = g.transform.GetComponentsInChildren<Renderer>();
			// The first renderer's material name shows a button's state, since buttons swap
			// between the blank, selected and disabled materials.
			string material = renderers.Length > 0 && renderers[0].material != null ? " [" + renderers[0].material.name + "]" : "";
			Console.WriteLine(g.name + (text != null ? " \"" + text.text + "\"" : "") + material + " " + where);
		}
		foreach (KeyValuePair<Rect, string> b in Host.buttons)
			Console.WriteLine("button \"" + b.Value + "\" at " + (b.Key.x + b.Key.width / 2) + " " + (Screen.height - b.Key.y - b.Key.height / 2));
	}

	/// <summary>Sums up a built road: its parts, and for each turn the swipe its arrow shows and when
	/// the runner reaches it.</summary>
	static void Describe(Level level)
	{
		int turns = level.turnObjects.Count(t => t != null);
		// Direct clones under the level, leaving out the first-turn tutorial block, which carries
		// TutorialComponent.
		int parts = Host.Objects.Count(g => g.transform.parent == level.transform && g.name.EndsWith("(Clone)") && g.GetComponent<TutorialComponent>() == null);
		int pills = Host.Objects.Count(g => g.GetComponent<RandomRotationAtStart>() != null);
		Console.WriteLine("road: " + (parts + turns + 1) + " parts, " + turns + " turns, " + level.totalNotes + " notes, " + pills + " pills");
		// The same speed SubjectBehaviour gives the runner, in units a second, so distance over
		// speed is the time a turn is reached.
		float speed = level.subjectVelocity * level.midi.bpm * 1000000f / level.midi.startTempo;
		// The trail starts cameraDisplacement ahead of the level's origin, so distances are
		// measured from there.
		Vector3 previous = level.transform.position + Vector3.forward * level.cameraDisplacement;
		Directions.Direction heading = Directions.Direction.forward;
		string[] swipes = { "right", "left", "up", "down" };
		Vector3[] sides = { Vector3.right, Vector3.left, Vector3.up, Vector3.down };
		float distance = 0;
		for (int k = 0; k < turns; k++)
		{
			Transform turn = level.turnObjects[k].transform;
			distance += Vector3.Distance(previous, turn.position);
			previous = turn.position;
			// The arrow points along the turn's left before createCurve rotates it.
			Vector3 arrow = turn.rotation * Vector3.left;
			Quaternion frame = Quaternion.LookRotation(Directions.vDirections[(int)heading]);
			// Picks the swipe whose side, turned into the current heading's frame, lines up best
			// with the arrow: heading forward with an arrow pointing right gives "right".
			int side = Enumerable.Range(0, 4).OrderByDescending(i => Vector3.Dot(frame * sides[i], arrow)).First();
			Console.WriteLine(string.Format("turn {0}: swipe {1} at {2:F2} s", k + 1, swipes[side], distance / speed));
			// The next arrow is read in the frame of the heading this turn leads to.
			heading = level.turns[k];
		}
	}
}
