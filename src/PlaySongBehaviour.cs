/*
 * Responds to a Hit message by sending PlaySelected to its grandparent object.
 */
using UnityEngine;

public class PlaySongBehaviour : MonoBehaviour {

	private void Hit() {
		transform.parent.parent.SendMessage ("PlaySelected");
	}
}
