/*
 * Stores the scene name passed through SetItemScene. On Hit, it records a preview analytics event,
 * sets the preview-mode preference and loads that scene asynchronously.
 */
using System;
using UnityEngine;

public class PreviewLevelButton : MonoBehaviour {
	private string sceneName;

	public Material disabledMaterial;
	// Use this for initialization
	private void SetItemScene (string id) {
		sceneName=id;

		//can't select the pack button (the "other songs" one)
		if(id.Contains("pack")) {
			// With its collider off, a raycast can no longer hit this button, and the greyed plane
			// and text mark it unavailable.
			this.gameObject.collider.enabled=false;
			transform.FindChild("Plane").renderer.material = disabledMaterial;
			this.GetComponent<TextMesh>().color = Color.grey;
		}
	}

	private void Hit() {
		// The event is skipped when no analytics instance exists, but the preference and load
		// still run.
		if (Analytics.gua != null) {
			Analytics.gua.sendEventHit("iap", "purchase-preview", sceneName);
		}
		PlayerPrefs.SetInt ("preview-mode", 1);
		transform.parent.parent.SendMessage ("HideBuyDialog");
		Application.LoadLevelAsync (sceneName);
	}
}
