using UnityEngine;

/// <summary>
/// The menu music. Only one lives, and it survives scene loads until a level destroys it.
/// </summary>
public class MenuMusicBehaiour : MonoBehaviour
{
	public static MenuMusicBehaiour Instance;

	void Start()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
