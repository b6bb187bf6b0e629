/*
 * Initializes the store, flags a level as open in PlayerPrefs, then loads the unlocking screen.
 */
using UnityEngine;
using Soomla.Store;

public class LoadMenuBehaviour : MonoBehaviour {

	void Start () {
		SoomlaStore.Initialize(new StoreAssets());
		PlayerPrefs.SetInt("going_up-open", 1);
		Application.LoadLevel("unlocking_screen");
	}
}
