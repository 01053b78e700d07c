/*
 * Moves a cat character through running, jumping, airborne steering and clinging to ledges. Each
 * movement method takes a horizontal speed and returns the one to use. They share flags such as
 * jumping, highJump, normalJumping and clingeToEdge. Jumps sets the take-off velocity and starts a
 * short jumpWait. JumpingCheck lets that wait run out and then clears the jump flags on landing.
 * MidAir steers lastHorizontal in the air and switches to clinging when the facing side reports an
 * edge, and ClingeToEdge holds the cat there until Up is pressed. The OldSchool methods launch on
 * release of the button instead.
 */
using UnityEngine;

public class Cat : MonoBehaviour {
    /// <summary>
    /// For this many seconds after take-off JumpingCheck ignores ground contact, so a jump does not
    /// count as landed while the feet still touch the ground.
    /// </summary>
    float jumpCD = 0.1f;
    public float speed = 5f;
    public float jumpSlowDown = 0.1f;
    public float normalJumpHorizontalSpeed = 1f;
    public float normalJumpHeight = 0.5f;
    public float highJumpMax = 2f;
    public float highJumpMin = 1f;
    public float highJumpHorizontalSpeed = 0.5f;
    public float longJumpMax = 1f;
    public float jumpThreshold = 0.1f;
    public float highJumpStep = 0.1f;
    
    /// <summary>
    /// These offsets move the cat when it climbs from a cling onto a ledge. A right edge uses
    /// leftEdgeOffset (x +0.3) and a left edge uses rightEdgeOffset (x -0.3), and both lift by
    /// 0.23.
    /// </summary>
    Vector3 leftEdgeOffset = new Vector3(0.3f,0.23f,0f);
    Vector3 rightEdgeOffset = new Vector3(-0.3f,0.23f,0f);

    /// <summary>
    /// These are added to the edge object's position to hang the cat beside and below it.
    /// leftClingeOffset is used when facing right and rightClingeOffset when facing left.
    /// </summary>
    Vector3 leftClingeOffset = new Vector3(-0.1f,-0.25f,0);
    Vector3 rightClingeOffset = new Vector3(0.1f,-0.25f,0);

    float timeTillIdle = 2f;
    /// <summary>
    /// Counts down while the cat stands still in GroundAction. Any animation other than idle or
    /// standing resets it to timeTillIdle.
    /// </summary>
    float idleCountdown;
    /// <summary>
    /// Horizontal speed carried through the air. Jumps sets it at take-off, and MidAir then decays,
    /// brakes or zeroes it and returns it.
    /// </summary>
    float lastHorizontal = 0f;
    public bool logLength;


    /// <summary>
    /// Holds the take-off x until landing, when JumpingCheck replaces it with start minus landing
    /// x. Its absolute value is the logged length.
    /// </summary>
    float longJumpLength;
    float longJumpVY;
    float highJumpMaxVY;
    float highJumpMinVY;
    bool highJump = false;
    bool highJumping = false;
    bool normalJumping = false;
    bool longJumping = false;
    public GameObject highJumpLoadBar;
    /// <summary>
    /// High-jump charge, measured as a height passed to calculateJumpForce. Zero means no charge
    /// has started.
    /// </summary>
    float jumpLoad;
    /// <summary>
    /// Stays true from take-off until jumpWait runs out. While it is true, JumpingCheck does not
    /// test for landing.
    /// </summary>
    bool jumpedOff = false;
    bool jumping;
    float jumpWait;
    /// <summary>
    /// While this is true, GroundAction keeps the passed horizontal value instead of reading input.
    /// MidAir sets and clears it from the edge contacts.
    /// </summary>
    bool clingeToEdge = false;

    enum State {Running, JumpingNormal, JumpingHigh, JumpingFar, Clinge}
    
    


    /// <summary>
    /// Contact sensors read for their MakingContact, EdgeContact and Edge values.
    /// </summary>
    public Contact down;
    public Contact downForJump;
    public Contact up;
    public Contact left;
    public Contact right;
    public SpriteAnimator anim;

	// Use this for initialization
	void Start () {
        idleCountdown = timeTillIdle;
        // Sets the long jump's vertical launch speed so the flight at horizontal speed covers
        // longJumpMax, because air time 2*vy/g equals longJumpMax/speed. With gravity -9.81,
        // longJumpMax 1 and speed 5, vy is 0.981, air time is 0.2 s and distance is 1.
        longJumpVY = -Physics.gravity.y/2 * longJumpMax / speed;
    }
	
	// Update is called once per frame
	void Update () {
       
	}

    /// <summary>
    /// Ends a jump in two steps. First it counts jumpWait down to release jumpedOff. Then, if still
    /// jumping, a down contact with vertical speed above -0.3 counts as a landing: every jump flag
    /// is cleared, landing plays and the length is worked out.
    /// </summary>
    void JumpingCheck()
    {
        if(jumpedOff)
        {
            jumpWait -= Time.deltaTime;
           
            

            if (jumpWait <= 0)
            {
                
                jumpedOff = false;
            }
        }

        if(jumping)
        {
            if (!jumpedOff)
            {
                if (down.MakingContact)
                {
                    // Contact while falling faster than 0.3 does not end the jump.
                    if (rigidbody.velocity.y > -0.3f)
                    {
                        jumping = false;
                        highJumping = false;
                        normalJumping = false;
                        longJumping = false;
                        anim.Play("landing");
                        // Example: take-off at x 2 and landing at x 3.5 give -1.5, logged as
                        // length 1.5. The field is then cleared for the next jump.
                        longJumpLength = longJumpLength - transform.localPosition.x;
                        if (logLength)
                            Debug.Log("landed at: " + transform.localPosition.x + " length: " + Mathf.Abs(longJumpLength));
                        longJumpLength = 0f;
                    }
                }
            }
        }
    }
#region states
    /// <summary>
    /// Handles ground movement. It returns the axis times speed, or the passed value while
    /// clinging, and gives zero when pushing into a wall. It also picks the jumpLoad, running,
    /// standing or idle animation.
    /// </summary>
    float GroundAction(float horizontal)
    {
        
        if(!clingeToEdge)
        horizontal = Input.GetAxis("Horizontal") * speed;
        // Any other animation restarts the idle countdown, so idle only follows timeTillIdle
        // seconds of standing.
        if (!anim.current.Equals("idle") && !anim.current.Equals("standing"))
        {
            idleCountdown = timeTillIdle;
        }


        // Pushing toward a side that already has contact gives zero speed.
        if (horizontal > 0 && right.MakingContact || horizontal < 0 && left.MakingContact)
        {
           
            horizontal = 0;
        }
        
        if (highJump)
            anim.Play("jumpLoad", (int)horizontal);
        else
        {

            // Speeds within ±0.2 count as standing still. With speed 5 that means an axis value
            // under 0.04.
            if (horizontal > 0.2f || horizontal < -0.2f)
            {

                // The speed is scaled by 1000 before the int cast, so a speed of 0.5 passes 500
                // instead of 0 and keeps its sign. A playing landing animation is not replaced.
                if (!anim.current.Equals("landing"))
                    anim.Play("running", (int)(horizontal * 1000));
            }
            else if (!anim.current.Equals("landing") && !anim.current.Equals("jumping"))
            {
                idleCountdown -= Time.deltaTime;
                if (idleCountdown <= 0)
                    anim.Play("idle");
                else
                    anim.Play("standing");
            }
        }

        return horizontal;
    }
    /// <summary>
    /// Charges the high jump while the button is held. The first call with jumpLoad 0 shows the
    /// load bar and starts at highJumpMin, and later calls add highJumpStep per second up to
    /// highJumpMax. With step 0.1, min 1 and max 2, a full charge takes 10 seconds.
    /// </summary>
    void JumpButtonHold()
    {
        if (!highJump)
        {
            if (jumpLoad == 0)
            {
                highJump = true;
                highJumpLoadBar.SetActiveRecursively(true);
                jumpLoad = highJumpMin;
                highJumpLoadBar.transform.localScale = new Vector3(0.85f, highJumpLoadBar.transform.localScale.y, highJumpLoadBar.transform.localScale.z);
            }
        }



        if (highJump)
        {
            jumpLoad += highJumpStep * Time.deltaTime;
            if (jumpLoad >= highJumpMax)
            {
                jumpLoad = highJumpMax;
                
            }
            // The bar's width is the charge minus the cat's x scale. At the start of a charge it
            // is set to 0.85 instead.
            highJumpLoadBar.transform.localScale = new Vector3(jumpLoad - transform.localScale.x, highJumpLoadBar.transform.localScale.y, highJumpLoadBar.transform.localScale.z);
        }
    }
    /// <summary>
    /// On the Jump press, launches a long jump if the axis is beyond ±0.2 and a normal jump
    /// otherwise, then lets a charged high jump override it. Every launch stores lastHorizontal,
    /// sets jumping and jumpedOff and starts the jumpWait delay.
    /// </summary>
    float Jumps(float horizontal)
    {
        if (Input.GetButtonDown("Jump"))
        {
            if (Input.GetAxis("Horizontal") > 0.2f || Input.GetAxis("Horizontal") < -0.2f)
            {

                anim.Play("jumping");
                // Only the sign of the current horizontal is kept, at full running speed. Vertical
                // speed comes from longJumpVY.
                horizontal = horizontal / Mathf.Abs(horizontal) * speed;
                rigidbody.velocity = new Vector3(0, longJumpVY, 0);
                longJumpLength = transform.localPosition.x;
                if (logLength)
                    Debug.Log("jumped at:" + transform.localPosition.x);
                longJumping = true;
            }
            else
            {
                anim.Stop();
                
                
                anim.Play("highJumpUp");
                // A normal jump moves forward at normalJumpHorizontalSpeed in the facing direction
                // and rises normalJumpHeight.
                horizontal = (anim.FacingRight?1:-1) * normalJumpHorizontalSpeed;
                rigidbody.velocity = new Vector3(0, calculateJumpForce(normalJumpHeight), 0);
                normalJumping = true;
            }

            // This runs after the branch above, so a charged jump replaces the long or normal
            // launch. jumpLoad is reset so the next hold starts a new charge.
            if (highJump)
            {
                anim.Stop();
                Debug.Log("up");
                anim.Play("highJumpUp");
                horizontal = highJumpHorizontalSpeed * (anim.FacingRight? 1:-1);
                rigidbody.velocity = new Vector3(0, calculateJumpForce(jumpLoad), 0);
                highJump = false;
                highJumping = true;
                highJumpLoadBar.SetActiveRecursively(false);
                jumpLoad = 0f;
            }

            lastHorizontal = horizontal;
            jumpedOff = true;
            jumping = true;
            jumpWait = jumpCD;
        }

        return horizontal;

    }
    /// <summary>
    /// Steers in the air. It picks the animation from vertical speed, stops horizontal motion
    /// against a wall, and decays or brakes lastHorizontal from input. It returns 0 with
    /// clingeToEdge set when the facing side reports an edge, and lastHorizontal otherwise.
    /// </summary>
    float MidAir(float horizontal)
    {
        if(highJumping && rigidbody.velocity.y < 0.3f && rigidbody.velocity.y > -0.3f)
        {
            
            anim.Play("highJumpStay");
        }
        else if (highJumping && rigidbody.velocity.y < -0.3f)
        {
            anim.Play("highJumpDown");
        }
        else if(rigidbody.velocity.y<-0.1f)
        {
            
            anim.Play("falling");
        }


        if (anim.FacingRight && right.MakingContact || !anim.FacingRight && left.MakingContact)
        {
			lastHorizontal = 0;
            
			// Adding minus the x velocity zeroes it and leaves y and z unchanged.
			rigidbody.velocity += new Vector3(-rigidbody.velocity.x,0,0);
        }
        else
        {
			if(Input.GetAxis("Horizontal") < 0.2f && Input.GetAxis("Horizontal") > -0.2f)
			{
				// With no input the speed shrinks by the fraction jumpSlowDown per second. With
				// jumpSlowDown 0.1, a speed of 1 loses about 0.0017 in a 60 fps frame.
				lastHorizontal -= lastHorizontal*jumpSlowDown*Time.deltaTime;
			}
			else
			{
				float dir = Input.GetAxis("Horizontal");
				// dir becomes +1 or -1. This branch runs only when the axis is beyond ±0.2, so the
				// division is by a nonzero value.
				dir = dir/Mathf.Abs(dir);

                // Long jumps skip this step and keep their running speed. High and normal jumps
                // clamp lastHorizontal to their own horizontal speed in either direction.
                if (!longJumping)
                {
                    if (dir > 0 && anim.FacingRight || dir < 0 && !anim.FacingRight)
                    {
                        if (highJumping)
                        {
                            lastHorizontal -= dir * Time.deltaTime * highJumpHorizontalSpeed;
                            lastHorizontal = Mathf.Clamp(lastHorizontal, -highJumpHorizontalSpeed, highJumpHorizontalSpeed);
                        }
                        else if (normalJumping)
                        {
                            lastHorizontal -= dir * Time.deltaTime * normalJumpHorizontalSpeed;
                            lastHorizontal = Mathf.Clamp(lastHorizontal, -normalJumpHorizontalSpeed, normalJumpHorizontalSpeed);
                        }
                    }
                }
				
				// Input opposite to the current motion brakes at twice the idle decay. The speed
				// never drops below 0.1 in the facing direction.
				if(dir != 0 && dir != lastHorizontal/Mathf.Abs(lastHorizontal))
				{
					lastHorizontal -= lastHorizontal*jumpSlowDown*2*Time.deltaTime;
					
				
					if((lastHorizontal < 0.1f && anim.FacingRight) || (lastHorizontal > -0.1f && !anim.FacingRight))
					{
						lastHorizontal = anim.FacingRight?0.1f:-0.1f;
					}
				}
			}
			// Reaching this point without jumping means the cat left the ground without a jump. It
			// is marked as jumping so that JumpingCheck can detect the landing.
			if(!jumping)
			{
				anim.Play("falling");
				jumping = true;
			}
        }

        Debug.Log(!anim.FacingRight + " " + left.EdgeContact);
        // Only an edge on the facing side can be grabbed. Returning 0 stops horizontal drift as
        // clinging begins.
        if(anim.FacingRight && right.EdgeContact || !anim.FacingRight && left.EdgeContact)
        {

            clingeToEdge = true;
            
            Debug.Log("Edge! " + (anim.FacingRight?right.Edge:left.Edge));
            
            return 0;
        }
        else
        {
            clingeToEdge = false;
        }
        horizontal = lastHorizontal;
        
        return horizontal;
        
    }

    /// <summary>
    /// Holds the cat at the grabbed edge. It sleeps the body, moves it to the edge position plus
    /// the cling offset and plays the hanging animation facing that way. Holding Up climbs by
    /// translating onto the ledge and clearing clingeToEdge. The return value is always 0.
    /// </summary>
    float ClingeToEdge(float horizontal)
    {
        rigidbody.Sleep();
        if (anim.FacingRight)
        {
            Vector3 tempPos = right.Edge.transform.position;
            tempPos += leftClingeOffset;
            anim.Play("clingeToEdge", 1);
            gameObject.transform.position = tempPos;
            rigidbody.AddForce(0, 0.01f, 0);
        }
        if (!anim.FacingRight)
        {
            Vector3 tempPos = left.Edge.transform.position;
            tempPos += rightClingeOffset;
            anim.Play("clingeToEdge", -1);
            gameObject.transform.position = tempPos;
            rigidbody.AddForce(0, 0.01f, 0);
        }

        if(Input.GetButton("Up"))
        {
            rigidbody.AddForce(0, -0.01f, 0);
            anim.Play("clingeUp");
            if (right.EdgeContact )
            {
                transform.Translate(leftEdgeOffset);
                clingeToEdge = false;
                Debug.Log("rightEdgeOffset");
            }
            else if (left.EdgeContact) 
            {
                transform.Translate(rightEdgeOffset);
                clingeToEdge = false;

                Debug.Log("leftEdgeOffset");
            }
        }


        return 0;
    }
    //booleans and methods to check stuff
    bool ForwardMakingContact()
    {
        if (anim.FacingRight && right.MakingContact || !anim.FacingRight && left.MakingContact)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Uses v = sqrt(2gh) with height jumpLoad plus half the x scale. With height 0.5, scale 1 and
    /// gravity 9.81, this gives sqrt(19.62), about 4.43.
    /// </summary>
    float calculateJumpForce(float jumpLoad)
    {
        return Mathf.Sqrt(2 * (jumpLoad + transform.localScale.x / 2) * -Physics.gravity.y);
    }

    /// <summary>
    /// True when the facing side has no contact, so a jump does not start into a wall.
    /// </summary>
    bool CanJump()
    {
        return (anim.FacingRight && !right.MakingContact || !anim.FacingRight && !left.MakingContact);

    }

    //collider information from the main character
    public void HitLeft(Collider other)
    {
    }

    public void HitRight(Collider other)
    {


    }
#endregion
#region BAKCUP


    /// <summary>
    /// Charge variant that waits until the button has been held for jumpThreshold seconds before
    /// the high jump starts. The first call sets jumpLoad to 0.0001 only to mark that the hold has
    /// begun, and later calls add elapsed time. With threshold 0.1, the bar appears after about a
    /// tenth of a second, and charging then matches JumpButtonHold.
    /// </summary>
    void JumpButtonHoldOldSchool()
    {
        if (!highJump)
        {
            if (jumpLoad == 0)
                jumpLoad += 0.0001f;
            else if (jumpLoad != 0)
            {
                jumpLoad += Time.deltaTime;
                if (jumpLoad >= jumpThreshold)
                {
                    highJump = true;
                    highJumpLoadBar.SetActiveRecursively(true);
                    jumpLoad = highJumpMin;
                    highJumpLoadBar.transform.localScale = new Vector3(0.85f, highJumpLoadBar.transform.localScale.y, highJumpLoadBar.transform.localScale.z);
                }
            }
        }



        if (highJump)
        {
            jumpLoad += highJumpStep * Time.deltaTime;
            if (jumpLoad >= highJumpMax)
            {
                jumpLoad = highJumpMax;

            }
            highJumpLoadBar.transform.localScale = new Vector3(jumpLoad - transform.localScale.x, highJumpLoadBar.transform.localScale.y, highJumpLoadBar.transform.localScale.z);
        }
    }

    /// <summary>
    /// Same steering as MidAir, but without the per-jump clamping and without grabbing edges.
    /// </summary>
    float MidAirOldSchool(float horizontal)
    {
        if (highJumping && rigidbody.velocity.y < 0.3f && rigidbody.velocity.y > -0.3f)
        {

            anim.Play("highJumpStay");
        }
        else if (highJumping && rigidbody.velocity.y < -0.3f)
        {
            anim.Play("highJumpDown");
        }
        else if (rigidbody.velocity.y < -0.1f)
        {

            anim.Play("falling");
        }


        if (anim.FacingRight && right.MakingContact || !anim.FacingRight && left.MakingContact)
        {
            lastHorizontal = 0;

            rigidbody.velocity += new Vector3(-rigidbody.velocity.x, 0, 0);
        }
        else
        {
            if (Input.GetAxis("Horizontal") < 0.2f && Input.GetAxis("Horizontal") > -0.2f)
            {
                lastHorizontal -= lastHorizontal * jumpSlowDown * Time.deltaTime;
            }
            else
            {
                float dir = Input.GetAxis("Horizontal");
                dir = dir / Mathf.Abs(dir);

                if (dir != 0 && dir != lastHorizontal / Mathf.Abs(lastHorizontal))
                {
                    lastHorizontal -= lastHorizontal * jumpSlowDown  * 2 * Time.deltaTime;


                    if ((lastHorizontal < 0.1f && anim.FacingRight) || (lastHorizontal > -0.1f && !anim.FacingRight))
                        {
                            lastHorizontal = anim.FacingRight ? 0.1f : -0.1f;
                        }
                }
            }
            if (!jumping)
            {
                anim.Play("falling");
                jumping = true;
            }
        }
        horizontal = lastHorizontal;
        return horizontal;

    }
    /// <summary>
    /// Variant that launches when Jump is released. A directional release gives a long jump if the
    /// facing side is free, and a charged release gives the high jump. A NormalJump press jumps to
    /// highJumpMin height, unless a release jump already happened this frame, as jumpedUp tracks.
    /// jumpLoad is cleared on every release.
    /// </summary>
    float JumpsOldSchool(float horizontal)
    {
        bool jumpedUp = false;
        
        if (Input.GetButtonUp("Jump"))
        {
            if (Input.GetAxis("Horizontal") > 0.1f || Input.GetAxis("Horizontal") < -0.1f || highJump)
            {
                if (!highJump && CanJump())
                {

                    anim.Play("jumping");
                    horizontal = horizontal / Mathf.Abs(horizontal) * speed;
                    rigidbody.velocity = new Vector3(0, longJumpVY, 0);
                    longJumpLength = transform.localPosition.x;
                    if (logLength)
                        Debug.Log("jumped at:" + transform.localPosition.x);
                }

                if (highJump)
                {
                    anim.Stop();
                    Debug.Log("up");
                    anim.Play("highJumpUp");
                    horizontal = highJumpHorizontalSpeed * (anim.FacingRight ? 1 : -1);
                    rigidbody.velocity = new Vector3(0, calculateJumpForce(jumpLoad), 0);
                    highJump = false;
                    highJumping = true;
                    highJumpLoadBar.SetActiveRecursively(false);
                }




                lastHorizontal = horizontal;
                jumpedOff = true;
                jumping = true;
                jumpWait = jumpCD;
                jumpedUp = true;
            }
		}

        if (!jumpedUp && Input.GetButtonDown("NormalJump") && CanJump())
        {


            anim.Stop();
            anim.Play("highJumpUp");
            horizontal = (anim.FacingRight ? 1 : -1) * normalJumpHorizontalSpeed;
            Debug.Log(horizontal);
            rigidbody.velocity = new Vector3(0, calculateJumpForce(highJumpMin), 0);
            highJumping = true;




            lastHorizontal = horizontal;
            jumpedOff = true;
            jumping = true;
            jumpWait = jumpCD;
        }




        if (Input.GetButtonUp("Jump"))
        {
            jumpLoad = 0f;
        }
        return horizontal;
        
    }
#endregion
}
