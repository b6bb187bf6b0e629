/*
 * Swaps in an enabled material and the "sfx" tag, and on the first SetMagnetic call attaches a
 * magnet bound to the given trail.
 */
using UnityEngine;

public class SfxTriggerBehaviour : MonoBehaviour {

	public Material enabledMaterial;

	private PillMagnetBehaviour magnet;
	
	private void PlaySound(){
		renderer.sharedMaterial = enabledMaterial;
		gameObject.tag = "sfx";
	}

	private void SetMagnetic(Transform trail){
		if (magnet == null) {
			magnet = gameObject.AddComponent<PillMagnetBehaviour> ();
			magnet.SetTrail(trail);
		}
	}

}
