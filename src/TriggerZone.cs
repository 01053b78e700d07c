using UnityEngine;

public class TriggerZone : MonoBehaviour {
	
	public GameObject[] switchedMustBeISwitchable;

	public bool onlyTriggerOnce = true;

	public ISwitchable[] toBeSwitched;
	private bool nevertriggerAgain;	
	
	// Use this for initialization
	void Start () {
		
		// Only the first slot is checked for null; a null in a later slot throws when its
		// components are read.
		if(this.switchedMustBeISwitchable != null && this.switchedMustBeISwitchable.Length > 0 && this.switchedMustBeISwitchable[0] != null) {
			int choose = 0;
			this.toBeSwitched = new ISwitchable[this.switchedMustBeISwitchable.Length];
			
			foreach(GameObject go in switchedMustBeISwitchable) {
				//check if compo is switchable
				foreach(MonoBehaviour mb in go.GetComponents(typeof(MonoBehaviour))) {
					
					// The first component implementing ISwitchable wins; any non-matching
					// component checked before it logs an error even when a later one matches.
					if(mb is ISwitchable) {
						this.toBeSwitched[choose] = (ISwitchable)mb;
						break;
					} else {
						Debug.LogError(mb.name + " is no ISwitchable");
					} //if is switchable
				} //foreach hte objects components
				// The index advances per object, so an object without ISwitchable leaves a null
				// slot and SwitchIt on it throws.
				choose++;
			}//foreach objects which have to be switchable
		} //if switchedMustbeIswitchable set
	}
	
	
	void OnTriggerEnter (Collider other) {
		if(!nevertriggerAgain && other.CompareTag("Cat")) {
			if(this.toBeSwitched != null) {
				foreach(ISwitchable s in toBeSwitched) {
					s.SwitchIt();
				}
			}
			
			if(onlyTriggerOnce == true) {
				nevertriggerAgain = true;
				// Deactivating the zone stops further trigger messages; the flag also guards a
				// repeated call in the same frame.
				this.gameObject.active = false;
			}
		}
		
	}
	
	void OnTriggerStay(Collider other) {
		// Stay only fires single-use zones, covering a cat already inside when the zone starts;
		// repeatable zones fire on Enter alone.
		if(!nevertriggerAgain && onlyTriggerOnce == true && other.CompareTag("Cat")) {
			if(this.toBeSwitched != null) {
				foreach(ISwitchable s in toBeSwitched) {
					s.SwitchIt();
				}
			}
			
			if(onlyTriggerOnce == true) {
				nevertriggerAgain = true;
				this.gameObject.active = false;
			}
		}
	}
	
	
}
