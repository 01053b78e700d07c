using UnityEngine;

public class TriggerZone : MonoBehaviour {
	
	public GameObject[] switchedMustBeISwitchable;

	public bool onlyTriggerOnce = true;

	public ISwitchable[] toBeSwitched;
	private bool nevertriggerAgain;	
	
	// Use this for initialization
	void Start () {
		
		// A null first slot means the list is unused; a null in a later slot is skipped.
		if(this.switchedMustBeISwitchable != null && this.switchedMustBeISwitchable.Length > 0 && this.switchedMustBeISwitchable[0] != null) {
			int choose = 0;
			this.toBeSwitched = new ISwitchable[this.switchedMustBeISwitchable.Length];
			
			foreach(GameObject go in switchedMustBeISwitchable) {
				if(go == null) continue;
				//check if compo is switchable
				foreach(MonoBehaviour mb in go.GetComponents(typeof(MonoBehaviour))) {
					
					// The first component implementing ISwitchable wins.
					if(mb is ISwitchable) {
						this.toBeSwitched[choose] = (ISwitchable)mb;
						break;
					} //if is switchable
				} //foreach hte objects components
				if(this.toBeSwitched[choose] == null) {
					Debug.LogError(go.name + " is no ISwitchable");
				}
				// The index advances per object, so an object without ISwitchable leaves a null
				// slot, which the triggers skip.
				choose++;
			}//foreach objects which have to be switchable
		} //if switchedMustbeIswitchable set
	}
	
	
	void OnTriggerEnter (Collider other) {
		if(!nevertriggerAgain && other.CompareTag("Cat")) {
			if(this.toBeSwitched != null) {
				foreach(ISwitchable s in toBeSwitched) {
					if(s != null) s.SwitchIt();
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
					if(s != null) s.SwitchIt();
				}
			}
			
			if(onlyTriggerOnce == true) {
				nevertriggerAgain = true;
				this.gameObject.active = false;
			}
		}
	}
	
	
}
