/*
 * Each frame sends SetMagnetic with the trail to every collider tagged mutesfx within radius 10
 * and counts time down; when time runs out it sends magnetEnd to the parent and destroys itself.
 */
using UnityEngine;

public class MagnetBehaviour : MonoBehaviour {

	public float time;
	public Transform trail;

	void Update () {
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, 10);
		if (hitColliders.Length > 0){
			for (int i = 0; i< hitColliders.Length; i++){
				if (!hitColliders[i].CompareTag("mutesfx")) continue;
				hitColliders[i].gameObject.SendMessage("SetMagnetic", trail, SendMessageOptions.RequireReceiver);
			}
		}
		time -= Time.deltaTime;
		if (time <= 0) {
			transform.parent.SendMessage ("magnetEnd");
			Destroy(gameObject);		
		}
	}
}
