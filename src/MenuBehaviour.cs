using System;
using UnityEngine;
/// <summary>
/// Builds one button per entry of tracks.sceneNames below the menu origin, and tears itself down
/// after the first raycast hit.
/// </summary>
public class MenuBehaviour : MonoBehaviour {
	public GameObject buttonPrefab;
	public GameObject loadingPrefab;
	public float buttonXDistance = 2.4f;
	public float buttonYDistance = 2.4f;
	public float baseYPos = 3.5f;
	public Tracks tracks = new Tracks();
	protected bool languageSelectToggle = true;

	[Serializable]
	public class button {
		public string sceneName;
		public Texture2D buttonTexture;
		public string sceneCaption;
		public AudioClip audioClip;
	}

	[Serializable]
	public class Tracks {
		public button[] sceneNames;
	}

	// Use this for initialization
	void Start () {
		CreateButtonList();
	}

	//Creates the buttons from de information of the track list
	public virtual void CreateButtonList() {

		// Hidden until a button is hit; OnButtonClick turns it back on before the menu is
		// destroyed.
		loadingPrefab.renderer.enabled=false;
		//Go through the list, and create a prefab for each scene
		for(int i=0; i<tracks.sceneNames.Length; i++) {
			// Buttons stack downward: entry i sits at baseYPos - i*buttonYDistance, so with 3.5
			// and 2.4 the third (i=2) lands at -1.3.
			GameObject button = (GameObject)Instantiate( buttonPrefab,
				                     transform.position + new Vector3(-buttonXDistance,baseYPos-i*buttonYDistance,0.0f),
				                     Quaternion.identity);

			//Send the track information to the button
			button.transform.FindChild("Button").renderer.material.mainTexture=tracks.sceneNames[i].buttonTexture;
			// SendMessage requires the prefab to have a receiver for SetScene and SetCaption,
			// otherwise Unity logs an error.
			button.SendMessage("SetScene", tracks.sceneNames[i].sceneName);
			string caption = tracks.sceneNames[i].sceneCaption;
			button.SendMessage("SetCaption", caption);

			//It will be destroyed along all the others buttons when the menu is destroyed
			button.transform.parent = transform;

		}
	}

	 

	// Update is called once per frame
	void Update () {
		ListUpdate ();
	}


	//The list is controlled by the mouse or keys
	protected virtual void ListUpdate() {

		HandlePhoneKeys ();

		if(Input.GetMouseButtonUp(0)) {
			OnButtonClick();

		}


	}


	//When a button is clicked
	protected virtual void OnButtonClick() {
		RaycastHit hit= new RaycastHit();

		//The raycast should test if the hit is on an item of the list
		Ray ray = Camera.main.ScreenPointToRay( new Vector3(Input.mousePosition.x,Input.mousePosition.y,0));
		// Any collider under the pointer counts, not only the buttons, and the menu is destroyed
		// on that hit.
		if(Physics.Raycast(ray,out hit)) {
			//Notify the hit
			hit.collider.gameObject.SendMessage("Hit");
			loadingPrefab.renderer.enabled=true;
			Destroy(gameObject);
		}	
	}

	//Goes back to the main menu
	protected virtual void Back() {
		Application.LoadLevel ("mainmenu");

	}



	//Checks for the back button in PhoneKeys
	protected virtual void HandlePhoneKeys() {

		// GetKey is true for every frame the key is held, so the load can be requested on more
		// than one frame.
		if (Input.GetKey(KeyCode.Escape)) {
			Application.LoadLevel ("mainmenu");
		}
	}
	
}
