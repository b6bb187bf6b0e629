using UnityEngine;

/// <summary>
/// A jump disk of the sapo's chain. It keeps its note time, its sapo and the next disk, and hands the
/// sapo on to the next disk once the sapo has come over it.
/// </summary>
public class JumpNoteBehaviour : MonoBehaviour
{
	public float overDistance = 0.5f;
	private float noteTime;
	private SapoBehaviour sapo;
	private GameObject nextDisk;

	void SetTime(float time)
	{
		noteTime = time;
	}

	void SetSapo(SapoBehaviour s)
	{
		sapo = s;
	}

	void NextDisk(GameObject disk)
	{
		nextDisk = disk;
	}

	void Update()
	{
		if (sapo == null || nextDisk == null || sapo.currentDisk != gameObject)
			return;
		// The sapo hovers 10 units over its disk.
		if (Vector3.Distance(sapo.transform.position, transform.position + Vector3.up * 10) < overDistance)
			sapo.SetCurrentDisk(nextDisk);
	}
}
