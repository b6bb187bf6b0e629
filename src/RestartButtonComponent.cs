using UnityEngine;

/// <summary>
/// Sends Back up the hierarchy when this button is tapped.
/// </summary>
public class RestartButtonComponent : MonoBehaviour {
	Camera uiCamera;

	void Start () {
		Transform uiCameraTransform = null;
		// Falls back to the main camera when there is no UI child two levels up.
		if (transform.parent != null && transform.parent.parent != null) {
			uiCameraTransform = transform.parent.parent.FindChild ("UI");
		}
		if (uiCameraTransform != null) {
			uiCamera = uiCameraTransform.GetComponentInChildren<Camera> ();
		} else {
			uiCamera = Camera.main;
		}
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
			// The first ancestor with a Back method handles it, such as MenuBehaviour.
			transform.SendMessageUpwards("Back");
			Destroy(gameObject);
		}		
		else {
			Debug.Log("No hit");
		}
	}
}
