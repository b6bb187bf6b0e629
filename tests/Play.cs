using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scenes as a player would: frames of 1/50 s, mouse and keys.</summary>
static class Play
{
	public static List<string> Log = new List<string>();

	/// <summary>A note file: Header of 1000 ticks a quarter, Tempo of 1000000 (1000 ticks a second).</summary>
	public static string Notes(params string[] tracks)
	{
		return "0, 0, Header, 1, " + (tracks.Length + 1) + ", 1000\n1, 0, Start_track\n1, 0, Tempo, 1000000\n" + string.Concat(tracks);
	}

	public static string Track(string name, params int[] ticks)
	{
		return "2, 0, Start_track\n2, 0, Title_t, \"" + name + "\"\n" + string.Concat(ticks.Select(t => "2, " + t + ", Note_on_c, 0, 60, 100\n"));
	}

	/// <summary>Registers the scenes with the file, clears the prefs (then sets the given ones to 1)
	/// and loads the scene without running a frame.</summary>
	public static void Start(string scene, string file = "", params string[] prefs)
	{
		string path = Path.GetTempFileName();
		File.WriteAllText(path, file);
		Scenes.Register(path);
		PlayerPrefs.DeleteAll();
		Random.seed = 1;
		foreach (string key in prefs)
			PlayerPrefs.SetInt(key, 1);
		Log.Clear();
		Host.log = Log.Add;
		Host.Load(scene, true);
	}

	public static void Frames(int count = 1, bool pressed = false, float x = 0, float y = 0)
	{
		for (int i = 0; i < count; i++)
		{
			Input.SetMouse(new Vector3(x, y), pressed);
			Host.Frame();
		}
	}

	public static void Click(Vector3 screen)
	{
		Frames(1, true, screen.x, screen.y);
		Frames(1, false, screen.x, screen.y);
	}

	public static void Click(GameObject g, Camera camera = null)
	{
		Click((camera ?? Camera.main).WorldToScreenPoint(g.transform.position));
	}

	public static void Key(KeyCode key)
	{
		Input.SetKeys(key);
		Frames();
		Input.SetKeys();
	}

	/// <summary>A swipe: 1 right, 2 left, 3 up, 4 down.</summary>
	public static void Swipe(int turn)
	{
		Vector3[] d = { Vector3.right, Vector3.left, Vector3.up, Vector3.down };
		Frames(1, true, 400, 300);
		Frames(1, false, 400 + d[turn - 1].x * 200, 300 + d[turn - 1].y * 200);
	}

	/// <summary>The swipe that turns from the heading to the next one.</summary>
	public static int SwipeFor(Directions.Direction heading, Directions.Direction next)
	{
		return Enumerable.Range(1, 4).First(r => Directions.pathDirections[(int)heading][r] == next);
	}

	public static T Find<T>() where T : Component
	{
		return All<T>().FirstOrDefault();
	}

	public static IEnumerable<T> All<T>() where T : Component
	{
		return Host.Objects.Select(g => g.GetComponent<T>()).Where(c => c != null);
	}

	public static GameObject Named(string name)
	{
		return Host.Objects.FirstOrDefault(g => g.name == name);
	}

	/// <summary>Runs frames until the trail is within the distance of the level's turn k.</summary>
	public static void RunTo(Level level, int k, float distance)
	{
		Transform trail = Named("Trail").transform;
		while (Vector3.Distance(level.turnObjects[k].transform.position, trail.position) > distance)
			Frames();
	}
}
