using UnityEngine;

/// <summary>
/// One in each playable scene: its checkpoints and the score counted in it.
/// </summary>
public class Level : MonoBehaviour {

	public static Level CURRENT;
	public Transform[] checkpionts;
	public Score score = new Score();

	void Awake () {
		CURRENT = this;
	}
}
