using UnityEngine;

/// <summary>
/// Resets the scene. It tears down the GameManager, loads level 0 after 0.2 s, and then removes
/// itself 0.2 s later. It keeps its object across loads, so a scene load started beside it does
/// not remove it before the reset.
/// </summary>
public class DeathStar : MonoBehaviour {
	Cooldown cd;
	Cooldown selfDestruct;
	public static DeathStar DS;
	
	
	
	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () {
		GameManager.PLAY();
		
		DS = this;
		// Destroying the GameManager and clearing GM forces level 0 to build a fresh one.
		Destroy(GameManager.GM.gameObject);
		GameManager.GM = null;
		
		cd = new Cooldown(0.2f);
	}
	
	// Update is called once per frame
	void Update () {
		if(cd != null && cd.Cooled){
			Application.LoadLevel(0);
			cd  = null;
			selfDestruct = new Cooldown(0.2f);
		}
		
		if(selfDestruct != null && selfDestruct.Cooled){
			selfDestruct = null;
			Destroy(this);
		}
	}
}
