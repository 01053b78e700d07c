/*
 * Builds a jointed chain from copies of its own object and pulls the last link toward a target.
 * Setting createLinks clones the object into linkCount links in Update, which also runs in edit
 * mode. Each link's Joint is connected to the next link, pole's Joint is attached to this body,
 * and the last link is marked. Setting forwardUseGravity copies this body's gravity setting down
 * the joint chain. FixedUpdate then pushes the marked link toward target while it is farther away
 * than endThreshold.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Chain3D : MonoBehaviour {

	public int linkCount = 1;
	public float endForce = 1f;
	public float endThreshold = 0.1f;
	public bool forwardUseGravity;
	public bool createLinks;
	public Vector3 offset;
	public Transform target = null;
	public Transform pole = null;
	
	
	public bool isLast = false;


	// Use this for initialization
	void Start () {
	}

	public bool IsLast{
		set{
			isLast = value;
		}
	}

	public void SetUseGravity(bool use){
		rigidbody.useGravity = use;
		Joint curJoint = GetComponent<Joint>();
		// Follows connectedBody from joint to joint and stops at the first joint whose
		// connectedBody is null.
		while(curJoint.connectedBody != null){
			curJoint.connectedBody.rigidbody.useGravity = use;
			curJoint	= curJoint.connectedBody.GetComponent<Joint>();
		}
		
	}
	

	// Update is called once per frame
	void Update() {
		if(forwardUseGravity){
			forwardUseGravity = false;
			SetUseGravity(rigidbody.useGravity);
		}
		if(createLinks){
			// createLinks is cleared before the object is cloned, so the copies carry false and do
			// not build chains of their own.
			createLinks = false;
			if(linkCount < 1) linkCount = 1;
			// Children are destroyed from the highest index down, so the remaining indices stay
			// valid during the loop.
			for(int i = transform.childCount-1; i >= 0; i--){
				DestroyImmediate(transform.GetChild(i).gameObject);
			}
			
			//make sure this is not kinematic
			rigidbody.isKinematic = false;
			
			GameObject instance = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
			instance.transform.parent = transform;
			
			GameObject newLink;
			GameObject lastLink	= gameObject;
			for(int i = 1; i < linkCount; i++){
				newLink = Instantiate(instance, transform.position, transform.rotation) as GameObject;
				newLink.transform.parent = gameObject.transform;
				// Link i sits at offset*2i in local space; an offset of (0,-0.5,0) puts link 2 at
				// (0,-2,0). Every odd link is also turned 90 degrees about Y.
				newLink.transform.localPosition = offset*i*2;
				newLink.transform.localScale = instance.transform.localScale;
				newLink.transform.Rotate(0, 90*(i%2), 0);
				
				lastLink.GetComponent<Joint>().connectedBody = newLink.rigidbody;
				lastLink = newLink;
			}
			DestroyImmediate(instance);
			
			pole.GetComponent<Joint>().connectedBody = rigidbody;
			lastLink.GetComponent<Chain3D>().IsLast = true;
		}		
	}
	
	void FixedUpdate(){
		if(isLast && target != null){
			// Force is applied only beyond endThreshold, and always with magnitude endForce
			// whatever the distance.
			if((target.position - transform.position).magnitude > endThreshold){
				rigidbody.AddForce( (target.position - transform.position).normalized * endForce);
			}
		}
	}
}
