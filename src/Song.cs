/*
 * Keeps child audio sources in step with an elapsed-time clock and spreads enabled child cameras
 * across the screen width. TrackOver removes finished subjects until one remains, which then gets
 * ShowDebrief and stops the sync, and the camera list is refreshed after each removal.
 */
using UnityEngine;
using System.Linq;

public class Song : MonoBehaviour {
	
	private Camera[] cameras;
	private AudioSource[] clips;

	public float lastTurnTime = 0;

	private float elapsed = 0f;

	private bool trackOver = false;
	private float lastFix;
	
	private void TrackOver(SubjectBehaviour subject){
		if(GetComponentsInChildren<SubjectBehaviour>().Length == 1){
			subject.SendMessage("ShowDebrief");
			trackOver = true;
		} else {
			Destroy(subject.gameObject);
			// Destroy takes effect at frame end, so this list may still hold the removed camera;
			// adjustCamerasSize skips it once it compares equal to null.
			cameras = GetComponentsInChildren<Camera>();
		}
	}
	
	// Use this for initialization
	void Start () {
		cameras = GetComponentsInChildren<Camera>();
		clips = GetComponentsInChildren<AudioSource>();
		//destroy menu music if it exists
		if(MenuMusicBehaiour.Instance != null){
			Destroy(MenuMusicBehaiour.Instance.gameObject);
		}
	}
	
	private void StopMusic () {
		foreach(AudioSource clip in clips){
			clip.Pause();
		}
	}
	
	private void PlayMusic () {
		foreach(AudioSource clip in clips){
			clip.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		adjustCamerasSize();

		if(trackOver){
			return;
		}
		elapsed += Time.deltaTime;
		
		// Resync runs at most once per second, and any clip more than 0.05 s from elapsed is
		// snapped to it.
		if((elapsed - lastFix) < 1){
			return;
		}
		// check sync once per second
		foreach(AudioSource clip in clips){
			if(Mathf.Abs(clip.time - elapsed) > 0.05f){
				clip.time = elapsed;
			}
		}
		lastFix = elapsed;
    }

	//share the screen width evenly among the enabled camera previews
    private void adjustCamerasSize () {
	    Camera[] enabled = cameras.Where (x => x != null && x.enabled).ToArray();
		int len = enabled.Length;
		// With three enabled cameras, each gets width 1/3 at x 0, 1/3 and 2/3, eased there by
		// deltaTime*10 per frame.
		float size = 1.0f / len;
		for(int i = 0; i < enabled.Length; i++){
			enabled[i].rect = new Rect(
				Mathf.Lerp(enabled[i].rect.x, i * size, (Time.deltaTime*10)),
				0.0f,
				Mathf.Lerp(enabled[i].rect.width, size, (Time.deltaTime*10)),
				1.0f);
		}
	}
}
