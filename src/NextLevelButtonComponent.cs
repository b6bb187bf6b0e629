using UnityEngine;

public class NextLevelButtonComponent : MonoBehaviour {
	Camera uiCamera;

	/// <summary>
	/// Indexed by build index, so the order must match the scene order in the build settings.
	/// </summary>
	string[] levelNames = { "soomla_loader", "mainmenu", "going_up", "tomi", "cosetta", "sumith_1", "24Hs", "nohayesquinas", "angel_live", "amediskiada", "santa", "credits" }; 

	void Start () {
		// Expects the UI object two levels up; a different hierarchy makes this throw.
		uiCamera = transform.parent.parent.FindChild ("UI").GetComponentInChildren<Camera> ();
	}

	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			TestHit (Input.mousePosition);
		} else if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				Vector2 point = Input.GetTouch (0).position;
				TestHit (new Vector3 (point.x, point.y, 0.0f));
			}

		}
	}

	//Check for hit on one of the replay or state change buttons
	void TestHit(Vector3 posVector) {
		RaycastHit hit= new RaycastHit();

		//The raycast needs to be transformed from the UI camera
		//It's tested agains the whole scene if it hits anything
		if(Physics.Raycast(uiCamera.ScreenPointToRay(posVector),out hit,100)) {
			// The ray may hit any collider in the scene, so only a hit on this button continues.
			if(hit.collider.gameObject!=this.gameObject) {
				return;
			}
			// Only the last scene in the build goes straight to credits.
			if (Application.loadedLevel < Application.levelCount - 1) {
				LoadNextLevel ();
			} else {
				//Game completed: Credits
				Application.LoadLevel ("credits");
			}

			Destroy(gameObject);
		}		
	}
	

	void LoadNextLevel() {
		//Load next level if unlocked

		StoreAssets sa = new StoreAssets ();

		// Skips locked scenes and loads the first unlocked one after the current build index.
		for (int lvlIndex=Application.loadedLevel+1; lvlIndex<levelNames.Length; lvlIndex++) {
			if(sa.IsItemUnlocked(levelNames[lvlIndex])) {
				Application.LoadLevel (levelNames [lvlIndex]);
				return;
			}
		}

		//if cant load any level, load the menu
		Application.LoadLevel ("mainmenu");
	}
}
