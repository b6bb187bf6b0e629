using UnityEngine;

/// <summary>
/// Keeps at most one live message; a new one replaces the old unless the old one is a powerup.
/// </summary>
public class MessageManager : MonoBehaviour {
	public GameObject messageContainer;
	private GameObject message;
	

	
	public void spawnMessage(string text) {
		spawnMessage(text,false);
	}
	
	
	
	/// <summary>
	/// A non-powerup message never replaces a showing powerup message; a powerup message always
	/// replaces the current one.
	/// </summary>
	public void spawnMessage(string text, bool powerup) {
		
		//Do not spawn if message is already there, and is not a powerup
		if(!powerup && message != null && message.GetComponent<PillMessageBehaviour>().powerup) return;
		
		//Create new message item
		KillMessage();
		// Spawned slightly in front of and 2.5 units above this object, and parented so it follows
		// it.
		Vector3 initialPos = transform.position + (transform.forward*.2f) + (transform.up*2.5f);

		message = Instantiate(messageContainer,initialPos,transform.rotation) as GameObject;
		message.transform.parent = transform;
		
		//Change the message text
		message.GetComponent<TextMesh>().text=text;
		
		//Change font color if its a powerup
		message.GetComponent<PillMessageBehaviour>().powerup=powerup;
		
	}
	
	
	public void KillMessage() {
		if(message!=null) {
			Destroy(message);
		}
	}
	
	
}
