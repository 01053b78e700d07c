using UnityEngine;

public class Ziel : MonoBehaviour {

	public CatNew katze;
	private bool setRestart;
	private bool restart;

	
	private bool setEnd;
	private bool end;
	
	/// <summary>
	/// Sent when another object enters a trigger collider attached to this
	/// object.
	/// </summary>
	/// <param name="other">The other Collider involved in this collision.</param>
	void OnTriggerEnter(Collider other)
	{
			if(other.CompareTag("Cat") )
		{
			// The cat is stopped here and again every frame in Update until the level reloads.
			setEnd = true;
			
			katze.enabled = false;
			if(katze.down.MakingContact) {
				katze.anim.Play("idle");
			}
		
		}
	
	}
	
	void Update () {
		if(setEnd) {
			katze.enabled = false;
			if(katze.down.MakingContact) {
				katze.anim.Play("idle");
			}
			this.end = true;
			// Restart on Jump only after the goal is reached.
			if(Input.GetButtonDown("Jump")) {
				
				Application.LoadLevel(0);
			}
		}
		
		// Start reloads scene 0 at any time, goal reached or not.
		if(Input.GetButtonDown("Start")) {
			Application.LoadLevel(0);
		}
		
		
	}
	void OnGUI () {
		// The note appears from the frame after the goal is reached, since end is set in Update.
		if(end) {
			GUILayout.BeginArea(new Rect(Screen.width / 4, Screen.height/2, Screen.width, Screen.height));
						GUILayout.Label("Level abgeschlossen. Springen zum neustarten");
					
					GUILayout.EndArea();
		}

	}
	
}
