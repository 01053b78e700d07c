using UnityEngine;

/// <summary>
/// Marks the object as a zone the cat can climb. Contact sensors recognise it by the ClimbZone
/// layer, and this zone's own Contact is told to detect the cat.
/// </summary>
[RequireComponent (typeof (Contact))]
public class ClimbZone : MonoBehaviour {

	
	private Contact cont;
	
	// Use this for initialization
	void Start () {
		cont = GetComponent<Contact>();
		cont.detectCat = true;
		
		gameObject.layer = LayerMask.NameToLayer("ClimbZone");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnDrawGizmos(){
	}
}
