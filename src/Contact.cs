/*
 * Tracks which kinds of trigger colliders currently overlap this object: the cat, edges, climb
 * zones, moving platforms, mice and anything else as Other. Trigger callbacks set the public flags
 * and objects and mark the matching had flags. FixedUpdate then clears every kind not marked since
 * the previous FixedUpdate and resets all had flags. So a contact lasts as long as the callbacks
 * keep reporting it, and it clears after a physics step without a report. Awake moves the object
 * to the Trigger layer, and Start looks up the layer numbers by name.
 */
using UnityEngine;

public class Contact : MonoBehaviour {

	
	
	
	private bool makingContact;
	public bool MakingContact{
		get{return makingContact;}
	}
	
	public bool detectEdges;
	private bool edgeContact;
	public bool EdgeContact{
		get{return edgeContact;}
	}
	
	private GameObject edge;
	public GameObject Edge{
		get{return edge;}
	}
	
	private bool mouseContact;
	public bool MouseContact{
		get{return mouseContact;}
	}
	
	private GameObject mouse;
	public GameObject Mouse{
		get{return mouse;}
	}
	public bool detectClimbZones;
	private bool climbZoneContact;
	public bool ClimbZoneContact{
		get{return climbZoneContact;}
	}
	
	public GameObject climbZone;
	
	public bool detectCat;
	private bool catContact;
	public bool CatContact{
		get{return catContact;}
	}
	private GameObject cat;
	public GameObject Cat{
		get{return cat;}
	}
	private GameObject other;
	public GameObject Other{
		get{return other;}
	}
	
	/// <summary>
	/// Valid only while EdgeContact is true, because edge is null otherwise.
	/// </summary>
	public bool RightEdge{
		get{return edge.name.Equals("rightEdge");}
	}
	
	//This automatically detects if the GameObject has the tag "moving"
	public bool detectMovingPlattforms;
	
	
	
	private GameObject movPlat;
	public GameObject MovingPlatform{
		get{return movPlat;}
	}
	
	private bool onMovingPlatform;
	public bool OnMovingPlatform{
		get{return onMovingPlatform;}
	}
	
	
	public bool thisIsACatContact;

	
	private bool hadCatContact;
	
	private bool hadEdgeContact;
	
	private bool hadMovContact;
	
	private bool hadMouseContact;
	
	private bool hadClimbZoneContact;
	
	
	private bool hadContact;

	private int edgeLayer;
	private int climbZoneLayer;
	private int collectibleLayer;
	private int pushableLayer;
	private int catLayer;

	void Awake () {
		gameObject.layer = LayerMask.NameToLayer("Trigger");
	}
	void Start () {
		edgeLayer = LayerMask.NameToLayer("Edge");
		climbZoneLayer = LayerMask.NameToLayer("ClimbZone");
		collectibleLayer = LayerMask.NameToLayer("Collectibles");
		pushableLayer = LayerMask.NameToLayer("Pushable");
		catLayer = LayerMask.NameToLayer("Cat");
	}
	void Update () {
	
	}


	private void FixedUpdate () {
		
		
		
		// Other and makingContact are only reset in the else branch, which runs when nothing set
		// hadContact in the last step.
		if(hadContact){
			if(!hadCatContact){
				cat = null;
				catContact = false;
			}
			if(!hadEdgeContact){
				edge = null;
				edgeContact = false;
			}
			if(!hadMovContact){
				movPlat = null;
				onMovingPlatform = false;
			}
			if(!hadMouseContact){
				mouse = null;
				mouseContact = false;
			}
			if(!hadClimbZoneContact){
				climbZone = null;
				climbZoneContact = false;
			}
			
		}
		else{
			makingContact = false;
			other = null;
			
			cat = null;
			catContact = false;
		
			edge = null;
			edgeContact = false;
			
			movPlat = null;
			onMovingPlatform = false;
			
			mouse = null;
			mouseContact = false;
			
			climbZone = null;
			climbZoneContact = false;
		}
		// All had flags are cleared on each step, so the next step's callbacks must report every
		// contact again.
		hadCatContact = false;
		hadEdgeContact = false;
		hadMovContact = false;
		hadMouseContact = false;
		hadClimbZoneContact = false;
		hadContact = false;
	}

	private void OnTriggerEnter(Collider other) {
		
		// With detectCat off, a Cat-tagged collider is ignored completely. Otherwise the code
		// falls through, and the chain below can also record it, as Other if nothing else matches.
		if(other.CompareTag("Cat")){
			if(!detectCat) return;
			
			catContact = true;
			cat = other.gameObject;
			
			hadCatContact = true;
		}
		// The branches exclude each other and are checked in order: edge, climb zone, moving
		// platform, mouse, cat flap, then any non-collectible object as Other.
		if(detectEdges && other.gameObject.layer == edgeLayer){
			edgeContact = true;
			edge = other.gameObject;
			
			hadEdgeContact = true;
			makingContact = true;
			hadContact = true;
		}
		else if(detectClimbZones && (other.gameObject.layer == climbZoneLayer || other.CompareTag("ClimbZone"))){
			
			climbZoneContact = true;
			climbZone = other.gameObject;
			
			hadClimbZoneContact = true;
			makingContact = true;
			hadContact = true;
		}
		else if(detectMovingPlattforms && other.gameObject.CompareTag("moving")){
			onMovingPlatform = true;
			movPlat = other.gameObject;
			
			hadMovContact = true;
			makingContact = true;
			hadContact = true;
		}
		else if(other.gameObject.CompareTag("Mouse")){
			mouseContact = true;
			mouse = other.gameObject;
			
			hadMouseContact = true;
			makingContact = true;
			hadContact = true;
		}
		else if(other.gameObject.CompareTag("CatFlap")){
			// A cat flap clears makingContact and hadContact, which can undo contacts recorded
			// earlier in the same step.
			makingContact = false;
			hadContact = false;
		}
		else if(other.gameObject.layer != collectibleLayer){
			
			this.other = other.gameObject;
			makingContact = true;
			hadContact = true;
		}
		
		
		
	}

	
	private void OnTriggerStay(Collider other) {
		string s = other.tag;
		
		int l = other.gameObject.layer;
		
		// Here the cat is recognised by layer rather than tag, and climb zones by layer alone;
		// each matched branch below returns early.
		if(l == catLayer){
			if(!detectCat) return;
			
			catContact = true;
			cat = other.gameObject;
			hadCatContact = true;
		}
		if(detectEdges && other.gameObject.layer == edgeLayer){
			edgeContact = true;
			edge = other.gameObject;
			hadEdgeContact = true;
			makingContact = true;
			hadContact = true;
			return;
		}
		else if(detectClimbZones && l == climbZoneLayer)
		{
			climbZoneContact = true;
			climbZone = other.gameObject;
			hadClimbZoneContact = true;
			makingContact = true;
			hadContact = true;
			return;
		}
		else if(detectMovingPlattforms && s == "moving")
		{
			onMovingPlatform = true;
			movPlat = other.gameObject;
			hadMovContact = true;
			makingContact = true;
			hadContact = true;
			return;
		}
		else if(l == pushableLayer){
			makingContact = false;
			hadContact = false;
			return;
		}
		else if(l != collectibleLayer){
			
			this.other = other.gameObject;
			makingContact = true;
			hadContact = true;
		}
	
	}
	
	public void ResetContacts(){
	}
}
