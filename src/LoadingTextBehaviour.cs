/*
 * Animates a TextMesh as the text followed by zero to three dots, advancing one step each time
 * animationInterval elapses while the renderer is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LoadingTextBehaviour : MonoBehaviour {

	public string text = "LOADING";

	public float animationInterval = 0.02f;

	private float interval;
	private int state;
	private int countStates = 4;

	private TextMesh textMesh;

	void Start(){
		textMesh = GetComponent<TextMesh>();
	}

	void Update () {
		if (!renderer.enabled) return;
		interval+=Time.deltaTime;
		if (interval > animationInterval) {
			interval = 0;
			state ++;
			// With countStates at 4, the dot count runs 0, 1, 2, 3 and then wraps back to 0.
			state = state%countStates;
			textMesh.text = text;
			for (int i = 0; i<state; i++) {
				textMesh.text += ".";
			}
		}
	}
}
