using UnityEngine;

/// <summary>
/// Kills the cat on contact. Checkpoints may switch it on later.
/// </summary>
public class DeathZone : MonoBehaviour {

	public bool activeOnStart;
	
	
	// Use this for initialization
	void Start () {
		// Deactivating the object also stops the trigger callbacks until it is reactivated.
		gameObject.active = activeOnStart;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnTriggerEnter(Collider other) {
		if(other.CompareTag("Cat")){
			other.GetComponent<CatNew>().Die();
		}
	}
	/// <summary>
	/// Stay also kills, so a cat already inside when the zone activates still dies.
	/// </summary>
	private void OnTriggerStay(Collider other) {
		if(other.CompareTag("Cat")){
			other.GetComponent<CatNew>().Die();
		}
	}
}
