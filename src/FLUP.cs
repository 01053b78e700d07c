using UnityEngine;

/// <summary>
/// A bonus icon that GameManager flies to its slot in the score display.
/// </summary>
public class FLUP : MonoBehaviour {

	public enum Bonus { Bird, Bone, Fish, Mouse }

	public Bonus bonus;
	/// <summary>
	/// Kept here for Vector3.SmoothDamp between frames.
	/// </summary>
	public Vector3 velocity;
}
