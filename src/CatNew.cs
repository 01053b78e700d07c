/*
 * Runs a player cat on a Rigidbody as a state machine. Update reads buttons every frame and
 * latches a jump press in jump. FixedUpdate then calls the handler for currentState, and each
 * handler moves the body through SetVelocity, reads the child Contact probes and raycasts for
 * ground, walls, ledges and climb zones, and changes currentState to hand control on. Transit
 * saves an animation and a follow-up state, and Transition plays that animation and switches state
 * once it clamps or stops. Cooldown objects, recreated with a duration, gate repeated actions, and
 * Die and PlaceAtCheckpoint reset the body at checkpointPosition.
 */
using UnityEngine;

/// <summary>
/// Unity adds the AudioSource this attribute names when the script is attached; Start fetches it to
/// play the meow and fauch clips.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CatNew : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it refers to the last CatNew to wake; it gives other scripts a static
    /// handle to the cat.
    /// </summary>
    public static CatNew CAT;
    /// <summary>
    /// While true, walking moves at taptapSpeed with the taptap animation; Running sets it once the
    /// walking animation reports Clamping, and the Standing sub-state clears it.
    /// </summary>
    public bool taptap;
    /// <summary>
    /// Read only in the idle Standing sub-state: while it is set and fauchCooldown has cooled, the
    /// cat switches to the Fauch sub-state and plays the fauch clip.
    /// </summary>
    public bool danger;
    public bool logLength = false;
    /// <summary>
    /// Top horizontal speed of running and of long jumps; it also divides longJumpMax in Start's
    /// longJumpVY formula.
    /// </summary>
    public float speed = 4;
    public float taptapSpeed = 6;
    public float sneakSpeed = 0.9F;
    public float walkSpeed = 2;
    public float jumpSlowDown = 0.1F;

    private float normalJumpVY;
    /// <summary>
    /// Vertical take-off speed for a jump lowered by a ceiling found in StartJump; it replaces
    /// normalJumpVY for that jump only.
    /// </summary>
    private float normalJumpVYCapped;
    private bool normalJumping;

    private float longJumpLength;
    public float normalJumpHorizontalSpeed = 1.5F;
    public float normalJumpHeight = 0.5F;
    public float highJumpHeight = 1;
    public float highJumpHorizontalSpeed = 1;
    public float longJumpMax = 2;
    private float longJumpVY;
    private bool longJumping;

    private float highJumpVY;
    public float jumpThreshold = 0.15F;
    public float highJumpStep = 1.2f;
    public GameObject highJumpLoadBar;
    private bool highJump;
    /// <summary>
    /// Set as a jump starts; while it is true, Jumping ignores ground contact so the take-off step
    /// is not read as a landing. Jumping clears it once jumpWait runs down.
    /// </summary>
    private bool jumpedOff;
    /// <summary>
    /// Counts down from jumpCD on each Jumping step while jumpedOff is set. Jumping runs in
    /// FixedUpdate, where Time.deltaTime is the fixed step, so at a step of 0.02 s the 0.3 s wait
    /// lasts 15 steps.
    /// </summary>
    private float jumpWait;
    private float jumpCD = 0.3f;
    /// <summary>
    /// True when a jump began with a wall ahead; it stops Jumping from reversing the x speed on
    /// wall contact.
    /// </summary>
    private bool jumpingStraightUp;

    /// <summary>
    /// Started at 0.2 after a hard landing into Ducking; until it cools, the cat keeps the ducking
    /// animation, slides in its facing direction, and can neither stand up nor jump.
    /// </summary>
    private Cooldown landingCooldown;
    private bool climbUpInstantly;

    /// <summary>
    /// Highest y reached since leaving the ground; Jumping compares it to the landing height to
    /// pick a hard landing.
    /// </summary>
    private float lastYPosition;
    public float dieHeight = 2.5f;
    /// <summary>
    /// Respawn point for Die and PlaceAtCheckpoint. It starts as the start position and is then
    /// moved by SetNewCheckpoint or, in debug builds, by the SetCheckpoint button.
    /// </summary>
    private Vector3 checkpointPosition;
    /// <summary>
    /// Renewed with catJustDiedCooldown (0.5) on every respawn; it is public so other scripts can
    /// read it.
    /// </summary>
    public Cooldown CatJustDiedCooldown;
    private float catJustDiedCooldown = 0.5f;

    /// <summary>
    /// The value -1 selects every layer. The edge mask filters the fan of edge rays in
    /// JumpRaycasts; the height mask filters the ceiling, climb-up and mouse rays.
    /// </summary>
    public LayerMask hitMaskEdge = -1;
    public LayerMask hitMaskHeight = -1;
    /// <summary>
    /// The ledge the cat grabs, climbs or walks up. Its name, leftEdge or rightEdge, picks the snap
    /// offsets and the push direction. Cling, ClimbUp, WalkUp and Transition dereference it, so it
    /// must be set before entering those states.
    /// </summary>
    private GameObject lastEdge;

    private float clingWait;
    /// <summary>
    /// One-shot flag: the next FixedUpdate clears it and adds a downward force of 10. It is set
    /// after letting go of a ledge and after a walk-up.
    /// </summary>
    private bool unsleep;

    /// <summary>
    /// Renewed at 0.1 when a climb-up ends; while it runs, Running neither starts a fall nor grabs
    /// a ledge below.
    /// </summary>
    public Cooldown climbUpCooldown;
    /// <summary>
    /// Gates ledge handling: a fresh cling must last minClingTime before climbing up or letting go,
    /// and after letting go the 0.3 renewal keeps Jumping from grabbing again at once.
    /// </summary>
    private Cooldown fallOffCooldown;

    private bool climbUp;
    /// <summary>
    /// The climb zone the cat is on; its x becomes the cat's x, which ConstrainX then freezes.
    /// </summary>
    private GameObject climbZone;
    public float climbSpeed;
    /// <summary>
    /// Renewed at 0.1 whenever the cat leaves a climb zone, so Jumping does not snap straight back
    /// onto it.
    /// </summary>
    private Cooldown climbZoneCooldown;
    /// <summary>
    /// Cleared on entering Climb and set once horizontal input drops to zero, so a direction still
    /// held from the jump in does not leave the zone at once.
    /// </summary>
    private bool jumpOff;
    /// <summary>
    /// World offsets added when a climb-up animation ends: from a leftEdge the cat moves 0.4 right
    /// and 0.23 up, and from a rightEdge 0.4 left and 0.23 up.
    /// </summary>
    private Vector3 leftEdgeOffset = new Vector3(0.4F, 0.23F, 0);
    private Vector3 rightEdgeOffset = new Vector3(-0.4F, 0.23F, 0);
    /// <summary>
    /// Offsets from the edge object's position where Transition places a clinging cat: 0.16 to the
    /// side and 0.26 below it.
    /// </summary>
    private Vector3 leftClingeOffset = new Vector3(-0.16F, -0.26F, 0);
    private Vector3 rightClingeOffset = new Vector3(0.16F, -0.26F, 0);
    private float minClingTime = 0.1f;

    /// <summary>
    /// Seconds without input before the Running state drops into the Idle sub-state.
    /// </summary>
    private float timeTillIdle = 5;

    /// <summary>
    /// Child probes read for ground (down), ceiling (up), walls ahead (left, right) and ledges
    /// ahead and below (leftDown, rightDown and their small versions).
    /// </summary>
    public Contact down;
    public Contact farDown;
    public Contact up;
    public Contact left;
    public Contact right;
    public Contact rightDown;
    public Contact rightDownSmall;
    public Contact leftDown;
    public Contact leftDownSmall;

    /// <summary>
    /// When true, the raycast helpers draw their rays with Debug.DrawRay: yellow for hits, white
    /// for misses, blue for ceiling normals and black for wall normals.
    /// </summary>
    private bool debugRaysOn = true;

    public SpriteAnimator anim;

    public static Score score;

    /// <summary>
    /// Recreated with timeTillIdle on any input; once it cools, Running switches to the Idle
    /// sub-state.
    /// </summary>
    private Cooldown idleCooldown;
    /// <summary>
    /// Started at 1 when a walk stops; while it runs, the Standing sub-state pauses the walking
    /// animation on its frame instead of playing standing.
    /// </summary>
    private Cooldown standingCooldown;

    /// <summary>
    /// Height given to the trigger's y scale and to the box collider while ducking; ScaleCatUp
    /// restores 0.9.
    /// </summary>
    private float scaleTriggerDown = 0.5f;

    private bool standing;

    private RunningState currentRunningState = RunningState.Standing;

    private Cooldown sitDownCooldown;

    /// <summary>
    /// True once the cat has moved while ducking; releasing the direction then pauses the sneaking
    /// animation instead of going back to ducking.
    /// </summary>
    private bool sneaking;
    
    /// <summary>
    /// Set when a ducking cat reaches a ledge ahead; it stops further sneak velocity until the
    /// ledge probe loses contact.
    /// </summary>
    private bool atEdge;

    public GameObject trigger;
    /// <summary>
    /// Collider centre y while ducking, lowered by half the lost height: a centre of 0.43 at Start
    /// gives 0.43 - (0.9 - 0.5) / 2 = 0.23.
    /// </summary>
    private float putColliderDown;

    /// <summary>
    /// Public, but Start overwrites it with the BoxCollider on this object.
    /// </summary>
    public BoxCollider collider;

    /// <summary>
    /// Renewed at 0.2 after a walk-up and at 0.1 after a respawn; while it runs, Running neither
    /// starts a fall nor another walk-up.
    /// </summary>
    private Cooldown walkUpCooldown;

    /// <summary>
    /// Arguments saved by Transit and read by Transition: the animation to play, the animation and
    /// state to switch to once it ends, and whether to play it reversed.
    /// </summary>
    private string animToPlay;
    private string followUpAnim;
    private State followUpState;
    private bool playReverse;
    private Cooldown parentCooldown;
    /// <summary>
    /// Set by StartWalkingIntoLevel; its position and walkingInFrom steer WalkingIntoLevel.
    /// </summary>
    private Checkpoint startCheckpoint;
    /// <summary>
    /// Renewed with a random value from 1 to 2 after each fauch, spacing out repeats while danger
    /// stays set.
    /// </summary>
    private Cooldown fauchCooldown;
    /// <summary>
    /// World offsets added when a walk-up animation ends: 0.31 sideways onto the step and 0.23 up.
    /// </summary>
    private Vector3 leftWalkUpOffset = new Vector3(0.31F, 0.23F, 0);
    private Vector3 rightWalkUpOffset = new Vector3(-0.31F, 0.23F, 0);

    public State CurrentState {
        get {
            return currentState;
        }
    }
    public RunningState CurrentRunningState {
        get {
            return currentRunningState;
        }
    }

    public State currentState;
    private JumpingState currentJumpingState;
    private IdleState currentIdleState;

    /// <summary>
    /// Sub-state of State.Running, recomputed on each Running step by SetRunningState.
    /// </summary>
    public enum RunningState {
        Running,
        Walking,
        Standing,
        Idle
    }
    /// <summary>
    /// Top-level state that FixedUpdate dispatches on. StartingJump lasts one step before Jumping,
    /// Transition waits on an animation, and WalkingIntoLevel ignores player input.
    /// </summary>
    public enum State {
        Running,
        StartingJump,
        Jumping,
        Cling,
        ClimbUp,
        Climb,
        WalkUp,
        Ducking,
        Transition,
        WalkingIntoLevel
    }
    /// <summary>
    /// Idle sequence: Standing may move to Stretching, Stretching leads to SittingDown and then
    /// Sitting, and Fauch returns to Standing.
    /// </summary>
    private enum IdleState {
        Standing,
        Stretching,
        SittingDown,
        Sitting,
        Fauch
    }
    private enum JumpingState {
        NormalJump,
        LongJump,
        HighJump
    }
    private AudioSource source;
    public AudioClip meow;
    public AudioClip fauch;
    /// <summary>
    /// StartJump refuses a jump that a ceiling would lower to less than this height.
    /// </summary>
    public float minJumpHeight;
    public GameObject dustLeft;
    public GameObject dustRight;
    /// <summary>
    /// Set in the Inspector; Start mirrors them in x to get the facing-left offsets.
    /// </summary>
    public Vector3 dustOffsetRightFacingRight;
    public Vector3 dustOffsetLeftFacingRight;
    private Vector3 dustOffsetRightFacingLeft;
    private Vector3 dustOffsetLeftFacingLeft;
    /// <summary>
    /// Renewed at 0.3 when the cat stands up from ducking; while it runs, Transition spawns no
    /// dust.
    /// </summary>
    private Cooldown dustCooldown;
    /// <summary>
    /// Jump press latched by Update, which runs every frame, so a press is kept on frames where no
    /// FixedUpdate reads Input.GetButtonDown. It is cleared when a jump uses or refuses it.
    /// </summary>
    private bool jump = false;
    public GameObject invisibleObject;
    private float lastHorizontal;
    private bool climbingHUp;
    private bool climbingHDown;
    /// <summary>
    /// Unity calls Awake before any Start, so other scripts can already read CAT in their Start.
    /// </summary>
    void Awake () {
        CAT = this;
    }

    /// <summary>
    /// Unity calls Start before the first Update or FixedUpdate. Every cooldown, the jump speeds
    /// and the mirrored dust offsets that the handlers read are built here.
    /// </summary>
    void Start () {
        source = GetComponent<AudioSource>();
        walkUpCooldown = new Cooldown(0);
        idleCooldown = new Cooldown(timeTillIdle);
        climbUpCooldown = new Cooldown(0);
        fallOffCooldown = new Cooldown(0);
        landingCooldown = new Cooldown(0);
        parentCooldown = new Cooldown(0);
        standingCooldown = new Cooldown(0);
        dustCooldown = new Cooldown(0);
        sitDownCooldown = new Cooldown(0);
        climbZoneCooldown = new Cooldown(0);
        CatJustDiedCooldown = new Cooldown(0);
        fauchCooldown = new Cooldown(0);
        // Take-off speed for a long jump. With gravity -9.81, longJumpMax 2 and speed 4, it is
        // 9.81 / 2 * 2 / 4 = 2.45.
        longJumpVY = -Physics.gravity.y / 2 * longJumpMax / speed;
        // With gravity -9.81 and a y scale of 1, a height of 1 gives sqrt(2 * 1.5 * 9.81) = 5.42,
        // and a height of 0.5 gives 4.43.
        highJumpVY = CalculateJumpForce(highJumpHeight);
        normalJumpVY = CalculateJumpForce(normalJumpHeight);
        // Mirror in x: adding Vector3.left * x * 2 turns (x, y, z) into (-x, y, z), so (0.2, -0.1,
        // 0) becomes (-0.2, -0.1, 0). The sides swap too: when facing left, the right dust uses
        // the mirrored left offset.
        dustOffsetRightFacingLeft = dustOffsetLeftFacingRight + Vector3.left * dustOffsetLeftFacingRight.x * 2;
        dustOffsetLeftFacingLeft = dustOffsetRightFacingRight + Vector3.left * dustOffsetRightFacingRight.x * 2;

        jumpWait = jumpCD;
        checkpointPosition = transform.position;

        collider = GetComponent<BoxCollider>();
        putColliderDown = collider.center.y - (0.9f - scaleTriggerDown) / 2;

        // Turn on the detection each probe needs: edges on all eight probes, climb zones on the
        // four main ones, and moving platforms on left, right and down.
        left.detectEdges = true;
        right.detectEdges = true;
        leftDown.detectEdges = true;
        rightDown.detectEdges = true;
        leftDownSmall.detectEdges = true;
        rightDownSmall.detectEdges = true;
        up.detectEdges = true;
        down.detectEdges = true;

        left.detectClimbZones = true;
        right.detectClimbZones = true;
        up.detectClimbZones = true;
        down.detectClimbZones = true;

        left.detectMovingPlattforms = true;
        right.detectMovingPlattforms = true;
        down.detectMovingPlattforms = true;

        // Every child Contact is marked as belonging to the cat, then down is unmarked again.
        foreach (Contact con in GetComponentsInChildren<Contact>()) {
            con.thisIsACatContact = true;
        }
        down.thisIsACatContact = false;


    }

    /// <summary>
    /// Per-frame input: resets idling, latches jumps and handles the checkpoint and kill buttons;
    /// movement itself runs in FixedUpdate.
    /// </summary>
    void Update () {
        if (currentState == State.WalkingIntoLevel) {
            return;
        }
        // Any key, or a stick past 0.2 either way, restarts the idle timer and returns the idle
        // animation chain to Standing.
        if (Input.anyKey || Input.anyKeyDown || (Input.GetAxis("Horizontal") > 0.2F || Input.GetAxis("Horizontal") < -0.2F || Input.GetAxis("Vertical") > 0.2F || Input.GetAxis("Vertical") < -0.2F)) {
            idleCooldown = new Cooldown(timeTillIdle);
            currentIdleState = IdleState.Standing;
        }
        // A press is latched only where a jump can start, in Running, Ducking or Climb; in any
        // other state it is dropped.
        if (Input.GetButtonDown("Jump")) {
            if (currentState == State.Running || currentState == State.Ducking || currentState == State.Climb) {
                idleCooldown = new Cooldown(timeTillIdle);
                jump = true;
            }
        }
        if (Input.GetButtonDown("SetCheckpoint")) {
            // The button moves the respawn point only in debug builds, or when
            // GameManager.overrideDebugBuild is set.
            if (Debug.isDebugBuild || GameManager.overrideDebugBuild) {
                checkpointPosition = transform.position;
            }
        }
        if (Input.GetButtonDown("KillCat")) {
            // Ignored while GameManager.GM.menuOn is set; otherwise the cat respawns at once.
            if (!GameManager.GM.menuOn)
                Die();
        }
    }

    /// <summary>
    /// Physics step: hands off to WalkingIntoLevel during the walk-in, otherwise handles
    /// moving-platform parenting and the unsleep push, then runs the handler for currentState.
    /// </summary>
    void FixedUpdate () {

        // While walking in, everything else is skipped, platform parenting included.
        if (currentState == State.WalkingIntoLevel) {
            WalkingIntoLevel();
            return;
        }

        if (Input.GetButtonDown("SetCheckpoint")) {
            if (Debug.isDebugBuild || GameManager.overrideDebugBuild) {
                checkpointPosition = transform.position;
            }
        }
        climbUp = !(down.MakingContact);
        // The cat follows a moving platform only while standing on one or during a climb-up, and
        // Parent still refuses while Jumping.
        if (!down.OnMovingPlatform && currentState != State.ClimbUp) {
            Unparent();
        } else {
            Parent();
        }
        if (unsleep) {
            unsleep = false;
            rigidbody.AddForce(0, -10, 0);
        }
        if (Input.anyKey || Input.anyKeyDown) {
            idleCooldown = new Cooldown(timeTillIdle);
        }

        switch (currentState) {
            case State.Running:
                // With a ceiling touching the head no jump is started, only ordinary movement, and
                // the press is dropped.
                if (up.MakingContact) {
                    jump = false;
                    Running();
                } else if (Input.GetButtonDown("Jump") || jump) {

                    if (ForwardMakingContact()) {
                        jumpingStraightUp = true;
                    } else {
                        jumpingStraightUp = false;
                    }

                    StartJump(false);

                    jump = false;
                    Unparent();
                } else {
                    Running();
                }
                break;
            case State.StartingJump:
                currentState = State.Jumping;
                break;
            case State.Jumping:
                Jumping();
                break;
            case State.Cling:
                Cling();
                break;
            case State.Ducking:
                Ducking();
                break;

            case State.ClimbUp:
                ClimbUp();
                break;
            case State.Climb:
                Climb();
                break;
            case State.WalkUp:
                WalkUp();
                break;
            case State.Transition:
                Transition();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns true only while the cat is jumping, after reporting a catch to
    /// GameManager.GM.BirdCaught at a point half the particle's size back along its velocity. A
    /// particle at (2, 1) moving (3, 0) with size 0.4 gives (1.8, 1).
    /// </summary>
    public bool ProximityBasedParticleCollision(Particle pat) {
        if (currentState == State.Jumping) {
            GameManager.GM.BirdCaught(pat.position - (pat.velocity.normalized * (pat.size / 2)));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ground movement: picks the sub-state, moves or animates for it, then checks for a fall or a
    /// step to walk up.
    /// </summary>
    private void Running() {
        currentRunningState = SetRunningState();
        // Holding down on the ground plays duckingDown through Transition and then enters Ducking.
        if (down.MakingContact && Input.GetAxis("Vertical") < 0) {
            Transit("duckingDown", false, "ducking", State.Ducking);
        } else {

            switch (currentRunningState) {
                case RunningState.Running:
                    if (Input.GetAxis("Horizontal") > 0) {
                        // Speeds up by speed / 10 per step, capped at speed; with speed 4 the cat
                        // reaches 4 from rest in ten steps.
                        SetVelocity(speed / 10, 0, speed);
                        anim.Play("running", 1);
                    } else if (Input.GetAxis("Horizontal") < 0) {
                        SetVelocity(-speed / 10, 0, -speed);
                        anim.Play("running", -1);
                    }
                    break;
                case RunningState.Walking:

                    if (Input.GetAxis("Horizontal") > 0) {
                        if (taptap) {
                            SetVelocity(taptapSpeed / 2, 0, taptapSpeed);
                            anim.Play("taptap", 1);
                        } else {
                            SetVelocity(walkSpeed / 2, 0, walkSpeed);
                            anim.Play("walking", 1);
                            // Once the walking animation reports Clamping, the walk switches to
                            // taptap pace on the following steps.
                            if (anim.CurrentAnim.Clamping) {
                                taptap = true;
                            }
                        }

                    } else if (Input.GetAxis("Horizontal") < 0) {
                        if (taptap) {
                            SetVelocity(-taptapSpeed / 2, 0, -taptapSpeed);
                            anim.Play("taptap", -1);
                        } else {
                            SetVelocity(-walkSpeed / 2, 0, -walkSpeed);
                            anim.Play("walking", -1);
                            if (anim.CurrentAnim.Clamping) {
                                taptap = true;
                            }
                        }

                    } else if (anim.CurrentAnim.Playing) {
                        SetVelocity(0, 0);
                        currentRunningState = RunningState.Standing;
                        standingCooldown = new Cooldown(1);
                    }
                    if (idleCooldown.Cooled) {
                        currentRunningState = RunningState.Idle;
                    }
                    break;
                case RunningState.Standing:
                    if (taptap) {
                        taptap = false;
                    }
                    if (anim.current.Equals("walking") && !standingCooldown.Cooled) {
                        anim.Pause();
                    } else {
                        anim.Play("standing");
                    }
                    if (idleCooldown.Cooled) {
                        currentRunningState = RunningState.Idle;
                    }


                    // Step down onto a ledge. The probe below-left must touch an Edge named
                    // rightEdge while the small probe on the far side touches nothing. The cat is
                    // then snapped below the edge, and because Transition's Cling case plays
                    // climbUp reversed, it climbs down onto the edge. The mirrored branch handles
                    // a leftEdge below-right.
                    if (leftDown.EdgeContact && leftDown.Edge.CompareTag("Edge") && leftDown.Edge.name == "rightEdge" && !rightDownSmall.MakingContact && climbUpCooldown.Cooled) {
                        lastEdge = leftDown.Edge;
                        Transit("climbUp", false, "cling", State.Cling);
                        fallOffCooldown = new Cooldown(minClingTime);
                        return;
                    } else if (rightDown.EdgeContact && rightDown.Edge.CompareTag("Edge") && rightDown.Edge.name == "leftEdge" && !leftDownSmall.MakingContact && climbUpCooldown.Cooled) {
                        lastEdge = rightDown.Edge;
                        Transit("climbUp", false, "cling", State.Cling);
                        fallOffCooldown = new Cooldown(minClingTime);
                        return;
                    } else {
                        SetVelocity(0, 0);
                    }
                    break;
                case RunningState.Idle:
                    switch (currentIdleState) {
                        case IdleState.Standing:
                            if (danger && fauchCooldown.Cooled) {
                                currentIdleState = IdleState.Fauch;
                                source.PlayOneShot(fauch);
                            }
                            if (!danger && anim.CurrentAnim.Clamping) {
                                // Integer Random.Range excludes the upper bound, so this draws 1
                                // to 9. Stretching and sitting down each come one time in nine;
                                // otherwise standing restarts.
                                int random = Random.Range(1, 10);
                                if (random == 1) {
                                    currentIdleState = IdleState.Stretching;
                                } else if (random == 2) {
                                    currentIdleState = IdleState.SittingDown;
                                } else {
                                    anim.Play("standing");
                                }
                            }
                            break;
                        case IdleState.Fauch:
                            anim.Play("fauch");
                            if (anim.current.Equals("fauch") && anim.CurrentAnim.Clamping) {
                                // Float Random.Range includes both ends, so the next hiss waits
                                // between 1 and 2.
                                fauchCooldown = new Cooldown(Random.Range(1f, 2f));
                                anim.Play("standing");
                                currentIdleState = IdleState.Standing;
                            }
                            break;
                        case IdleState.Stretching:
                            if (anim.current.Equals("stretching") && anim.CurrentAnim.Clamping) {
                                currentIdleState = IdleState.SittingDown;
                            } else {
                                anim.Play("stretching");
                            }
                            break;
                        case IdleState.SittingDown:
                            if (anim.current.Equals("sitDown") && anim.CurrentAnim.Clamping) {
                                currentIdleState = IdleState.Sitting;
                            } else {
                                anim.Play("sitDown");
                            }
                            break;
                        case IdleState.Sitting:
                            if (!anim.current.Equals("sitting") && !anim.current.Equals("licking")) {
                                anim.Play("sitting");
                            }
                            if (anim.CurrentAnim.Clamping) {
                                // Each time the sitting or licking animation clamps, licking
                                // follows one time in nine.
                                int random = Random.Range(1, 10);
                                if (random == 1) {
                                    anim.Play("licking");
                                } else {
                                    anim.Play("sitting");
                                }
                            }
                            break;
                    }
                    SetVelocity(0, 0);
                    break;
                default:
                    break;
            }

            // Runs after every sub-state branch that did not return. Without ground contact, and
            // outside the walk-up and climb-up windows, the cat starts falling, with lastYPosition
            // reset for the landing check.
            if (!down.MakingContact && walkUpCooldown.Cooled && climbUpCooldown.Cooled) {
                anim.Play("falling");
                rigidbody.AddForce(0, -0.01f, 0);
                currentState = State.Jumping;
                lastYPosition = transform.position.y;
                Unparent();
            } else if (anim.FacingRight && right.EdgeContact && !rightDown.EdgeContact && right.Edge.CompareTag("walkUp") && walkUpCooldown.Cooled) {
                lastEdge = right.Edge;
                currentState = State.WalkUp;
            } else if (!anim.FacingRight && left.EdgeContact && !leftDown.EdgeContact && left.Edge.CompareTag("walkUp") && walkUpCooldown.Cooled) {
                lastEdge = left.Edge;
                currentState = State.WalkUp;
            }
        }
    }

    /// <summary>
    /// Walks the cat from walkingInFrom toward the start checkpoint in x and hands over to Running
    /// once it reaches or passes it. Coming in from x = -5 toward a checkpoint at 0, it walks right
    /// each step until x &gt;= 0.
    /// </summary>
    private void WalkingIntoLevel() {
        if (startCheckpoint.walkingInFrom.position.x < startCheckpoint.transform.position.x) {
            if (transform.position.x < startCheckpoint.transform.position.x) {
                if (taptap) {
                    SetVelocity(taptapSpeed / 2, 0, taptapSpeed);
                    anim.Play("taptap", 1);
                } else {
                    SetVelocity(walkSpeed / 2, 0, walkSpeed);
                    anim.Play("walking", 1);
                }
            } else {
                currentState = State.Running;
                return;
            }
        } else if (transform.position.x > startCheckpoint.transform.position.x) {
            if (taptap) {
                SetVelocity(-taptapSpeed / 2, 0, -taptapSpeed);
                anim.Play("taptap", -1);
            } else {
                SetVelocity(-walkSpeed / 2, 0, -walkSpeed);
                anim.Play("walking", -1);
            }

        } else {
            currentState = State.Running;
            return;
        }
    }

    /// <summary>
    /// Sets up a jump from Running or Ducking. It picks the kind of jump and casts rays for a
    /// ceiling and a ledge ahead. It may then refuse the jump or turn it into a step toward a
    /// walkUp ledge; otherwise it tunes the speeds, sets the take-off velocity and enters Jumping.
    /// </summary>
    private void StartJump(bool startHighJumping) {
        lastYPosition = transform.position.y;
        Unparent();
        
        bool newJump = true;
        RaycastHit hitInfoHeight;

        // A long jump needs horizontal input while the Running sub-state is Running; everything
        // else is a normal jump.
        if (currentState != State.StartingJump) {
            if (Input.GetAxis("Horizontal") != 0 && currentRunningState == RunningState.Running) {
                currentJumpingState = JumpingState.LongJump;
            } else {
                currentJumpingState = JumpingState.NormalJump;
            }
        } else {
            newJump = false;
        }

        bool jumpHeightCapped;
        RaycastHit hitInfoEdge;
        float heightRayLength = 1;
        bool edgeFound;
        GameObject edge;

        bool detectedEdge = JumpRaycasts(out jumpHeightCapped, out hitInfoHeight, heightRayLength, out hitInfoEdge, out edgeFound, out edge);

        if (newJump) {
            if (jumpHeightCapped) {
                // Room left under the ceiling. A ceiling hit at y 2.0 above a cat at y 1.0 leaves
                // 1.0 - 0.285 - 0.192 = 0.523. With a y scale of 1 and gravity -9.81, that gives a
                // take-off speed of sqrt(2 * 1.023 * 9.81) = 4.48.
                float capped = hitInfoHeight.point.y - transform.position.y - 0.285f - 0.192f;
                // Too little room refuses the jump: a ducking cat stays ducking, and otherwise the
                // state becomes Running. The caller still clears the latched press.
                if (capped < minJumpHeight) {
                    if (currentState == State.Ducking) {
                        return;
                    } else {
                        currentState = State.Running;
                        return;
                    }
                } else {
                    normalJumpVYCapped = CalculateJumpForce(capped);
                }
            }
        }
        // A walkUp ledge within 0.3 in x is not jumped at: the cat stands up if it was ducking and
        // goes back to Running, moving at 4 in its facing direction.
        if (edgeFound && edge.CompareTag("walkUp")) {
            if (Mathf.Abs(hitInfoEdge.point.x - transform.position.x) < 0.3f) {
                if (currentState == State.Ducking) {

                    ScaleCatUp();
                }
                currentState = State.Running;
                if (anim.FacingRight) {
                    SetVelocity(4, 0);
                } else {
                    SetVelocity(-4, 0);
                }
                return;
            }
        }
        float useAbleSpeed = normalJumpHorizontalSpeed;
        bool alterSpeed = false; 
        // Horizontal speed is tuned only when a ledge was found and the ray before it hit a wall
        // face, or when ducking, where a mouse ahead is the target.
        if ((edgeFound && detectedEdge) || currentState == State.Ducking) {
            if (currentState == State.Ducking) {
                RaycastHit targetInfo;
                // While ducking, a ray of length 1 ahead looks for a visible object tagged Mouse.
                if (Physics.Raycast(transform.position, anim.FacingRight ? Vector3.right : Vector3.left, out targetInfo, 1f , hitMaskHeight)) {
                    if (targetInfo.collider.CompareTag("Mouse") && targetInfo.collider.renderer.enabled) {
                        // The pounce's vertical speed is capped at the value for this fixed
                        // height, or set to it when no ceiling capped the jump.
                        float maxJumpHeight = CalculateJumpForce(0.123000026f);
                        if (jumpHeightCapped && normalJumpVYCapped > maxJumpHeight) {
                            normalJumpVYCapped = maxJumpHeight;
                        } else if (!jumpHeightCapped) {
                            normalJumpVYCapped = maxJumpHeight;
                        }
                        jumpHeightCapped = true;

                        // Horizontal speed grows with distance and shrinks as the vertical speed
                        // rises. At 0.8 away it is 1.5 * 0.72 = 1.08, and a factor of 0.75 turns
                        // that into 1.44. The capped speed is the one used here, since the flag
                        // was just set.
                        float jumpHeightFactor = (jumpHeightCapped ? normalJumpVYCapped : normalJumpVY) / CalculateJumpForce(normalJumpHeight);
                        float dist = Mathf.Abs(targetInfo.point.x - transform.position.x);
                        useAbleSpeed *= (dist * 0.9f);
                        useAbleSpeed /= jumpHeightFactor;
                        // On a moving platform the platform's x velocity is added in the jump's
                        // direction so the cat lands on the edge while it moves.
                        if (hitInfoEdge.collider && hitInfoEdge.collider.transform.parent && hitInfoEdge.collider.transform.parent.CompareTag("moving") && !ForwardMakingContact()) {
                            useAbleSpeed += (anim.FacingRight ? 1 : -1) * hitInfoEdge.collider.transform.parent.gameObject.GetComponent<FollowWaypoints2>().GetVelocity().x;
                        }
                        alterSpeed = true;
                        Debug.Log("Found a mouse!!");
                        // The mouse is told the cat is on its way.
                        targetInfo.collider.GetComponent<Mouse>().CatIsOnItsWay();
                    }
                }
            } else {
                // Close ledges shorten the jump: at 0.5 away the speed is 1.5 * (0.5 - 0.18) * 1.3
                // = 0.62. When the ledge is also within 0.7 in height and more than 0.2 away, half
                // the gap to the normal speed is added back, giving 0.62 + (1.5 - 0.62) / 2 =
                // 1.06. Below 0.18 away the factor turns negative and the x speed points opposite
                // the facing.
                float dist = Mathf.Abs(hitInfoEdge.point.x - transform.position.x); 

                if (dist < 0.6 && !ForwardMakingContact()) {
                    useAbleSpeed *= (dist - 0.18f) * 1.3f;
                    if (Mathf.Abs(hitInfoEdge.point.y - transform.position.y) < 0.7 && dist > 0.2) {
                        useAbleSpeed += (normalJumpHorizontalSpeed - useAbleSpeed) / 2;
                    }
                    
                    if (hitInfoEdge.collider && hitInfoEdge.collider.transform.parent.CompareTag("moving") && !ForwardMakingContact()) {
                        useAbleSpeed += (anim.FacingRight ? 1 : -1) * hitInfoEdge.collider.transform.parent.gameObject.GetComponent<FollowWaypoints2>().GetVelocity().x;
                    }
                    alterSpeed = true;
                }
            }
        }

        // Apply the take-off. A wall ahead zeroes a normal jump's x speed and uses the uncapped
        // normalJumpVY.
        switch (currentJumpingState) {
            case JumpingState.HighJump:
                if (anim.FacingRight) {
                    if (ForwardMakingContact()) {
                        SetVelocity(-rigidbody.velocity.x, highJumpVY);
                    }
                    if (!ForwardMakingContact()) {
                        SetVelocity(highJumpHorizontalSpeed, highJumpVY);
                    }
                    anim.Play("highJumpUp");
                } else if (!anim.FacingRight) {
                    if (ForwardMakingContact()) {
                        SetVelocity(-rigidbody.velocity.x, highJumpVY, 0);
                    }
                    if (!ForwardMakingContact()) {
                        SetVelocity(-highJumpHorizontalSpeed, highJumpVY);
                    }
                    anim.Play("highJumpUp");

                }
                jumpedOff = true;
                break;
            case JumpingState.LongJump:
                if (anim.FacingRight) {
                    // Passing the current speed as x at most doubles it, up to speed: 2 becomes 4,
                    // 1 becomes 2, and 4 stays.
                    SetVelocity(rigidbody.velocity.x, longJumpVY, speed);
                    anim.Play("jumping", 1);
                } else {
                    SetVelocity(rigidbody.velocity.x, longJumpVY, -speed);
                    anim.Play("jumping", -1);
                }
                break;
            case JumpingState.NormalJump:
                if (anim.FacingRight) {
                    if (!ForwardMakingContact()) {
                        SetVelocity(alterSpeed ? useAbleSpeed : normalJumpHorizontalSpeed, jumpHeightCapped ? normalJumpVYCapped : normalJumpVY);
                    } else {
                        SetVelocity(0, normalJumpVY);
                    }
                    anim.Play("jumping", 1);
                } else if (!anim.FacingRight) {
                    if (!ForwardMakingContact()) {
                        SetVelocity(-(alterSpeed ? useAbleSpeed : normalJumpHorizontalSpeed), jumpHeightCapped ? normalJumpVYCapped : normalJumpVY);
                    } else {
                        SetVelocity(0, normalJumpVY);
                    }
                    anim.Play("jumping", -1);
                }
                break;
            default:
                break;
        }
        currentState = State.Jumping;
        jumpedOff = true;
    }

    /// <summary>
    /// Airborne step: tracks the peak, limits horizontal speed and picks the up, hover or down
    /// animation. It then looks, in order, for a ledge to grab, a climb zone to join and ground to
    /// land on.
    /// </summary>
    private void Jumping() {
        if (transform.position.y > lastYPosition) {
            lastYPosition = transform.position.y;
        }

        // Cancel out any push next to wall when jumping!
        if (rigidbody.velocity.x > walkSpeed + 0.01f) {
            // With x and maxX both walkSpeed, this adds min(walkSpeed, walkSpeed - vx), which is
            // negative above walkSpeed: at 4 it adds -2, leaving 2. A long jump launched at speed
            // 4 is therefore held to walkSpeed from its first airborne step.
            SetVelocity(walkSpeed, rigidbody.velocity.y, walkSpeed);
        } else if (rigidbody.velocity.x < -walkSpeed - 0.01f) {
            SetVelocity(-walkSpeed, rigidbody.velocity.y, -walkSpeed);
        }
        // The facing follows the horizontal speed, below 1 in size too.
        if ((int)(rigidbody.velocity.x * 10000000) != 0) {
            anim.CurrentAnim.FaceTo((int)(rigidbody.velocity.x * 10000000));
        }

        if (jumpedOff) {
            jumpWait -= Time.deltaTime;
            if (jumpWait <= 0) {
                jumpedOff = false;
                jumpWait = jumpCD;
            }
        }

        // A speed of exactly 0.5 or -0.5 matches no branch, so the current animation stays.
        if (rigidbody.velocity.y > 0.5f) {
            anim.Play("highJumpUp");
        } else if (rigidbody.velocity.y < 0.5f && rigidbody.velocity.y > -0.5f) {
            anim.Play("highJumpStay");
        } else if (rigidbody.velocity.y < -0.5f) {
            anim.Play("highJumpDown");
        }

        // Grab a ledge on the wall ahead. When facing right, the right probe must touch an Edge
        // named leftEdge, and fallOffCooldown must have cooled; the cling then starts through
        // Transition.
        if (anim.FacingRight && right.EdgeContact && right.Edge.CompareTag("Edge") && right.Edge.name == "leftEdge") {
            if (fallOffCooldown.Cooled) {
                lastEdge = right.Edge;
                Transit("cling", false, "cling", State.Cling);
                if (fallOffCooldown.Cooled) {
                    fallOffCooldown = new Cooldown(minClingTime);
                }
                return;
            }
        } else if (!anim.FacingRight && left.EdgeContact && left.Edge.CompareTag("Edge") && left.Edge.name == "rightEdge") {
            if (fallOffCooldown.Cooled) {
                lastEdge = left.Edge;
                Transit("cling", false, "cling", State.Cling);

                if (fallOffCooldown.Cooled) {
                    fallOffCooldown = new Cooldown(minClingTime);
                }
                return;
            }
        } else if (climbZoneCooldown.Cooled && anim.FacingRight && right.ClimbZoneContact) {
            currentState = State.Climb;

            climbZone = right.climbZone;
            rigidbody.position = new Vector3(climbZone.transform.position.x, rigidbody.transform.position.y, rigidbody.transform.position.z);
            ConstrainX();
            anim.Play("climb");

            jumpOff = false;
            return;
        } else if (climbZoneCooldown.Cooled && !anim.FacingRight && left.ClimbZoneContact) {
            currentState = State.Climb;

            climbZone = left.climbZone;
            rigidbody.position = new Vector3(climbZone.transform.position.x, rigidbody.transform.position.y, rigidbody.transform.position.z);
            ConstrainX();
            anim.Play("climb");

            jumpOff = false;
            return;
        }

        // Landing waits for jumpedOff to clear and ignores ground that is a climb zone. A fall of
        // more than 0.9 from the peak, say from 3.0 to 2.0, ends ducking with the 0.2 landing
        // cooldown, except on a moving platform. Otherwise the cat lands standing.
        if (!jumpedOff && down.MakingContact && !down.ClimbZoneContact) {
            if (lastYPosition > transform.position.y + 0.9f && !down.OnMovingPlatform) {
                Transit("ducking", false, "sneaking", State.Ducking);
                landingCooldown = new Cooldown(0.2f);
            } else {
                Transit("landing", false, "standing", State.Running);
            }
        } else if (!jumpingStraightUp && ForwardMakingContact() && fallOffCooldown.Cooled) {
            // Setting x to -vx turns the horizontal speed around, bouncing off the wall ahead.
            SetVelocity(-rigidbody.velocity.x, rigidbody.velocity.y);
        }
    }

    /// <summary>
    /// Crouched movement: the smaller collider is applied every step, and the state is left by
    /// falling, standing up or jumping.
    /// </summary>
    private void Ducking() {
        ScaleCatDown();
        // Losing the ground while crouched is a fall, with full size restored.
        if (!down.MakingContact) {
            currentState = State.Jumping;
            lastYPosition = transform.position.y;

            ScaleCatUp();
            return;
        }


        // While the landing cooldown runs, the cat keeps sliding at sneak pace in the way it
        // faces, showing ducking; the second branch catches the facing-left case.
        if (Input.GetAxis("Horizontal") > 0 || (!landingCooldown.Cooled && anim.FacingRight)) {
            if (!atEdge) {
                SetVelocity(sneakSpeed / 3, 0, sneakSpeed);
            }
            if (landingCooldown.Cooled) {
                anim.Play("sneaking", 1);
                sneaking = true;
            } else {
                anim.Play("ducking");
            }
        } else if (Input.GetAxis("Horizontal") < 0 || (!landingCooldown.Cooled)) {
            if (!atEdge) {
                SetVelocity(-sneakSpeed / 3, 0, -sneakSpeed);
            }
            if (landingCooldown.Cooled) {
                anim.Play("sneaking", -1);
                sneaking = true;
            } else {
                anim.Play("ducking");
            }
        } else if (sneaking) {
            anim.Pause();
        } else {
            anim.Play("ducking");
        }



        // A ledge ahead stops the sneak: x motion turns around, y is zeroed and the animation
        // pauses.
        if (anim.FacingRight && rightDown.EdgeContact) {
            atEdge = true;
            anim.Pause();
            SetVelocity(-rigidbody.velocity.x, 0);
        } else if (!anim.FacingRight && leftDown.EdgeContact) {
            atEdge = true;
            anim.Pause();
            SetVelocity(-rigidbody.velocity.x, 0);
        } else {
            if (!climbUpCooldown.Cooled && anim.FacingRight && rightDown.EdgeContact && rightDown.Edge.CompareTag("Edge")) {
                lastEdge = rightDown.Edge;
                currentState = State.Cling;
                fallOffCooldown = new Cooldown(minClingTime);
                ScaleCatUp();
                return;
            } else if (!climbUpCooldown.Cooled && !anim.FacingRight && leftDown.EdgeContact && leftDown.Edge.CompareTag("Edge")) {
                lastEdge = leftDown.Edge;
                currentState = State.Cling;
                fallOffCooldown = new Cooldown(minClingTime);
                ScaleCatUp();
                return;
            } else if (ForwardMakingContact() && anim.current.Equals("sneaking")) {
                anim.Pause();
                SetVelocity(-rigidbody.velocity.x, 0);
            } else {
                atEdge = false;
            }


        }


        // Releasing down stands the cat up once the landing cooldown has cooled and no ceiling is
        // touching: duckingDown plays reversed, then Running takes over.
        if (Input.GetAxis("Vertical") >= 0 && landingCooldown.Cooled && !up.MakingContact) {
            dustCooldown = new Cooldown(0.3f);
            Transit("duckingDown", true, "standing", State.Running);
            sneaking = false;
            ScaleCatUp();
        } else if (!up.MakingContact) {
            if (Input.GetButtonDown("Jump") || jump) {
                if(landingCooldown.Cooled) {
                    if (ForwardMakingContact()) {
                        jumpingStraightUp = true;
                    } else {
                        jumpingStraightUp = false;
                    }

                    jumpedOff = true;
                    // Full size is restored before StartJump; if the jump is refused, the next
                    // Ducking step shrinks the cat again.
                    ScaleCatUp();
                    StartJump(false);

                    jump = false;
                }
            }
        } else {
            // A press refused under a ceiling is dropped.
            jump = false;
        }
    }

    /// <summary>
    /// Hanging on a ledge. It keeps the cat on a moving platform, then checks in order for losing
    /// the edge, climbing up, letting go and moving onto a climb zone.
    /// </summary>
    private void Cling() {
        Parent();
        // When the right probe holds no edge object and the left probe has no edge contact, the
        // hold is lost and the cat falls with its constraints freed.
        if (!right.Edge && !left.EdgeContact) {
            currentState = State.Jumping;
            lastEdge = null;
            ConstrainStandard();
            return;
        } else if (Input.GetAxis("Horizontal") > 0 && anim.FacingRight || Input.GetAxis("Horizontal") < 0 && !anim.FacingRight || Input.GetAxis("Vertical") > 0 || Input.GetButton("Jump") || (down.MakingContact && !down.ClimbZoneContact) || climbUpInstantly) {
            if (fallOffCooldown.Cooled && ClimbUpRaycast()) {

                currentState = State.ClimbUp;
                climbUpInstantly = false;
                return;
            }
        }

        // Letting go happens on pressing away or down, or when a ceiling touches, after
        // fallOffCooldown. The cat is pushed 0.5 to the left for a leftEdge and to the right for a
        // rightEdge, and the 0.3 renewal stops Jumping from grabbing again at once.
        if (((Input.GetAxis("Horizontal") < 0 && anim.FacingRight || Input.GetAxis("Horizontal") > 0 && !anim.FacingRight || Input.GetAxis("Vertical") < 0) && fallOffCooldown.Cooled) || up.MakingContact && fallOffCooldown.Cooled) {
            if (lastEdge.name.Equals("leftEdge")) {
                SetVelocity(-0.5f, 0);
            } else if (lastEdge.name.Equals("rightEdge")) {
                SetVelocity(0.5f, 0);
            }
            Unparent();

            fallOffCooldown = new Cooldown(0.3f);
            lastEdge = null;
            climbUpInstantly = false;
            currentState = State.Jumping;
            unsleep = true;
            ConstrainStandard();
        } else if (anim.current.Equals("cling") || anim.CurrentAnim.Clamping) {
            if (left.ClimbZoneContact || right.ClimbZoneContact) {
                currentState = State.Climb;

                if (left.ClimbZoneContact) {
                    climbZone = left.climbZone;
                } else {
                    climbZone = right.climbZone;
                }
                rigidbody.position = new Vector3(climbZone.transform.position.x, rigidbody.transform.position.y - 0.1f, rigidbody.transform.position.z);
                ConstrainX();
                anim.Play("climb");

                jumpOff = false;
            }
        }
    }

    /// <summary>
    /// Pulls the cat up onto lastEdge. Positions stay frozen while climbUp plays; when it ends, the
    /// cat is moved by the edge offset and stands.
    /// </summary>
    private void ClimbUp() {
        // When blocked above and not on a climb zone, the cat goes back to the cling instead.
        if (!up.ClimbZoneContact && !down.ClimbZoneContact && !ClimbUpRaycast()) {
            Transit("climbUp", false, "cling", State.Cling);
            fallOffCooldown = new Cooldown(minClingTime);
            return;
        }
        ConstrainAll();
        // A climb-up from the side of a moving platform attaches the cat to lastEdge's parent.
        if(transform.parent == null) {
            if(right.OnMovingPlatform || left.OnMovingPlatform) {
                transform.parent = lastEdge.gameObject.transform.parent.transform;
            }
        }
        anim.Play("climbUp");

        // The cat is moved up only on the last frame; before that it only animates in place.
        if (anim.CurrentAnim.Clamping) {

            if (lastEdge.name.Equals("leftEdge")) {
                transform.Translate(leftEdgeOffset, Space.World);
                currentState = State.Running;
                currentRunningState = RunningState.Standing;
                lastEdge = null;
            } else if (lastEdge.name.Equals("rightEdge")) {
                transform.Translate(rightEdgeOffset, Space.World);
                currentState = State.Running;
                currentRunningState = RunningState.Standing;
                lastEdge = null;
            }
            lastEdge = null;
            anim.Play("standing");
            // Keeps Running from starting a fall or a new ledge grab for 0.1 right after the
            // climb.
            climbUpCooldown = new Cooldown(0.1f);
            rigidbody.AddForce(0, 0.5f, 0);
            climbUpInstantly = false;

            ConstrainStandard();
        }
    }

    /// <summary>
    /// Ladder-style movement on a climb zone, with gravity off and x frozen. The cat leaves to
    /// ClimbUp at a ledge above, or to Jumping by leaping off sideways.
    /// </summary>
    private void Climb() {
        // Each exit from this method below switches gravity back on.
        rigidbody.useGravity = false;

        if (Input.GetButtonDown("Jump")) {
            jump = true;
        }
        if (Input.GetAxis("Horizontal") == 0) {
            jumpOff = true;
        }
        // Moves up or down, stepping climbSpeed / 2 per step up to climbSpeed, only while the up
        // or down probe still touches the zone; at either end the cat stops and the animation
        // pauses.
        if (up.ClimbZoneContact && Input.GetAxis("Vertical") > 0) {            
            SetVelocity(0, climbSpeed / 2, climbSpeed);
            anim.Play("climb");
        } else if (down.ClimbZoneContact && Input.GetAxis("Vertical") < 0) {
            SetVelocity(0, -climbSpeed / 2, -climbSpeed);
            anim.PlayReversed("climb");
        } else {
            SetVelocity(0, 0);
            anim.Pause();
        }
        // Leaving to the right: right input after jumpOff, up input, or a jump press while facing
        // left. A leftEdge above starts the climb onto it; otherwise, with nothing on the right,
        // the cat leaps off at (1.5, 3).
        if ((jumpOff && Input.GetAxis("Horizontal") > 0) || Input.GetAxis("Vertical") > 0 || (jump && !anim.FacingRight)) {
            if (up.EdgeContact && up.Edge.name == "leftEdge") {
                ConstrainStandard();
                rigidbody.useGravity = true;
                climbZoneCooldown = new Cooldown(0.1f);
                lastEdge = up.Edge;
                Transit("climbUp", false, "climbUp", State.ClimbUp);
                anim.Play("cling");
            } else if (jumpOff && !right.MakingContact) {
                if (Input.GetAxis("Horizontal") > 0 || (jump && !anim.FacingRight)) {
                    ConstrainStandard();
                    SetVelocity(1.5f, 3);
                    currentState = State.Jumping;
                    rigidbody.useGravity = true;
                    climbZoneCooldown = new Cooldown(0.1f);

                    jump = false;
                    return;
                }
            }
        }
        // Mirror for the left side: a rightEdge above, or a leap at (-1.5, 3); a jump press while
        // facing right leaps left.
        if ((jumpOff && Input.GetAxis("Horizontal") < 0) || Input.GetAxis("Vertical") > 0 || (jump && anim.FacingRight)) {
            if (up.EdgeContact && up.Edge.name == "rightEdge") {
                ConstrainStandard();
                rigidbody.useGravity = true;
                climbZoneCooldown = new Cooldown(0.1f);
                lastEdge = up.Edge;
                Transit("climbUp", false, "climbUp", State.ClimbUp);
                anim.Play("cling");

            } else if (jumpOff && !left.MakingContact) {
                if (Input.GetAxis("Horizontal") < 0 || (jump && anim.FacingRight)) {
                    ConstrainStandard();
                    SetVelocity(-1.5f, 3);
                    currentState = State.Jumping;
                    rigidbody.useGravity = true;
                    climbZoneCooldown = new Cooldown(0.1f);
                    jump = false;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Steps up onto lastEdge. walkUp plays, and on its last frame the cat is moved by the walk-up
    /// offset, returned to Running and given a short walk-up cooldown.
    /// </summary>
    private void WalkUp() {
        anim.Play("walkUp");

        if (anim.CurrentAnim.Clamping) {
            if (lastEdge.name.Equals("leftEdge")) {
                transform.Translate(leftWalkUpOffset, Space.World);
                anim.Play("standing");
                currentState = State.Running;
            } else if (lastEdge.name.Equals("rightEdge")) {
                transform.Translate(rightWalkUpOffset, Space.World);
                anim.Play("standing");
                currentState = State.Running;
            }
            lastEdge = null;

            currentState = State.Running;
            currentRunningState = SetRunningState();
            walkUpCooldown = new Cooldown(0.2f);
            unsleep = true;
        }
    }

    /// <summary>
    /// The order of checks matters. Walking without Run comes first, pushing into a wall forces
    /// Standing, Run with input runs, Idle persists while the idle timer stays cooled, and anything
    /// else is Standing. A Walking cat with no input still gets Walking, so Running's Walking case
    /// can stop it itself.
    /// </summary>
    private RunningState SetRunningState() {
        if (currentRunningState != RunningState.Idle) {
            standing = true;
        }
        if (!Input.GetButton("Run") && !ForwardMakingContact() && (Input.GetAxis("Horizontal") != 0 || currentRunningState == RunningState.Walking)) {
            return RunningState.Walking;
        } else if (ForwardMakingContact() && ((anim.FacingRight && Input.GetAxis("Horizontal") > 0) || (!anim.FacingRight && Input.GetAxis("Horizontal") < 0))) {
            return RunningState.Standing;
        } else if (Input.GetAxis("Horizontal") != 0) {
            // While killRunningForLorvolia is set, a held Run gives walking.
            if(Input.GetButton("Run") && !killRunningForLorvolia) {
                return RunningState.Running;
            } else {
                return RunningState.Walking;
            }            
        } else if (currentRunningState == RunningState.Idle && idleCooldown.Cooled) {
            return RunningState.Idle;
        } else {
            return RunningState.Standing;
        }
    }
    public bool killRunningForLorvolia = false;

    private bool ForwardMakingContact() {
        if ((anim.FacingRight && right.MakingContact) || (!anim.FacingRight && left.MakingContact)) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Uses v = sqrt(2 g h) for a rise of jumpLoad plus half the y scale. With gravity -9.81, a
    /// scale of 1 and jumpLoad 0.5, this gives sqrt(2 * 1.0 * 9.81) = 4.43.
    /// </summary>
    private float CalculateJumpForce(float jumpLoad) {
        return Mathf.Sqrt(2 * (jumpLoad + transform.localScale.y / 2) * -Physics.gravity.y);
    }

    private void SetVelocity(Vector3 v) {
        SetVelocity(v.x, v.y, v.z);
    }

    /// <summary>
    /// ForceMode.VelocityChange adds the difference, so x and y end at the given values and z gets
    /// no change.
    /// </summary>
    private void SetVelocity(float x, float y) {
        rigidbody.AddForce(x - rigidbody.velocity.x, y - rigidbody.velocity.y, 0, ForceMode.VelocityChange);
    }
    /// <summary>
    /// Here x is a per-step increase, not a target, and maxX caps where the speed ends: speed 4 and
    /// velocity 3.8 add min(0.4, 0.2) = 0.2. The sign of maxX picks the direction, and 0 only logs
    /// an error and leaves the velocity alone. y is set outright.
    /// </summary>
    private void SetVelocity(float x, float y, float maxX) {
        if (maxX > 0) {
            rigidbody.AddForce(Mathf.Min(x, maxX - rigidbody.velocity.x), y - rigidbody.velocity.y, 0, ForceMode.VelocityChange);
        } else if (maxX < 0) {
            rigidbody.AddForce(Mathf.Max(x, maxX - rigidbody.velocity.x), y - rigidbody.velocity.y, 0, ForceMode.VelocityChange);
        } else {
            Debug.LogError("SetVelocity cant get a maxX value at 0 ... doesn't make sense anyways");
        }
    }

    /// <summary>
    /// True when nothing on hitMaskHeight lies within 0.46 along a ray from 0.29 above the cat,
    /// pointing forward and slightly up. The origin sits 0.09 ahead, or 0.09 behind on a climb
    /// zone.
    /// </summary>
    private bool ClimbUpRaycast() {
        RaycastHit hitInfoHeight = new RaycastHit();
        bool heightLess = true;
        float rayLength = 0.46F;
        Ray ray;

        if (down.ClimbZoneContact) {
            ray = new Ray(new Vector3(anim.FacingRight ? -0.09f : 0.09f, 0.29F, 0) + transform.position, new Vector3(anim.FacingRight ? 1F : -1F, 0.2f, 0));
        } else {
            ray = new Ray(new Vector3(anim.FacingRight ? 0.09f : -0.09f, 0.29F, 0) + transform.position, new Vector3(anim.FacingRight ? 1F : -1F, 0.2f, 0));
        }
        if (Physics.Raycast(ray, out hitInfoHeight, rayLength, hitMaskHeight)) {
            if (debugRaysOn) {
                Debug.DrawRay(ray.origin, ray.direction * hitInfoHeight.distance, Color.yellow);
            }

            if (debugRaysOn) {
                Debug.DrawRay(hitInfoHeight.point, hitInfoHeight.normal * (hitInfoHeight.point.y - transform.position.y - 0.285f - 0.192f), Color.blue);
            }
            heightLess = false;
        } else {
            if (debugRaysOn) {
               Debug.DrawRay(ray.origin, ray.direction * rayLength, Color.white);
            }
        }
        return heightLess;
    }

    /// <summary>
    /// Returns whether the last edge-scan ray hit a wall face; the out values give the ceiling hit
    /// and whether a matching ledge was found.
    /// </summary>
    private bool JumpRaycasts(out bool jumpHightCapped, out RaycastHit hitInfoHeight, float rayLength, out RaycastHit hitInfoEdge, out bool edgeFound, out GameObject edge) {
        jumpHightCapped = false;
        hitInfoEdge = new RaycastHit();

        hitInfoHeight = new RaycastHit();
        edgeFound = false;
        edge = null;
        // A near-vertical ray, leaning 0.2 forward, checks for a ceiling within rayLength.
        Ray ray = new Ray(new Vector3(anim.FacingRight ? 0.1f : -0.1f, 0.2F, 0) + transform.position, new Vector3(anim.FacingRight ? 0.2F : -0.2F, 1, 0));
        if (Physics.Raycast(ray, out hitInfoHeight, rayLength, hitMaskHeight)) {
            if (debugRaysOn) {
                Debug.DrawRay(ray.origin, ray.direction * hitInfoHeight.distance, Color.yellow);
            }
            if (debugRaysOn) {
                Debug.DrawRay(hitInfoHeight.point, hitInfoHeight.normal * (hitInfoHeight.point.y - transform.position.y - 0.285f - 0.192f), Color.blue);
            }
            float cosT = Vector3.Dot(hitInfoHeight.normal, Vector3.down);
            // A hit counts as a ceiling when its normal is within about 26 degrees of straight
            // down, where the dot product is at least 0.9.
            if (cosT <= 1.1 && cosT >= 0.9) {
                jumpHightCapped = true;
            }

        } else {
            if (debugRaysOn) {
                Debug.DrawRay(ray.origin, ray.direction * rayLength, Color.white);
            }
        }

        bool edgeContact = false;

        // A fan of rays sweeps from level up to a slope of 1.3, with steps growing with the slope:
        // 0.015 at 0 and 0.15 at 1. Each ray is 0.9 + 0.3 * i long. The first hit on an Edge or
        // walkUp object named for the near side, leftEdge when facing right, ends the sweep.
        for (float i = 0; i <= 1.3f; i += (0.015f * (i * 9 + 1))) {
            ray = new Ray(new Vector3(anim.FacingRight ? 0.1f : -0.1f, 0.2F, 0) + transform.position, new Vector3(anim.FacingRight ? 0.2F : -0.2F, i, 0));
            float rayLengthEdge = 0.9f + (i * 0.3f);

            bool found = Physics.Raycast(ray, out hitInfoEdge, rayLengthEdge, hitMaskEdge);
            if (found && (hitInfoEdge.collider.gameObject.CompareTag("Edge") || hitInfoEdge.collider.gameObject.CompareTag("walkUp")) && hitInfoEdge.collider.gameObject.name.Equals((anim.FacingRight ? "leftEdge" : "rightEdge"))) {
                if (debugRaysOn) {
                    Debug.DrawRay(ray.origin, ray.direction * hitInfoEdge.distance, Color.yellow);
                }
                edgeFound = true;
                edge = hitInfoEdge.collider.gameObject;
                break;
            } else if (found) {
                if (debugRaysOn) {
                    Debug.DrawRay(ray.origin, ray.direction * hitInfoEdge.distance, Color.white);
                }
                // A hit whose normal faces back within about 26 degrees marks a wall face. Each
                // new ray overwrites the flag, so after the sweep ends on a ledge, the flag keeps
                // the previous ray's value.
                float cos = Vector3.Dot(hitInfoEdge.normal, anim.FacingRight ? Vector3.left : Vector3.right);
                if (cos <= 1.1 && cos >= 0.9) {
                    if (debugRaysOn) {
                        Debug.DrawRay(hitInfoEdge.point, hitInfoEdge.normal * hitInfoEdge.distance, Color.black);
                    }
                    edgeContact = true;
                } else {
                    edgeContact = false;
                }
            } else {
                if (debugRaysOn) {
                    Debug.DrawRay(ray.origin, ray.direction * rayLengthEdge, Color.white);
                }
                edgeContact = false;
            }
        }
        return edgeContact;
    }

    /// <summary>
    /// Keeps the cat's own z.
    /// </summary>
    public void SetNewCheckpoint(Vector3 checkpoint) {
        checkpointPosition = new Vector3(checkpoint.x, checkpoint.y, transform.position.z);
    }

    /// <summary>
    /// Respawns with the same reset as Die, but without the sound.
    /// </summary>
    public void PlaceAtCheckpoint() {
        Unparent();
        ConstrainStandard();
        rigidbody.useGravity = true;
        CatJustDiedCooldown = new Cooldown(catJustDiedCooldown);
        SmoothCamera SC = Camera.main.GetComponent<SmoothCamera>();
        if (SC.CurrentHouseViewTarget) {
            SC.CurrentHouseViewTarget.parent.GetComponent<CombinedCovers>().CatJustDiedHere();
        }
        SC.CurrentHouseViewTarget = null;
        transform.Translate(checkpointPosition - transform.position);
        // The two calls leave the cat at (0, -0.9), falling onto the checkpoint in the Jumping
        // state so landing runs as usual.
        SetVelocity(0, 0.1f);
        anim.Play("standing", 1);
        lastYPosition = transform.position.y;
        currentState = State.Jumping;
        SetVelocity(rigidbody.velocity.x, rigidbody.velocity.y - 1);

        walkUpCooldown = new Cooldown(0.1f);

        idleCooldown = new Cooldown(timeTillIdle);
        climbUpCooldown = new Cooldown(0);
        landingCooldown = new Cooldown(0);
        parentCooldown = new Cooldown(0.1f);
        jumpWait = jumpCD;
    }

    /// <summary>
    /// Places the cat at walkingInFrom; FixedUpdate then runs only WalkingIntoLevel until the
    /// checkpoint is reached.
    /// </summary>
    public void StartWalkingIntoLevel(Checkpoint startCheckpoint) {
        currentState = State.WalkingIntoLevel;
        this.startCheckpoint = startCheckpoint;
        transform.Translate(startCheckpoint.walkingInFrom.position - transform.position);
        return;
    }

    /// <summary>
    /// Reads the stored startCheckpoint, so StartWalkingIntoLevel must have run first; the cat then
    /// walks in again from walkingInFrom.
    /// </summary>
    public void LevelEnded() {
        currentState = State.WalkingIntoLevel;
        startCheckpoint = startCheckpoint;
        transform.Translate(startCheckpoint.walkingInFrom.position - transform.position);
        return;
    }

    /// <summary>
    /// Plays the animation saved by Transit and switches to followUpState when it ends. The Cling
    /// and ClimbUp targets first snap the cat to lastEdge, and a Cling target is entered at once.
    /// </summary>
    private void Transition() {

        switch (followUpState) {
            case State.Cling:
                // Places the cat beside and below the edge, frozen in place.
                if (lastEdge.name.Equals("leftEdge")) {
                    Vector3 delta = lastEdge.transform.position;
                    delta += leftClingeOffset;
                    delta -= transform.position;
                    transform.Translate(delta, Space.World);
                    fallOffCooldown = new Cooldown(minClingTime);
                    ConstrainAll();
                } else if (lastEdge.name.Equals("rightEdge")) {
                    Vector3 delta = lastEdge.transform.position;
                    delta += rightClingeOffset;
                    delta -= transform.position;
                    transform.Translate(delta, Space.World);
                    fallOffCooldown = new Cooldown(minClingTime);
                    ConstrainAll();
                }
                if (animToPlay.Equals("cling")) {
                    anim.Play("cling");
                } else if (animToPlay.Equals("climbUp")) {
                    if (lastEdge.name.Equals("rightEdge")) {
                        anim.PlayReversed("climbUp", -1);
                    } else if (lastEdge.name.Equals("leftEdge")) {
                        anim.PlayReversed("climbUp", 1);
                    }
                }

                currentState = State.Cling;
                return;

            case State.ClimbUp:
                if (lastEdge.name.Equals("leftEdge")) {
                    Vector3 delta = lastEdge.transform.position;
                    delta += leftClingeOffset;
                    delta -= transform.position;
                    transform.Translate(delta, Space.World);
                    fallOffCooldown = new Cooldown(minClingTime);
                    ConstrainAll();
                } else if (lastEdge.name.Equals("rightEdge")) {
                    Vector3 delta = lastEdge.transform.position;
                    delta += rightClingeOffset;
                    delta -= transform.position;
                    transform.Translate(delta, Space.World);
                    fallOffCooldown = new Cooldown(minClingTime);
                    ConstrainAll();
                }
                anim.Play("climbUp");
                currentState = State.ClimbUp;
                break;

            default:
                break;
        }
        // Losing the ground mid-transition, unless climbUp is playing, turns it into a fall, or
        // into a cling on an edge below.
        if (!down.MakingContact && !anim.current.Equals("climbUp")) {
            currentState = State.Jumping;
            if (leftDown.EdgeContact && leftDown.Edge.CompareTag("Edge")) {
                lastEdge = leftDown.Edge;
                currentState = State.Cling;
                fallOffCooldown = new Cooldown(minClingTime);
                ScaleCatUp();
                return;
            } else if (rightDown.EdgeContact && rightDown.Edge.CompareTag("Edge")) {
                lastEdge = rightDown.Edge;
                currentState = State.Cling;
                fallOffCooldown = new Cooldown(minClingTime);
                ScaleCatUp();
                return;
            } 
        }
        // A dust pair spawns on each step while the ducking animation is current and dustCooldown
        // has cooled.
        if (anim.current.Equals("ducking") && dustCooldown.Cooled) {
            Instantiate(dustRight, transform.position +(anim.FacingRight ? dustOffsetRightFacingRight : dustOffsetRightFacingLeft), dustRight.transform.rotation);
            Instantiate(dustLeft, transform.position + (anim.FacingRight ? dustOffsetLeftFacingRight : dustOffsetLeftFacingLeft), dustLeft.transform.rotation);
        }
        // The first step starts animToPlay; once it clamps or stops, followUpAnim plays and
        // followUpState takes over. A hard landing, for example, plays ducking, then sneaking,
        // then runs Ducking.
        if (!anim.current.Equals(animToPlay)) {
            if (playReverse) {

                anim.PlayReversed(animToPlay);
            } else {
                anim.Play(animToPlay);
            }
        } else if (anim.CurrentAnim.Clamping || !anim.CurrentAnim.Playing) {
            anim.Play(followUpAnim);
            currentState = followUpState;
            if (currentState == State.Cling) {
                fallOffCooldown = new Cooldown(minClingTime);
            }
            if (currentState == State.Running) {
                currentRunningState = SetRunningState();
            }
        }
    }

    /// <summary>
    /// Only stores the plan; Transition acts on it from the next FixedUpdate.
    /// </summary>
    private void Transit(string animToPlay, bool playReverse, string followUpAnim, State followUpState) {
        this.animToPlay = animToPlay;
        this.followUpAnim = followUpAnim;
        this.followUpState = followUpState;
        this.playReverse = playReverse;
        currentState = State.Transition;
    }
    private void Transit(string animToPlay, string followUpAnim, State followUpState, bool facingRight, Vector3 translation) {

    }
    private void Unparent() {
        if (transform.parent != null) {
            transform.parent = null;
            parentCooldown = new Cooldown(0.1f);
        }
    }

    /// <summary>
    /// Attaches to a moving platform touched by the left, right or down probe, checked in that
    /// order, but not while Jumping or when already parented.
    /// </summary>
    private void Parent() {
        if (transform.parent == null) {
            if (left.OnMovingPlatform && currentState != State.Jumping) {
                transform.parent = left.MovingPlatform.transform;
            } else if (right.OnMovingPlatform && currentState != State.Jumping) {
                transform.parent = right.MovingPlatform.transform;
            } else if (down.OnMovingPlatform && currentState != State.Jumping) {
                transform.parent = down.MovingPlatform.transform;
            }
        }
    }

    /// <summary>
    /// Ducking size: trigger scale y and collider height become 0.5, with the centre lowered to
    /// putColliderDown.
    /// </summary>
    private void ScaleCatDown() {
        trigger.transform.localScale = new Vector3(trigger.transform.localScale.x, scaleTriggerDown, trigger.transform.localScale.z);
        collider.size = new Vector3(collider.size.x, scaleTriggerDown, collider.size.z);
        collider.center = new Vector3(collider.center.x, putColliderDown, collider.center.z);
    }

    private void ScaleCatUp() {
        trigger.transform.localScale = new Vector3(trigger.transform.localScale.x, 0.9f, trigger.transform.localScale.z);
        collider.size = new Vector3(collider.size.x, 0.9f, collider.size.z);
        collider.center = new Vector3(collider.center.x, 0.43F, collider.center.z);
    }
    /// <summary>
    /// Free movement in x and y; rotation and z stay frozen.
    /// </summary>
    private void ConstrainStandard() {
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
    }
    private void ConstrainX() {        
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX;
    }

    /// <summary>
    /// For cling and climb-up: physics does not move the body.
    /// </summary>
    private void ConstrainAll() {        
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
    }

    /// <summary>
    /// Plays meow and resets the cat to checkpointPosition. The parent and constraints are cleared,
    /// gravity is turned on, the camera's house view target is released, the cat falls briefly in
    /// Jumping, and the cooldowns restart.
    /// </summary>
    public void Die() {
        Unparent();
        ConstrainStandard();
        rigidbody.useGravity = true;
        source.PlayOneShot(meow);
        CatJustDiedCooldown = new Cooldown(catJustDiedCooldown);
        SmoothCamera SC = Camera.main.GetComponent<SmoothCamera>();
        if (SC.CurrentHouseViewTarget) {
            SC.CurrentHouseViewTarget.parent.GetComponent<CombinedCovers>().CatJustDiedHere();
        }
        SC.CurrentHouseViewTarget = null;
        transform.Translate(checkpointPosition - transform.position);
        SetVelocity(0, 0.1f);
        anim.Play("standing", 1);
        lastYPosition = transform.position.y;
        currentState = State.Jumping;
        SetVelocity(rigidbody.velocity.x, rigidbody.velocity.y - 1);

        walkUpCooldown = new Cooldown(0.1f);

        idleCooldown = new Cooldown(timeTillIdle);
        climbUpCooldown = new Cooldown(0);
        landingCooldown = new Cooldown(0);
        parentCooldown = new Cooldown(0.1f);
        jumpWait = jumpCD;
    }

    void OnDrawGizmos() {
    }
}
