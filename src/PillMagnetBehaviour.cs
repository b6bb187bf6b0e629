using UnityEngine;

/// <summary>
/// Pulls its object sideways toward the trail for five seconds, then removes itself.
/// </summary>
public class PillMagnetBehaviour : MonoBehaviour {

	Transform trailObject;

	//Will disable the scripts at this time
	float timeout = 5;

	// Use this for initialization
	void Start () {
	
	}

	//Set the transform it will follow
	public void SetTrail(Transform trail) {
		trailObject = trail;
	}

	// Update is called once per frame
	void Update () {
		//Follow player (magnet)
		transform.position+=Vector3.Project(trailObject.position-transform.position,transform.right)*.07f;

		timeout-=Time.deltaTime;
		if(timeout<=0) {
			// Destroys only this component, so the object stays where it stopped.
			Destroy(this);
		}

	}


}
