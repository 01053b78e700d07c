/*
 * Hides this object's renderer while a Cat-tagged collider is inside its trigger and shows it
 * again when one leaves.
 */
using UnityEngine;

public class Cover : MonoBehaviour {

	private void Start () {
		renderer.enabled = true;
	}
	
	private void OnTriggerEnter(Collider other) {
		if(other.CompareTag("Cat")){
			renderer.enabled = false;
		}
	}
	
	private void OnTriggerStay(Collider other) {
		if(other.CompareTag("Cat")){
			renderer.enabled = false;
		}
	}
	
	private void OnTriggerExit(Collider other) {
		if(other.CompareTag("Cat")){
			renderer.enabled = true;
		}
	}
}
