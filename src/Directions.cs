using UnityEngine;

/// <summary>
/// The six headings of the road and the heading that each turn leads to.
/// </summary>
public class Directions
{
	public enum Direction { forward, back, right, left, up, down }

	public static Vector3[] vDirections = new Vector3[] { Vector3.forward, Vector3.back, Vector3.right, Vector3.left, Vector3.up, Vector3.down };

	/// <summary>
	/// pathDirections[heading][turn] is the new heading for turn 1 right, 2 left, 3 up, 4 down, taken
	/// in the frame of Quaternion.LookRotation(heading); turn 0 keeps the heading.
	/// </summary>
	public static Direction[][] pathDirections;

	static Directions()
	{
		Vector3[] turnVectors = new Vector3[] { Vector3.forward, Vector3.right, Vector3.left, Vector3.up, Vector3.down };
		pathDirections = new Direction[vDirections.Length][];
		for (int d = 0; d < vDirections.Length; d++)
		{
			pathDirections[d] = new Direction[turnVectors.Length];
			for (int r = 0; r < turnVectors.Length; r++)
			{
				Vector3 v = Quaternion.LookRotation(vDirections[d]) * turnVectors[r];
				// The nearest heading to the turned vector.
				for (int i = 0; i < vDirections.Length; i++)
				{
					if (Vector3.Dot(v, vDirections[i]) > 0.5f)
						pathDirections[d][r] = (Direction)i;
				}
			}
		}
	}
}
