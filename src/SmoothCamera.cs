using UnityEngine;

/// <summary>
/// Eases the main camera toward the cat or, while a house is open, toward its view target moved
/// by moveWithCat of the cat's offset from it. The camera keeps its own z.
/// </summary>
public class SmoothCamera : MonoBehaviour {

	public float smoothTime = 0.3f;
	public float moveWithCat;
	private Transform currentHouseViewTarget;
	private Vector3 velocity;

	public Transform CurrentHouseViewTarget{
		get{return currentHouseViewTarget;}
		set{currentHouseViewTarget = value;}
	}

	private void LateUpdate () {
		if(!CatNew.CAT){
			return;
		}
		Vector3 target = CatNew.CAT.transform.position;
		if(currentHouseViewTarget){
			target = currentHouseViewTarget.position + (target - currentHouseViewTarget.position) * moveWithCat;
		}
		target.z = transform.position.z;
		transform.position = Vector3.SmoothDamp(transform.position, target, ref velocity, smoothTime);
	}
}
