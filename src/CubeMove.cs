/*
 * Moves the player cube in fixed rolls. A tap in a screen quadrant picks one of four directions,
 * or a longer hop when a Jump trigger was touched. The roll then plays out over frames physics
 * steps with a matching tilt. Contacts with tagged triggers set the mode flags read by that tap
 * logic, start block countdowns and score, and call into Teleport, Delete and GameProcess. Play
 * ends through GameProcess.Lose when the cube drops too low or hits a Dead trigger.
 */
using UnityEngine;

public class CubeMove : MonoBehaviour
{
    public bool ismove;
    public float speed;
    public float jumpspeed;
    /// <summary>
    /// Vertical speed used during a hop. It is zeroed halfway through and restored to jumpspeed
    /// when the hop ends.
    /// </summary>
    public float jumpspeednow;
    /// <summary>
    /// True while a roll is in progress; a new tap cannot start a roll until it is cleared.
    /// </summary>
    public bool letsmove;
    public Rigidbody rigi;
    /// <summary>
    /// Steps taken in the current roll, counted from 0 up to frames.
    /// </summary>
    public int g;
    public float rotatespeed;

    /// <summary>
    /// Number of physics steps one roll lasts. speed and rotatespeed are derived from it every
    /// step.
    /// </summary>
    public int frames;

    /// <summary>
    /// Set by entering a Jump trigger. It is cleared on exit, or when a tap turns it into a hop.
    /// </summary>
    public bool jump;

    public bool blind;

    /// <summary>
    /// Steps taken in the current hop. The first 14 get double horizontal speed and lift.
    /// </summary>
    public int jumptimer;

    /// <summary>
    /// Values 1 to 4 are plain rolls along -z, +x, +z and -x; 5 to 8 are hops in the same order.
    /// </summary>
    public int nowdirection = 1;

    public bool isslow;

    public Vector3 nowposition;

    public Vector3 nextposition;

    /// <summary>
    /// False from StartNewGame until the first Timer trigger, so taps before landing are ignored.
    /// </summary>
    public bool isstartmove;

    public bool isexitborder;

    /// <summary>
    /// Set inside a Reverse zone, where each quadrant rolls the opposite way.
    /// </summary>
    public bool isinreverse;

    /// <summary>
    /// Set on a Timer trigger and cleared by Lose.
    /// </summary>
    public bool canmove;
    // Start is called before the first frame update
    void Start()
    {
        rigi = GetComponent<Rigidbody>();


    }

    void FixedUpdate()
    {
        // Either leaving the border after play has begun, or dropping below the second entry of
        // GenerateV3.lastblock, ends the game.
        if ((isexitborder && isstartmove) || transform.position.y < Camera.main.GetComponent<GenerateV3>().lastblock[1])
        {
            Camera.main.GetComponent<GameProcess>().Lose();
        }
        // While isslow is set the whole game runs at half rate, physics steps included.
        if (isslow)
        {
            Time.timeScale = 0.5f;
        }
        // Scaled so that a roll covers the same distance and angle whatever frames is. Over frames
        // steps the cube moves frames * fixedDeltaTime * 50 / frames = 50 * fixedDeltaTime and
        // turns 4500 * fixedDeltaTime degrees. With a 0.02 s step that is 1 unit and 90 degrees.
        speed = 2f / frames * 25;
        rotatespeed = 180f / frames * 25;
        // GetKey is true as long as the button is held, so holding it repeats rolls; letsmove
        // stops a new roll from starting mid-roll. Each accepted tap asks GenerateV3 for a new
        // block.
        if ((Input.GetKey(KeyCode.Mouse0)) && !letsmove && isstartmove && canmove)
        {
            jumptimer = 0;
            Camera.main.GetComponent<GenerateV3>().generatenewblock = true;
            letsmove = true;
            g = 0;
            jumptimer = 0;

            #region
            // Quadrants use strict comparisons, so a tap exactly on a centre line matches none and
            // the previous direction is reused. Within each quadrant the reverse test runs last,
            // so inside a Reverse zone a hop becomes the plain opposite roll. For example,
            // bottom-left with jump and reverse gives 3, and jump is still consumed.
            if (Input.mousePosition.x < Screen.width / 2)
            {
                if (Input.mousePosition.y < Screen.height / 2)
                {
                    nowdirection = 1;
                    if (jump) { nowdirection = 5; jump = false; }
                    if (isinreverse) { nowdirection = 3; }
                }
                
            }

            if (Input.mousePosition.x > Screen.width / 2)
            {
                if (Input.mousePosition.y < Screen.height / 2)
                {
                    nowdirection = 2;
                    if (jump) { nowdirection = 6; jump = false; }
                    if (isinreverse) { nowdirection = 4; }
                }
                
            }

            if (Input.mousePosition.x > Screen.width / 2)
            {
                if (Input.mousePosition.y > Screen.height / 2)
                {
                    nowdirection = 3;
                    if (jump) { nowdirection = 7; jump = false; }
                    if (isinreverse) { nowdirection = 1; }
                }
                
            }

            if (Input.mousePosition.x < Screen.width / 2)
            {
                if (Input.mousePosition.y > Screen.height / 2)
                {
                    nowdirection = 4;
                    if (jump) { nowdirection = 8; jump = false; }
                    if (isinreverse) { nowdirection = 2; }
                }
                
            }
            #endregion

            

        }

        // Each step advances g. The roll ends when g reaches frames, and the rotation is snapped
        // back to zero so the next roll starts upright.
        if (letsmove & g < (frames +1))
        {
            switch (nowdirection)
            {
                // Plain roll toward -z, tilting about x. Cases 2 to 4 mirror it along +x (tilting
                // about z), +z and -x.
                case 1:

                    transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - Time.fixedDeltaTime * speed);
                    transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x - rotatespeed * Time.fixedDeltaTime, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);


                    g++;
                    if (g == frames)
                    {
                        letsmove = false;
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }
                    break;
                case 2:

                    transform.position = new Vector3(transform.position.x + Time.fixedDeltaTime * speed, transform.position.y, transform.position.z);
                    transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z - rotatespeed * Time.fixedDeltaTime);
                    g++;
                    if (g == frames)
                    {
                        letsmove = false;
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }
                    break;

                case 3:

                    transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + Time.fixedDeltaTime * speed);
                    transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x + rotatespeed * Time.fixedDeltaTime, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                    g++;
                    if (g == frames)
                    {
                        letsmove = false;
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }
                    break;

                case 4:

                    transform.position = new Vector3(transform.position.x - Time.fixedDeltaTime * speed, transform.position.y, transform.position.z);
                    transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + rotatespeed * Time.fixedDeltaTime);
                    g++;
                    if (g == frames)
                    {
                        letsmove = false;
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }
                    break;

                // Hop toward -z. While jumptimer is 1 to 14 the cube moves at double speed and
                // rises at jumpspeednow; after that it moves at normal speed. Lift is cut once g
                // reaches frames / 2, so with frames = 25 it rises on the first 12 steps.
                // Horizontal travel is then (14 * 2 + 11) / 25 = 1.56 times a plain roll.
                case 5:

                    

                    if (g == frames/2)
                    {
                        jumpspeednow = 0;
                    }

                    jumptimer++;
                    if(jumptimer < 15)
                    {
                        transform.position = new Vector3(transform.position.x, transform.position.y + Time.fixedDeltaTime * jumpspeednow, transform.position.z - Time.fixedDeltaTime * speed * 2);
                        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x - rotatespeed * Time.fixedDeltaTime, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                    }
                    else
                    {
                        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - Time.fixedDeltaTime * speed);
                        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x - rotatespeed * Time.fixedDeltaTime, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                    }
                    g++;
                    if (g == frames)
                    {
                        letsmove = false;
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                        // Restoring jumpspeednow here gives the next hop its lift.
                        jumpspeednow = jumpspeed;
                    }
                    break;

                // The same hop along +x; cases 7 and 8 follow along +z and -x.
                case 6:

                    

                    if (g == frames / 2)
                    {
                        jumpspeednow = 0;
                    }

                    jumptimer++;
                    if (jumptimer < 15)
                    {
                        transform.position = new Vector3(transform.position.x + Time.fixedDeltaTime * speed * 2, transform.position.y + Time.fixedDeltaTime * jumpspeednow, transform.position.z);
                        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z - rotatespeed * Time.fixedDeltaTime);
                    }
                    else
                    {
                        transform.position = new Vector3(transform.position.x + Time.fixedDeltaTime * speed, transform.position.y, transform.position.z);
                        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z - rotatespeed * Time.fixedDeltaTime);
                    }
                    g++;
                    if (g == frames)
                    {
                        letsmove = false;
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                        jumpspeednow = jumpspeed;
                    }
                    break;

                case 7:
                    

                    if (g == frames / 2)
                    {
                        jumpspeednow = 0;
                    }

                    jumptimer++;
                    if (jumptimer < 15)
                    {
                        transform.position = new Vector3(transform.position.x, transform.position.y + Time.fixedDeltaTime * jumpspeednow, transform.position.z + Time.fixedDeltaTime * speed * 2);
                        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x + rotatespeed * Time.fixedDeltaTime, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                    }
                    else
                    {
                        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + Time.fixedDeltaTime * speed);
                        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x + rotatespeed * Time.fixedDeltaTime, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                    }
                    g++;
                    if (g == frames)
                    {
                        letsmove = false;
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                        jumpspeednow = jumpspeed;
                    }
                    break;

                case 8:

                    
                    if (g == frames / 2)
                    {
                        jumpspeednow = 0;
                    }

                    jumptimer++;
                    if (jumptimer < 15)
                    {
                        transform.position = new Vector3(transform.position.x - Time.fixedDeltaTime * speed * 2, transform.position.y + Time.fixedDeltaTime * jumpspeednow, transform.position.z);
                        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + rotatespeed * Time.fixedDeltaTime);
                    }
                    else
                    {
                        transform.position = new Vector3(transform.position.x - Time.fixedDeltaTime * speed, transform.position.y, transform.position.z);
                        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + rotatespeed * Time.fixedDeltaTime);
                    }
                    g++;
                    if (g == frames)
                    {
                        letsmove = false;
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                        jumpspeednow = jumpspeed;
                    }
                    break;
            }
        }
        
    }
    /// <summary>
    /// Each tag sets a flag or fires one effect. Flags such as jump and isinreverse are read by the
    /// next tap in FixedUpdate.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Jump")
        {
            jump = true;
        }

        if (col.tag == "Blind")
        {
            blind = true;
        }

        if (col.tag == "Slow")
        {
            isslow = true;
        }

        // Entering a block's Timer enables input and starts that block's countdown through
        // BlockTimer and Block.iswork. Each entry adds one point.
        if (col.tag == "Timer")
        {
            isstartmove = true;
            canmove = true;
            col.GetComponent<BlockTimer>().StartTimer();
            Camera.main.GetComponent<GameProcess>().score++;
        }

        // Rotation and the Player's velocity are cleared after teleporting, so the cube arrives
        // still and upright.
        if (col.tag == "Teleport")
        {
            col.GetComponent<Teleport>().TeleportInNextBlockS();
            transform.rotation = Quaternion.Euler(0, 0, 0);
            GameObject.Find("Player").GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);


        }

        if (col.tag == "Dead")
        {
            Camera.main.GetComponent<GameProcess>().Lose();
        }

        // Reverse stays active until the cube leaves the zone.
        if (col.tag == "Reverse")
        {
            isinreverse = true;
        }
    }

    private void OnTriggerExit(Collider col)
    {
        // Leaving the Jump zone without tapping drops the pending hop.
        if (col.tag == "Jump")
        {
            jump = false;
        }

        if (col.tag == "Reverse")
        {
            isinreverse = false;
        }
        // Leaving a Delete area zeroes that block's frames through FallLastBlock, so the block
        // starts falling on its next step.
        if (col.tag == "Delete")
        {
            col.GetComponent<Delete>().FallLastBlock();
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (col.tag == "Border")
        {
            
        }
    }


}
