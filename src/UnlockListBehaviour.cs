/*
 * Lays out one button per track on a circle of radius 2 around this object. Each button is marked
 * Unlocked or Locked from its saved "<sceneName>-open" flag. Clicks and selection work as in the
 * track list. The play button is assigned in the inspector and hidden at start.
 */
using System;
using UnityEngine;
public class UnlockListBehaviour : MenuBehaviour {


	public GameObject playButton;
	// Use this for initialization
	void Start () {
		CreateButtonList();
		EnablePlayButton(false);

	}
	
	public override void CreateButtonList ()
	{
				loadingPrefab.renderer.enabled = false;
				for (int i = 0; i < tracks.sceneNames.Length; i++) {
						// The spacing is a full turn divided by the track count. With 4 tracks it
						// is π/2, so buttons sit at angles π/2, 0, -π/2 and -π: top, right,
						// bottom, left, going clockwise.
						float angleincrement = (float)(2 * Math.PI / tracks.sceneNames.Length);
						GameObject button = (GameObject)
				Instantiate (buttonPrefab, transform.position + new Vector3 ((float)(Math.Cos (((Math.PI / 2) - angleincrement * i))) * 2, (float)(Math.Sin (((Math.PI / 2) - angleincrement * i))) * 2, 0) ,
				                                                      Quaternion.identity);
				                button.SendMessage ("SetScene", tracks.sceneNames [i].sceneName);
				                button.transform.parent = transform;
				                // Only a stored value of exactly 1 counts as unlocked. A missing
				                // key defaults to 0 and gives "Locked".
				                button.SendMessage ((PlayerPrefs.GetInt (tracks.sceneNames [i].sceneName + "-open", 0) == 1) ? "Unlocked" : "Locked");
								AudioSource audio = button.GetComponent<AudioSource>();
								if (audio != null && tracks.sceneNames[i].audioClip != null )
								{
									audio.clip = tracks.sceneNames[i].audioClip;
								}

						}
				
				}
	
	// Update is called once per frame
	void Update () {
		ListUpdate();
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
		loadingPrefab.renderer.enabled = true;
		
		Destroy(this.gameObject);		

	}
	
	
	public virtual void OnButtonClick ()
	{
		RaycastHit hit;
		hit = new RaycastHit ();
		Ray ray = Camera.main.ScreenPointToRay (new Vector3(Input.mousePosition.x,Input.mousePosition.y,0f));
		
		// Only a collider hit selects. A click on empty space keeps the current selection and the
		// play button state.
		if (Physics.Raycast (ray, out hit)) {
			EnablePlayButton(true);
			hit.collider.gameObject.SendMessage ("Hit");
			foreach (StartTrackButtonBehaviour button in GetComponentsInChildren<StartTrackButtonBehaviour>()) {
				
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
