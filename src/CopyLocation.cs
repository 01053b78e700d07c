using UnityEngine;

public class CopyLocation : MonoBehaviour {


	public Transform target;
	public bool lockX, lockY, lockZ;
	public float offsetX, offsetY, offsetZ;

	void OnEnable(){
		if(target == null){
			Debug.LogError("The CopyLocation Script attached to"+gameObject.name+"has no target");
		}
	}



	private void LateUpdate() {
		if(target!= null){
			// Each locked axis keeps its own value, and the other axes follow the target.
			if(lockX || lockZ || lockY){
				transform.position = new Vector3(lockX ? transform.position.x : target.position.x, 
					                             lockY ? transform.position.y : target.position.y, 
					                             lockZ ? transform.position.z : target.position.z);
			}
			else{
				transform.position = target.position;
			}
		
			// The offset is applied after copying, in world axes, to the axes that follow the
			// target; a locked axis keeps its value.
			transform.position += Vector3.forward*(lockZ ? 0 : offsetZ) + Vector3.right*(lockX ? 0 : offsetX) + Vector3.up*(lockY ? 0 : offsetY);
		}
		
		
		
	}
}
