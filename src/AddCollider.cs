/*
 * At start, adds a box collider set down and to the left for an object named leftEdge, or down and
 * to the right otherwise, and divides a fixed size by the parent's world scale.
 */
using UnityEngine;

public class AddCollider : MonoBehaviour {

	BoxCollider box;
	Vector3 size = new Vector3(0.03f,0.1f,1);
    public bool walkUp;
	
	// Use this for initialization
	void Start () {
		box = gameObject.AddComponent<BoxCollider>();
		      
		if(gameObject.name == "leftEdge")
		{
			box.center = new Vector3(-0.5f,-0.5f,0);
		}
		else
		{
			box.center = new Vector3(0.5f,-0.5f,0);

		}

		
		transform.localScale = new Vector3(size.x/this.transform.parent.lossyScale.x,size.y/this.transform.parent.lossyScale.y,1);

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
