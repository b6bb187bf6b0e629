using UnityEngine;

/// <summary>
/// The buy dialog of a locked song. It shows itself for the song and hands it to its preview button;
/// HideBuyDialog hides it again.
/// </summary>
public class BuyDialogBehaviour : MonoBehaviour
{
	void Start()
	{
		HideBuyDialog();
	}

	public void ShowBuyDialog(string sceneName)
	{
		SetVisible(true);
		BroadcastMessage("SetItemScene", sceneName);
	}

	void HideBuyDialog()
	{
		SetVisible(false);
	}

	void SetVisible(bool visible)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = visible;
		foreach (Collider c in GetComponentsInChildren<Collider>())
			c.enabled = visible;
	}
}
