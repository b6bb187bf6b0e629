using UnityEngine;

/// <summary>
/// A song's button in the track lists. A hit selects it and plays its preview, and for a locked song
/// opens the buy dialog; the play button starts the song only when it is selected and unlocked.
/// </summary>
public class StartTrackButtonBehaviour : ListButtonBehaviour
{
	private bool selected = false;
	private bool locked = false;
	private int stars = 0;

	protected override void Hit()
	{
		selected = true;
		playButton.renderer.material = selectedMaterial;
		if (audio != null)
			audio.Play();
		if (locked)
			((BuyDialogBehaviour)FindObjectOfType(typeof(BuyDialogBehaviour))).ShowBuyDialog(sceneName);
	}

	void UnSelected()
	{
		selected = false;
		transform.FindChild("Button").renderer.material = locked ? disabledMaterial : enabledMaterial;
		if (audio != null)
			audio.Pause();
	}

	void SetStars(int count)
	{
		stars = count;
		UpdateText();
	}

	void Locked()
	{
		locked = true;
		UnSelected();
	}

	void Unlocked()
	{
		locked = false;
		UnSelected();
	}

	void PlayEnabled()
	{
		if (selected && !locked)
			LoadButtonLevel();
	}

	protected override void UpdateText()
	{
		base.UpdateText();
		GetComponent<TextMesh>().text += new string('*', stars);
	}
}
