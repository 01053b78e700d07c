/*
 * Runs a hinged cat flap that can be locked and unlocked through SwitchIt. Locking narrows the
 * hinge limits to ±playWhenLocked degrees and turns on a blinking emitter. Unlocking widens them
 * to ±playWhenOpen and pushes the flap open with a sound. Update plays the opening sound when the
 * flap swings fast enough, at most once per second.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CatFlap : MonoBehaviour, ISwitchable {

    Vector3 defaultPos;
    public bool locked;
    public float playWhenLocked = 1f;
    public float playWhenOpen = 90f;
    public ParticleEmitter blinkblink;
    /// <summary>
    /// The hinge limit pairs are built once in Start from the public play angles, so later changes
    /// to those angles have no effect.
    /// </summary>
    JointLimits limitWhenLocked;
    JointLimits limitWhenOpen;
    AudioSource source;
    public AudioClip opening;
    Cooldown soundCooldown;
    
	// Use this for initialization
	void Start () {
        source = GetComponent<AudioSource>();
        source.volume = GameManager.SFX_VOL;
        soundCooldown = new Cooldown(0f);
        defaultPos = transform.position;
        limitWhenLocked = new JointLimits();
        limitWhenLocked.max = playWhenLocked;
        limitWhenLocked.min = -playWhenLocked;

        limitWhenOpen = new JointLimits();
        limitWhenOpen.max = playWhenOpen;
        limitWhenOpen.min = -playWhenOpen;



        if (locked)
        {
            GetComponent<HingeJoint>().limits = limitWhenLocked;
            blinkblink.emit = true;
        }
        else
        {
            GetComponent<HingeJoint>().limits = limitWhenOpen;
            blinkblink.emit = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
        // The sound plays when the x speed exceeds 1.5 either way, then waits one second before it
        // can play again.
        if (soundCooldown.Cooled)
        {
            if (rigidbody.velocity.x > 1.5f || rigidbody.velocity.x < -1.5f)
            {
                source.PlayOneShot(opening);
                soundCooldown = new Cooldown(1);
            }
        }
	}
    /// <summary>
    /// Toggles the lock. The emitter is toggled as well and stays in step with locked because Start
    /// matched them. Both ways the flap returns to its starting position, and unlocking also pushes
    /// it along +x.
    /// </summary>
    public void SwitchIt()
    {
        locked = !locked;
        blinkblink.emit = !blinkblink.emit;
        if (locked)
        {
            GetComponent<HingeJoint>().limits = limitWhenLocked;
            transform.position = defaultPos;
        }
        else
        {
            GetComponent<HingeJoint>().limits = limitWhenOpen;
            transform.position = defaultPos;
            GetComponent<Rigidbody>().AddForce(new Vector3(40, 0, 0), ForceMode.Force);
            source.PlayOneShot(opening);

        }
    }

    void OnDrawGizmos()
    {
    }
}
