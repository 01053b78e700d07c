/*
 * Chains waypoints through next; when next is unset, Start picks the first direct child holding a
 * Waypoint.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {

	public Waypoint next;
	
	// Use this for initialization
	void Start () {
	
		if(next == null && this.gameObject.GetComponentsInChildren<Waypoint>().Length > 0) {
			// Only direct children are scanned, in transform order.
			for(int i = 0; i < this.transform.GetChildCount(); i++) {
				if(this.transform.GetChild(i).GetComponent<Waypoint>()) {
					this.next = this.transform.GetChild(i).GetComponent<Waypoint>();
					return;
				}
			}
		}
		
		}

}
