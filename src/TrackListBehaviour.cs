/*
 * Builds a vertical menu of track buttons from tracks.sceneNames, showing only the scenes that
 * StoreAssets reports as unlocked. Each button is given its scene, caption, texture, saved star
 * count and audio clip through messages. Every frame, releasing the mouse raycasts into the scene.
 * A hit object gets "Hit", every other track button gets "UnSelected", and the play button is
 * shown. Start builds the list before hiding the play button.
 */
using UnityEngine;

public class TrackListBehaviour : MenuBehaviour {

	GameObject playButton;
	// Use this for initialization
	void Start () {

		CreateButtonList();
		// The play button is the first child that carries PlaySongBehaviour. If no such child
		// exists, reading gameObject throws.
		playButton = GetComponentInChildren<PlaySongBehaviour>().gameObject;
		EnablePlayButton(false);
	}

	public override void CreateButtonList ()
	{
				loadingPrefab.renderer.enabled = false;
		// count advances only for unlocked tracks, so locked ones leave no gap. For example, the
		// third unlocked button sits at baseYPos - 2 * buttonYDistance.
		int count = 0;
		StoreAssets assets = new StoreAssets();
				for (int i = 0; i < tracks.sceneNames.Length; i++) {
						// Stars default to 0 when no "<sceneName>-stars" key has been saved.
						int stars =	PlayerPrefs.GetInt (tracks.sceneNames [i].sceneName + "-stars", 0);
						if (assets.IsItemUnlocked(tracks.sceneNames[i].sceneName)) {
								GameObject button = (GameObject)
				Instantiate (buttonPrefab, transform.position + new Vector3 (-buttonXDistance, (baseYPos - (count++) * buttonYDistance)) ,
				                                                      Quaternion.identity);

								button.transform.FindChild("Button").renderer.material.mainTexture = tracks.sceneNames [i].buttonTexture;
				                button.SendMessage ("SetScene", tracks.sceneNames [i].sceneName);
								string caption = tracks.sceneNames[i].sceneCaption;
								button.SendMessage("SetCaption",caption);
				
								button.SendMessage("SetStars",stars);
				                button.transform.parent = transform;
								AudioSource audio = button.GetComponent<AudioSource>();
								if (audio != null && tracks.sceneNames[i].audioClip != null )
								{
									audio.clip = tracks.sceneNames[i].audioClip;
								}
								
						}
				}
	
		}

	// Update is called once per frame
	void Update () {
this.ListUpdate();

	}
	protected override void ListUpdate ()
	{
				HandlePhoneKeys ();
				
				if (Input.GetMouseButtonUp (0)) {
						OnButtonClick ();
				}
	}

	void PlaySelected()
	{
		BroadcastMessage("PlayEnabled");
		// The loading indicator is shown just before the whole menu object, buttons included, is
		// destroyed.
		loadingPrefab.renderer.enabled = true;
		Destroy(this.gameObject);

	}


	public virtual void OnButtonClick ()
	{
				RaycastHit hit;
				hit = new RaycastHit ();
				Ray ray = Camera.main.ScreenPointToRay (new Vector3(Input.mousePosition.x,Input.mousePosition.y,0f));
				
				// Only a collider hit counts. A click on empty space leaves the selection and the
				// play button unchanged.
				if (Physics.Raycast (ray, out hit)) {
			EnablePlayButton(true);
						hit.collider.gameObject.SendMessage ("Hit");
						foreach (StartTrackButtonBehaviour button in GetComponentsInChildren<StartTrackButtonBehaviour>()) {

								// Skipping the hit object lets only the clicked button keep its
								// selected state.
								if (button.gameObject != hit.collider.gameObject) {
										button.SendMessage ("UnSelected");
								}
						}

				}
	}
	private void EnablePlayButton(bool value)
	{
		
		playButton.renderer.enabled = value;
		playButton.collider.enabled = value;

	}
}
