/*
 * Reacts by tag to trigger colliders the trail touches. It calls powerup methods on the parent's
 * SubjectBehaviour, or sends camera messages up the hierarchy. Start caches that parent component,
 * so the trail must be a child of the subject.
 */
using UnityEngine;

public class TrailBehaviour : MonoBehaviour {

	SubjectBehaviour subject;
	// Use this for initialization
	void Start () {
		subject = transform.parent.GetComponent<SubjectBehaviour>();
	}
	
	void OnTriggerEnter(Collider other) {

 // "mutesfx" triggers only play their sound and then return early, so their collider is not
 // destroyed.
 if (other.CompareTag("mutesfx"))
 {
	other.transform.SendMessage("PlaySound",SendMessageOptions.DontRequireReceiver);
	return;
 }

 if(other.CompareTag("autoturn")){

		subject.autoTurnPowerup();

		
	}
	else if (other.CompareTag("rotate"))
	{
		subject.BroadcastMessage("EnableRotation",SendMessageOptions.DontRequireReceiver);
	}
		else if (other.tag == "badTrip") {
				
			subject.badTrip ();
		}
		else if (other.tag == "downer") {
				subject.downer();
		}
		else if (other.CompareTag("magnet")){
			subject.magnet();
		}
		else if (other.tag == "splitCamera")
		{
			SendMessageUpwards("SplitCamera", SendMessageOptions.DontRequireReceiver);
		}
		else if (other.tag == "removeCamera")
		{
			SendMessageUpwards("RemoveCamera", SendMessageOptions.DontRequireReceiver);
		}
		// This destroys the Collider component, not its GameObject, so the object stays but cannot
		// trigger again. Every tag except "mutesfx" reaches this line, including unmatched ones.
		Destroy(other);

	}
}
