using Soomla.Store;
using UnityEngine;

/// <summary>
/// The game's store items are its songs; a song is unlocked when its "&lt;sceneName&gt;-open" flag is 1.
/// </summary>
public class StoreAssets : IStoreAssets
{
	public bool IsItemUnlocked(string sceneName)
	{
		return PlayerPrefs.GetInt(sceneName + "-open") == 1;
	}
}
