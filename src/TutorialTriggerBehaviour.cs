/*
 * Sends the message, "SpawnArrow" by default, to the parent of whatever enters this trigger.
 */
using UnityEngine;

public class TutorialTriggerBehaviour : MonoBehaviour {


	public string message = "SpawnArrow";

	void OnTriggerEnter(Collider other)
	{
		other.transform.parent.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
