/*
 * Starts a burst of bird particles when a collider tagged Cat enters or stays in the trigger. The
 * burst runs the emitters on child objects or the emitter on this object, plays a flapping sound
 * and keeps the cat for later checks. Emission lasts burstLength seconds under a Cooldown.
 * Meanwhile each frame offers nearby particles to the cat and removes the ones it catches. After
 * emission has ended and no particles remain, the component disables itself. All of this is
 * skipped while the game is paused.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(AudioSource))]
public class BirdBurst : MonoBehaviour {

    Cooldown burst;
    /// <summary>
    /// Activate sets this flag, so a burst can start only once. Update does nothing until it is
    /// set.
    /// </summary>
    bool theEarlyBirdFlewFromTheCat;
    ParticleEmitter[] birds;
    CatNew cat;
    public bool birdsAreChildren;
    AudioSource source;
    public AudioClip flapping;

    /// <summary>
    /// A particle must be closer than this to the cat before it is offered to the cat as caught.
    /// </summary>
    public float catchDist = 0.2f;
    public float burstLength = 1f;
    
	// Use this for initialization
	void Start () {
        source = GetComponent<AudioSource>();
        source.volume = GameManager.SFX_VOL;
        if(birdsAreChildren)
	    birds = GetComponentsInChildren<ParticleEmitter>();
        // A zero-length cooldown gives burst a value before Activate replaces it.
        burst = new Cooldown(0);
	}
	
	// Update is called once per frame
	void Update () {
        // While time scale is near zero the game counts as paused and all work is skipped, as it
        // is in both trigger handlers.
        if (Time.timeScale <= 0.001f){ return; }
        if(theEarlyBirdFlewFromTheCat)
        {
            // When the burst time runs out, emission stops, but particles already in the air keep
            // flying and can still be caught below.
            if (burst.Cooled)
            {
                if (birdsAreChildren)
                {

                    foreach (ParticleEmitter p in birds)
                    {
                        p.emit = false;
                    }
                }
                else
                    particleEmitter.emit = false;
            } 
            bool noBirds = true;
            if (birdsAreChildren)
            {
                foreach (ParticleEmitter p in birds)
                {
                    if (p.particles.Length > 0)
                        noBirds = false;
                }
            }
            else if (particleEmitter.particles.Length > 0)
                noBirds = false;
            
            // The component turns itself off only after emission has ended and the last particle
            // is gone.
            if (burst.Cooled && noBirds)
            {
                enabled = false;
            }
            else
            {
                if (birdsAreChildren)
                {
                    for (int i = 0; i < birds.Length; i++)
                    {

                        Particle[] list = birds[i].particles;

                        for (int p = 0; p < list.Length; p++)
                        {
                            // Distance is measured from the particle's rear, half its size back
                            // along its velocity, to a point 0.19 above the cat. For example, a
                            // particle at (1,1,0) moving along +x with size 0.2 is measured from
                            // (0.9,1,0).
                            if ((list[p].position - list[p].velocity.normalized * (list[p].size / 2) - (cat.transform.position + Vector3.up * 0.19f)).magnitude < catchDist)
                            {
                                if (cat.ProximityBasedParticleCollision(list[p]))
                                {
                                    // The cat decides whether the particle counts as caught. A
                                    // negative energy removes the particle once the array is
                                    // written back.
                                    list[p].energy = -1;
                                }
                            }
                        }
                        // particles returns an array, so the changed array must be assigned back
                        // for the removals to take effect.
                        birds[i].particles = list;

                    }
                }
                else
                {
                    Particle[] list = particleEmitter.particles;
                    for (int p = 0; p < list.Length; p++)
                    {
                        if ((list[p].position - list[p].velocity.normalized * (list[p].size / 2) - (cat.transform.position + Vector3.up * 0.19f)).magnitude < catchDist)
                        {
                            if (cat.ProximityBasedParticleCollision(list[p]))
                            {
                                list[p].energy = -1;
                            }
                        }
                    }
                    particleEmitter.particles = list;
                }
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (Time.timeScale <= 0.001f) { return; }
        if(other.CompareTag("Cat") && !theEarlyBirdFlewFromTheCat)
        {
            Activate();
            cat = other.GetComponent<CatNew>();
            source.PlayOneShot(flapping);
        }
    }

    void OnTriggerStay(Collider other)
    {
        // OnTriggerEnter returns early while paused, so this check repeats on every frame of
        // overlap. A cat that entered during a pause still starts the burst once play resumes.
        if (Time.timeScale <= 0.001f || theEarlyBirdFlewFromTheCat) { return; }

        if (other.CompareTag("Cat") && !theEarlyBirdFlewFromTheCat)
        {
            Activate();
            cat = other.GetComponent<CatNew>();
            source.PlayOneShot(flapping);
        }
    }

    /// <summary>
    /// Turns emission on for every bird emitter and replaces the burst cooldown with one of
    /// burstLength seconds. The flag set here blocks any second start.
    /// </summary>
    void Activate()
    {
        if (birdsAreChildren)
        {
            foreach (ParticleEmitter p in birds)
            {
                p.emit = true;
            }
        }
        else
        {
            particleEmitter.emit = true;
        }

        burst = new Cooldown(burstLength);
        theEarlyBirdFlewFromTheCat = true;
    }

    void OnDrawGizmos()
    {
    }
    

}
