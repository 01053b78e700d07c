/*
 * Lays copies of linkGraphic from chainBegin toward chainEnd, one every 1.3 y-extents, so
 * neighbouring links overlap, and turns odd links 90 degrees about Y. Start clears the old links
 * and builds the set. Update first turns this object toward chainEnd. It then rebuilds on reset or
 * a missing list, adds links as the span grows, and hides those past the current count.
 */
using UnityEngine;
using System.Collections;

public class Chain3DSimple : MonoBehaviour {


	private ArrayList links;
	public GameObject linkGraphic;
	public Transform chainBegin;
	public Transform chainEnd;
	public bool reset;

		void Start () {
			transform.LookAt(chainEnd, Vector3.forward);
		
		
		while(transform.childCount > 0){
			DestroyImmediate(transform.GetChild(0).gameObject);
		}
		// Links hang under chainBegin, not this object, so the old ones are destroyed from the list.
		if(links != null){
			foreach(GameObject link in links){
				if(link) DestroyImmediate(link);
			}
		}
		
		// Spacing is 1.3 extents, or 0.65 of a full link height. With an extent of 1, a 4-unit
		// span gives (int)(4/1.3) + 1 = 3 + 1 = 4 links.
		int amount = (int) ((chainBegin.position - chainEnd.position).magnitude / (linkGraphic.renderer.bounds.extents.y*1.3f)) + 1;
		
		linkGraphic.active = false;
		links = new ArrayList();
			Vector3 direction = (chainEnd.position - chainBegin.position).normalized;
		
		for(int i = 0; i < amount; i++){
			
			// Each link starts one extent past chainBegin along the direction and then steps 1.3
			// extents. Its rotation combines the template's rotation, chainBegin's rotation
			// applied twice, and 90 degrees about Y on odd links.
			links.Add(Instantiate(linkGraphic, 
				chainBegin.position + direction*linkGraphic.renderer.bounds.extents.y+ 
				direction*linkGraphic.renderer.bounds.extents.y*1.3f*i, 
				linkGraphic.transform.rotation * ( chainBegin.rotation * chainBegin.rotation) * Quaternion.Euler(0, 90*(i%2), 0) ) as GameObject);
			
			(links[i] as GameObject).transform.parent = chainBegin;
		}
		
		reset = false;
	}
	
	// Update is called once per frame
	void Update () {
			transform.LookAt(chainEnd, Vector3.forward);
		
		if(links == null || reset){
			Start();
		}
		int amount = (int) ((chainBegin.position - chainEnd.position).magnitude / (linkGraphic.renderer.bounds.extents.y*1.3f)) + 1;
		
		Vector3 direction = (chainEnd.position - chainBegin.position).normalized;
		// Links added later use the direction at that moment; links that already exist keep the
		// position they were created at.
		if(amount > links.Count){
			for(int i = links.Count; i < amount; i++){
				links.Add(Instantiate(linkGraphic, 
					chainBegin.position + direction*linkGraphic.renderer.bounds.extents.y+ 
					direction*linkGraphic.renderer.bounds.extents.y*1.3f*i, 
					linkGraphic.transform.rotation * ( chainBegin.rotation * chainBegin.rotation) * Quaternion.Euler(0, 90*(i%2), 0)) as GameObject);
				(links[i] as GameObject).transform.parent = chainBegin;
			}
		}
		
		for(int i = 0; i < amount; i++){
			(links[i] as GameObject).active = true;
		}
		
		// Links past the current count are hidden, not destroyed, and are reused if the span grows
		// again.
		for(int i = amount; i < links.Count; i++){
			(links[i] as GameObject).active = false;
		}
		
	}

}
