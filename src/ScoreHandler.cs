/*
 * Adds earned points to a running score shown on this object's TextMesh, and hides every TextMesh
 * under the parent when GameOver runs.
 */
using UnityEngine;

public class ScoreHandler : MonoBehaviour {
	public int score = 0;

	private TextMesh[] scoreLabels;
	private TextMesh scoreLabel;

	void Start(){
		scoreLabels = transform.parent.GetComponentsInChildren<TextMesh>();
		scoreLabel = GetComponent<TextMesh>();
	}

	public void PointsEarned(int points) {
		score +=  points;
		scoreLabel.text = score.ToString();
	}

	void GameOver() {
		foreach(TextMesh text in scoreLabels){
			if(text != null){
				text.renderer.enabled = false;
			}
		}
	}
}
