using UnityEngine;

/// <summary>
/// A mouse the cat pounces on. Once the cat is on its way and reaches it, it is caught once and
/// flown to the score display.
/// </summary>
public class Mouse : MonoBehaviour {

	private bool catIsOnItsWay;
	private bool caught;

	public void CatIsOnItsWay () {
		catIsOnItsWay = true;
	}

	private void OnTriggerEnter (Collider other) {
		if(catIsOnItsWay && !caught && other.CompareTag("Cat")){
			caught = true;
			renderer.enabled = false;
			GameManager.GM.MouseCaught(transform.position);
		}
	}

	private void OnTriggerStay (Collider other) {
		OnTriggerEnter(other);
	}
}
