/*
 * Moves one of several player bots with a CharacterController, keeping horizontal and vertical
 * velocity between frames. Each Update applies gravity unless downward rays find a Floor, and
 * reads keys only when the CameraController on cam names this object as its player; otherwise
 * friction slows it. Side rays stop input from pushing into walls. The animator on the first child
 * gets state 2 while moving and 1 when no side key is held. Platform triggers parent the bot so it
 * rides along.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// gravity and hForce are added once per frame, not scaled by time, while speed, jHeight and
    /// terminalVelocity are velocities in units per second; friction is the Lerp fraction toward
    /// zero on each idle frame.
    /// </summary>
    public float speed, jHeight, gravity, terminalVelocity, hForce, objectHeight, friction;
    private Vector3 spawnLocation;
    public KeyCode up, left, right;
    public GameObject cam;

    private Animator anim;
    private GameObject sprite;

    private float xVel, yVel;
    private GameObject platform;
    private Vector3 moveDirection;

    // Start is called before the first frame update
    void Start()
    {
        anim = this.transform.GetChild(0).GetComponent<Animator>();
        sprite = this.transform.GetChild(0).gameObject;
        anim.SetBool("Crouching", false);
    }

    // Update is called once per frame
    void Update()
    {
        CharacterController controller = GetComponent<CharacterController>();
        if (TouchingGround())
        {
            yVel = 0;
        }
        else if (yVel > terminalVelocity)
        {
            // Falling stops speeding up once yVel reaches terminalVelocity, but the last step can
            // pass it: at -9 with gravity 3 it becomes -12 and then stays.
            yVel -= gravity; //Falling
        }
        if (cam.GetComponent<CameraController>().player == this.gameObject) //If this is the player
        {
            //Controls
            if (Input.GetKey(left) && xVel > speed * -1 && !TouchingLeft())//Left
            {
                // The cap is checked before adding, so xVel can end up to one hForce past -speed.
                xVel -= hForce;
                // Only the child sprite is turned, so the bot's own transform, used by
                // TransformDirection below, keeps its rotation.
                sprite.transform.eulerAngles = new Vector3(0, 180, 0);


                //Sprite states
                if (this.gameObject.name.Equals("BigBoye"))
                {
                    anim.SetInteger("BigBoyeState", 2);
                }
                if (this.gameObject.name.Equals("ZappyBoye"))
                {
                    anim.SetInteger("ZappyBoyeState", 2);
                }
                if (this.gameObject.name.Equals("LilBoye"))
                {
                    anim.SetInteger("LilState", 2);
                }
            }
            if (Input.GetKey(right) && xVel < speed && !TouchingRight()) //Right
            {
                
                xVel += hForce;
                sprite.transform.eulerAngles = new Vector3(0, 0, 0);


                //Sprite states
                if (this.gameObject.name.Equals("BigBoye"))
                {
                    anim.SetInteger("BigBoyeState", 2);
                }
                if (this.gameObject.name.Equals("ZappyBoye"))
                {
                    anim.SetInteger("ZappyBoyeState", 2);
                }
                if (this.gameObject.name.Equals("LilBoye"))
                {
                    anim.SetInteger("LilState", 2);
                }
            }

            // With no side key held, xVel moves a friction fraction toward zero each frame, e.g. 5
            // with friction 0.1 becomes 4.5.
            if (!Input.GetKey(left) && !Input.GetKey(right))
            {
                //friction
                xVel = Mathf.Lerp(xVel, 0, friction);
                //Sprite states
                if (this.gameObject.name.Equals("BigBoye"))
                {
                    anim.SetInteger("BigBoyeState", 1);
                }
                if (this.gameObject.name.Equals("ZappyBoye"))
                {
                    anim.SetInteger("ZappyBoyeState", 1);
                }
                if (this.gameObject.name.Equals("LilBoye"))
                {
                    anim.SetInteger("LilState", 1);
                }
            }

            if (Input.GetKey(up) && this.gameObject.name.Equals("LilBoye")) //Up
            {
                if (controller.isGrounded || TouchingGround())
                {
                    // yVel was zeroed above when grounded, so setting it after that check is what
                    // lets the jump reach Move this frame.
                    yVel = jHeight;
                }

            }
        }
        else { //Player in idle if not actively controlled
            //friction
            xVel = Mathf.Lerp(xVel, 0, friction);
        }

        //Round to 0 to avoid climbing and other weird bugs
        if (Mathf.Abs(xVel) < 0.1f)
            xVel = 0;



        moveDirection = new Vector3(xVel, yVel, 0);
        moveDirection = transform.TransformDirection(moveDirection);
        // Velocities are per second, so Move scales them by deltaTime and the CharacterController
        // resolves collisions.
        controller.Move(moveDirection * Time.deltaTime);
    }

    private bool TouchingGround() //Smaller havles means more space it ground for player
    {
        RaycastHit hit;
        // Each ray starts half a unit to one side of centre and reaches half of objectHeight plus
        // 0.025 down.
        if (Physics.Raycast(new Vector3(transform.position.x - 0.5f, transform.position.y, transform.position.z), Vector3.down, out hit, (objectHeight / 2) + 0.025f) && hit.collider.gameObject.tag == "Floor" ||
            Physics.Raycast(new Vector3(transform.position.x + 0.5f, transform.position.y, transform.position.z), Vector3.down, out hit, (objectHeight / 2) + 0.025f))
        {
            // The right ray is cast only when the left one finds no Floor; hit then holds its result.
            if (hit.collider.gameObject.tag == "Floor")
            {
                return true;
            }
        }
        return false;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Platform"))
        {
            platform = col.transform.gameObject;
            // Platforms move by setting their own position, so as a child the bot is carried with
            // them.
            transform.SetParent(platform.transform);
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag("Platform"))
        {
            transform.SetParent(null);
        }
    }

    private bool TouchingLeft()
    {
        // Any collider within 0.55 units counts, with no tag check; this only blocks adding speed
        // and leaves existing xVel unchanged.
        if (Physics.Raycast(transform.position, Vector3.left, 0.55f))
            return true; //IF hit is found
        return false; //If no hit is found
    }
    private bool TouchingRight()
    {
        if (Physics.Raycast(transform.position, Vector3.right, 0.55f))
            return true; //IF hit is found
        return false; //If no hit is found
    }
}
