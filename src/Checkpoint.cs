/*
 * Records the cat's respawn point the first time the cat enters this trigger, recolours the
 * particles, plays a clip and can switch on a death zone. In a streamed level, a LevelStart
 * checkpoint also places the cat when it starts. It uses walkingInFrom and a walk into the level
 * when that is set, or the checkpoint's own position otherwise.
 */
using UnityEngine;


[RequireComponent (typeof (AudioSource))]
public class Checkpoint : MonoBehaviour {


	public GameObject deathZone;
	public ParticleAnimator particles;
	public AudioClip checkpointClip;
	private AudioSource source;
	public Transform walkingInFrom;
	public CatFlap walkingInCatFlap;
	public Mode mode = Mode.Normal;
	public Color[] colors = new Color[5];
	
	
	public enum Mode{Normal, LevelStart};

	private bool activeCheckpoint;

	private void Start(){
		source = GetComponent<AudioSource>();
		source.clip = checkpointClip;
		source.loop = false;
		source.volume = GameManager.SFX_VOL;
		
		
		if(mode == Mode.LevelStart && GameManager.GM.streamedLevels){
			particles.particleEmitter.emit = false;
			if(!walkingInFrom){
				CatNew.CAT.SetNewCheckpoint(transform.position);
				CatNew.CAT.PlaceAtCheckpoint();
				Debug.Log("StartCheckpoint has no walking In Transform!!!!!!!!");
			}
			else{
				CatNew.CAT.SetNewCheckpoint(walkingInFrom.position);
				CatNew.CAT.PlaceAtCheckpoint();
				CatNew.CAT.StartWalkingIntoLevel(this);
			}
		}
	
	}

	private void OnTriggerEnter(Collider other) {
		
		// activeCheckpoint makes this run only once per checkpoint, so every later entry is
		// ignored.
		if(other.CompareTag("Cat") && !activeCheckpoint){
			other.GetComponent<CatNew>().SetNewCheckpoint(transform.position);
			Debug.Log("setting new Checkpoint");
			activeCheckpoint = true;
			
			particles.colorAnimation = colors;
			
			// For a level start, the emitter is stopped and the linked cat flap, if any, is
			// switched.
			if(mode == Mode.LevelStart){
				particles.particleEmitter.emit = false;
				
				if(walkingInCatFlap)
					walkingInCatFlap.SwitchIt();
			}
			
			
			// The clip only starts when it is not already playing, so repeated entries do not
			// restart it.
			if(!source.isPlaying)
				source.Play();
			
			if(deathZone != null){
				deathZone.active = true;
				Debug.Log("activating DeathZone");
			}
			
		}
	}
	
	
	private void OnDrawGizmos(){
	}

}
