/*
 * Fills the span between chainBegin and chainEnd with copies of linkGraphic stacked upward along
 * world Y from chainBegin, one per link height. Start destroys the old links and builds a fresh
 * set. Update rebuilds when reset is set or no list exists, adds links when the span grows, and
 * hides the surplus when it shrinks. The template is deactivated after measuring, so copies start
 * inactive and Update turns on the ones in use.
 */
using UnityEngine;
using System.Collections;

public class Chain : MonoBehaviour {

	private ArrayList links;
	public GameObject linkGraphic;
	public Transform chainBegin;
	public Transform chainEnd;
	public bool reset;

	// Use this for initialization
	void Start () {
		while(transform.childCount > 0){
			DestroyImmediate(transform.GetChild(0).gameObject);
		}
		// Links hang under chainBegin, not this object, so the old ones are destroyed from the list.
		if(links != null){
			foreach(GameObject link in links){
				if(link) DestroyImmediate(link);
			}
		}

		// The count is the span divided by one full link height (twice the y extent), truncated,
		// plus one; a 5-unit span with 2-unit links gives (int)2.5 + 1 = 3.
		int amount = (int) ((chainBegin.position - chainEnd.position).magnitude / (linkGraphic.renderer.bounds.extents.y*2)) + 1;
		
		linkGraphic.active = false;
		links = new ArrayList();
		for(int i = 0; i < amount; i++){
			// Link i is centred half a link above chainBegin plus i link heights, straight up
			// world Y; with height 2 the centres sit 1, 3 and 5 units up.
			links.Add(Instantiate(linkGraphic, chainBegin.position + Vector3.up*linkGraphic.renderer.bounds.extents.y + Vector3.up*linkGraphic.renderer.bounds.extents.y*2*i, linkGraphic.transform.rotation) as GameObject);
			(links[i] as GameObject).transform.parent = chainBegin;
		}
		reset = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Calling Start here rebuilds the chain whenever reset is set from outside, or on the
		// first frame if Start has not built the list yet.
		if(links == null || reset){
			Start();
		}
		int amount = (int) ((chainBegin.position - chainEnd.position).magnitude / (linkGraphic.renderer.bounds.extents.y*2)) + 1;
		if(amount > links.Count){
			// Links added here hang under the previous link, while the links built in Start hang
			// under chainBegin.
			for(int i = links.Count; i < amount; i++){
				links.Add(Instantiate(linkGraphic, chainBegin.position + Vector3.up*linkGraphic.renderer.bounds.extents.y + Vector3.up*linkGraphic.renderer.bounds.extents.y*2*i, linkGraphic.transform.rotation) as GameObject);
				(links[i] as GameObject).transform.parent = i > 0 ? (links[i-1] as GameObject).transform : chainBegin;
			}
		}
		
		for(int i = 0; i < amount; i++){
			(links[i] as GameObject).active = true;
		}
		
		// Surplus links are only hidden, so a span that grows again reuses them before
		// instantiating more.
		for(int i = amount; i < links.Count; i++){
			(links[i] as GameObject).active = false;
		}
	}
}
