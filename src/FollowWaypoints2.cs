using UnityEngine;

/// <summary>
/// Moves a platform at speed from its first Waypoint along each next, and back to the first after
/// the last.
/// </summary>
public class FollowWaypoints2 : MonoBehaviour {

	public Waypoint firstWaypoint;
	public float speed = 1;
	private Waypoint target;
	private Vector3 velocity;

	void Start () {
		transform.position = firstWaypoint.transform.position;
		target = firstWaypoint;
	}

	void FixedUpdate () {
		Vector3 before = transform.position;
		float step = speed * Time.deltaTime;
		if((target.transform.position - before).magnitude <= step){
			transform.position = target.transform.position;
			target = target.next ? target.next : firstWaypoint;
		}
		else{
			transform.position = before + (target.transform.position - before).normalized * step;
		}
		velocity = (transform.position - before) / Time.deltaTime;
	}

	/// <summary>
	/// The velocity of the last step.
	/// </summary>
	public Vector3 GetVelocity () {
		return velocity;
	}
}
