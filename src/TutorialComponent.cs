/*
 * After any trigger entry, moves itself under the parent's "UI" child and spawns the dialog
 * prefab. Once elapsed exceeds duration, it destroys the dialog and this component.
 */
using UnityEngine;

public class TutorialComponent : MonoBehaviour {
	public GameObject dialogPrefab;
	public float duration;
	private float elapsed;
	private GameObject dialog;
	private bool tutorialEnabled;
	private Transform parent;

	void OnTriggerEnter(Collider other)
	{

		tutorialEnabled = true;
		transform.parent = transform.parent.Find("UI");
	}

	void Start () {
				
	}
	
	// Update is called once per frame
	void Update () {

		if (!tutorialEnabled)
			return;
		elapsed += Time.deltaTime;


				if (dialog == null)
						dialog = (GameObject)Instantiate (dialogPrefab, transform.up *0.6f, Quaternion.identity);
				else if (elapsed > duration) {
			if (dialog != null)
				Destroy(dialog);
			Destroy (this);
				}

	}
}
