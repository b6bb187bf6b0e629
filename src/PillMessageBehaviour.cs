using UnityEngine;

/// <summary>
/// A message over the runner. Powerup messages show in their own colour; each message removes itself
/// after a short life.
/// </summary>
public class PillMessageBehaviour : MonoBehaviour
{
	public bool powerup = false;
	public float life = 1.5f;
	public Color powerupColor = Color.magenta;

	void Start()
	{
		if (powerup)
			GetComponent<TextMesh>().color = powerupColor;
	}

	void Update()
	{
		life -= Time.deltaTime;
		if (life <= 0)
			Destroy(gameObject);
	}
}
