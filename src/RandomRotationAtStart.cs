using System;
using UnityEngine;

public class RandomRotationAtStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		//Rotate random angle around the forward axis
		transform.RotateAround (transform.forward, UnityEngine.Random.Range (0, 360));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
