/*
 * Hides a group of cover renderers while the cat touches any of its parts and shows them again
 * half a second after contact ends. Start collects the Contact children, flattens the cover
 * parents, gives foreground covers a tall collider on the Background layer, and then shows all
 * covers. Uncover switches the renderers, points the SmoothCamera at houseViewTarget, ends the
 * level for exit covers and passes its state to alsoOpen groups through Open. While the cat's
 * just-died cooldown runs, the camera switch is deferred and FixedUpdate retries it.
 */
using UnityEngine;

public class CombinedCovers : MonoBehaviour {
	
	public Transform houseViewTarget;
	public bool levelExit;
	public Contact[] coverParts;
	public CombinedCovers[] alsoOpen;
	private bool openedExternaly;
	public float moveWithCat = 0.4f;
	public Cooldown fadeInDelay;
	private bool fading;
	private bool waitingForCatJustDiedCooldown;
	
	public bool Open{
		get{return openedExternaly;}
		set{openedExternaly = value;	
		
		}
	}
	
	private void Start () {
		coverParts = GetComponentsInChildren<Contact>(true);
		foreach(Contact part in coverParts){
			if(part.name.Contains("Cover")){
				// Only the parent's Y scale is set, to 0.02; X and Z are kept.
				part.transform.parent.localScale = new Vector3(part.transform.parent.localScale.x, 0.02f, part.transform.parent.localScale.z);
			}
			
			if(part.name.Contains("FG_Cover")){
				// FG_Cover names also contain Cover, so the parent's Y scale is already 0.02, and
				// the size of 1000 comes out about 20 units tall before any scale from higher
				// parents.
				part.transform.parent.gameObject.AddComponent<BoxCollider>();
				((BoxCollider)part.transform.parent.collider).size = new Vector3(1,1000,1);
				part.transform.parent.gameObject.layer = LayerMask.NameToLayer("Background");
			}
		}
		
		Uncover(false);
	}

	
	
	private void FixedUpdate () {
		// After a death, the camera switch is retried once the cooldown ends, but only if a part
		// is still touched or Open is set.
		if(waitingForCatJustDiedCooldown && CatNew.CAT.CatJustDiedCooldown.Cooled){
			foreach(Contact part in coverParts){
				if(part.CatContact || openedExternaly){
					Uncover(true);
				}
			}
			waitingForCatJustDiedCooldown = false;
		}
		
		if(fading && fadeInDelay.Cooled){
			fading = false;
			Uncover(false);
		}
		
		// The method returns on the first part in contact, so the fade-in timer below only starts
		// once no part is touched; a touch also cancels a pending fade-in.
		foreach(Contact part in coverParts){
			if(part.CatContact || openedExternaly){
				fading = false;
				if(part.renderer.enabled)
					Uncover(true);
				return;
			}
			
		}
		// The group counts as hidden when the first part's renderer is off, and the fading flag
		// keeps the delay from restarting on every step.
		if(coverParts.Length >0 && !coverParts[0].renderer.enabled && !fading){
			fading = true;
			fadeInDelay = new Cooldown(0.5f);
		}
	}
	
	private void Uncover(bool b) {
		

		if(houseViewTarget){
			if(b){
				// Right after a death the camera is left alone, and the switch is marked for
				// FixedUpdate to retry.
				if(CatNew.CAT.CatJustDiedCooldown.Cooled){
					Camera.main.GetComponent<SmoothCamera>().CurrentHouseViewTarget = houseViewTarget;
					Camera.main.GetComponent<SmoothCamera>().moveWithCat = moveWithCat;
				}
				else{
					waitingForCatJustDiedCooldown = true;
				}
			}
			else{
				waitingForCatJustDiedCooldown = false;
				if(Camera.main.GetComponent<SmoothCamera>().CurrentHouseViewTarget == houseViewTarget)
					Camera.main.GetComponent<SmoothCamera>().CurrentHouseViewTarget = null;
			}
		}
		else{
			
			if(b){
				Camera.main.GetComponent<SmoothCamera>().CurrentHouseViewTarget = null;
			}
		}
		

		fading = false;		
		// A level exit ends the level and returns before any renderer or alsoOpen group is
		// changed.
		if(b && levelExit){
			
			GameManager.GM.LevelOver();
			return;
		}
		
		foreach(Contact part in coverParts){
			part.renderer.enabled = !b;
		}
		
		// Propagation is skipped for an empty list or one whose first entry is null; otherwise the
		// groups open and close with this one.
		if(alsoOpen != null && alsoOpen.Length > 0 && alsoOpen[0] != null){
			foreach(CombinedCovers cover in alsoOpen){
				cover.Open = b;
			}
		}
	}

	public void CatJustDiedHere () {
		Uncover(false);
	}
}
