using UnityEngine;

/// <summary>
/// Broadcasts RestartLevel to its grandparent tree when this button itself is tapped.
/// </summary>
public class ReplayButtonComponent : MonoBehaviour {
	Camera uiCamera;

	void Start () {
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
			if(hit.collider.gameObject!=this.gameObject) {
				return;
			}
			if (Analytics.gua != null) {
				Analytics.gua.sendEventHit("gameplay", "restart", Application.loadedLevelName);
			}
			// Reaches every child of the grandparent that has a RestartLevel receiver, then
			// removes the button.
			transform.parent.parent.BroadcastMessage("RestartLevel");
			Destroy(gameObject);
		}		
	}
}
