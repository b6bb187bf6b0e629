/*
 * Shows one scene entry in a list: SetScene and SetCaption store the target scene and its caption,
 * the caption is translated and drawn on the TextMesh (and redrawn on OnLocalize), and Hit loads
 * the scene asynchronously after an optional analytics event.
 */
using UnityEngine;

public class ListButtonBehaviour : MonoBehaviour {

	protected GameObject playButton;

	protected string sceneName = string.Empty;
	protected string sceneCaption;
	
	public Material enabledMaterial;
	public Material disabledMaterial;
	public Material selectedMaterial;

	public int maxCaptionLength = 15;

	void Start(){
		playButton = transform.FindChild("Button").gameObject;	
	}

	void SetScene(string s){
		sceneName = s;
	}

	void SetCaption(string caption){
		sceneCaption = caption;
		UpdateText ();
	}

	protected virtual void UpdateText () {
		string caption = transfluent.TranslationUtility.get(sceneCaption);
		// With the default limit of 15, a 20-character caption shows its first 15 characters plus
		// a hyphen.
		caption = caption.Length > maxCaptionLength ? caption.Substring (0, maxCaptionLength) + "-": caption;
		 
		GetComponent<TextMesh>().text = caption;
	}

	protected virtual void Hit(){
		LoadButtonLevel ();
	}

	protected virtual void LoadButtonLevel(){
		if (Analytics.gua != null){
			Analytics.gua.sendEventHit("gameplay", "listPick", sceneName, 0);
		}
		Application.LoadLevelAsync (sceneName);
	}

	void OnLocalize(){
		UpdateText ();
	}


}
