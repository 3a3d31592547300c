using UnityEngine;

public class InteractiveObjectController : MonoBehaviour
{
    public string type; //Types of interactive objects -> Door, Platform, Lightning
    public int buttonID; //Checks buttons accosiation
    public int moveSpeed; //Speed of door to move or platform to move
    public int distance; //distance it will move
    public bool initActive; //init state active

    public bool platformVertical; //Platform movement

    private bool active; //default active state
    private bool direction; //platform direction of moevement
    private bool touchingBigBoye; //See if player is touching this platform

    private float initY;
    private float initX;

    // Start is called before the first frame update
    void Start()
    {
        initY = this.transform.position.y; //Set up default spawn for this platform
        initX = this.transform.position.x;
        direction = true; //start off by going up
        touchingBigBoye = false;

        // A door that starts active is placed at its open height, initY + distance, so it does not
        // slide open on the first frame.
        if (initActive) //If first activated, pre set position
        {
            active = true;
            if (type == "door")
                this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + distance); //set pos for doors
        }
        else
        {
            active = false;
        }
        if (active)
        {
            if (type == "lightning")
            {

            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (active) //Active state, acticated by default or when player pressed button
        {
            if(type == "door") //If door type, move until reached its distance
            {
                // Stops once past initY + distance. The last step may overshoot by up to moveSpeed
                // * deltaTime.
                if (this.transform.position.y < initY + distance)
                {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + moveSpeed * Time.deltaTime); //Move Object
                }
            }

            if (type == "lightning") //If lightning type, hide it
            {
                // An active lightning barrier turns off both its sprite and its collider, so
                // robots can pass through it. The first SpriteRenderer in the children is used.
                this.gameObject.GetComponentInChildren<SpriteRenderer>().enabled = false;
                this.gameObject.GetComponent<BoxCollider>().enabled = false;
            }

            if (type == "platform") //If Platform, Move UP and Right, then Down and Left
            {
                if (!platformVertical)
                {
                    //Move right and left
                    //right
                    if (this.transform.position.x < initX + distance + 0.5f && direction) //Check distance Right------------------dis + 0.5 for inacuracy
                    {
                        this.transform.position = new Vector3(this.transform.position.x + moveSpeed * Time.deltaTime, this.transform.position.y); //Move Platform
                        if (this.transform.position.x > initX + distance) //Reach Check
                            direction = !direction; //Change direction
                    }
                    //left
                    if (this.transform.position.x > initX - 0.5f && !direction) //Check distance Left------------------dis - 0.5 for inacuracy
                    {
                        this.transform.position = new Vector3(this.transform.position.x - moveSpeed * Time.deltaTime, this.transform.position.y); //Move Platform
                        if (this.transform.position.x < initX) //Reset check
                            direction = !direction; //Change direction
                    }
                }
                else { 
                    //Move up and down
                    //Up
                    if (this.transform.position.y < initY + distance + 0.5f && direction) //Check distance Up------------------dis + 0.5 for inacuracy
                    {
                        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + moveSpeed * Time.deltaTime); //Move Platform
                        if (this.transform.position.y > initY + distance) //Reach Check
                            direction = !direction; //Change direction
                    }
                    //Down
                    if ((this.transform.position.y > initY - 0.5f || !touchingBigBoye) && !direction) //Check distance Down------------------dis - 0.5 for inacuracy
                    {
                        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - moveSpeed * Time.deltaTime); //Move Platform
                        // Holding the turn while BigBoye stands on the platform keeps it moving
                        // down past initY. The 0.5 margin check then freezes it until he steps
                        // off.
                        if (this.transform.position.y < initY && !touchingBigBoye) //Reset check - down until player interactes
                            direction = !direction; //Change direction
                    }
                }
            }
        }
        else //NON ACTIVE
        {
            if (type == "door")
            {
                // An inactive door slides back down to initY. Platforms simply freeze wherever
                // they are.
                if (this.transform.position.y > initY)
                {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - moveSpeed * Time.deltaTime); //Move Object
                }
            } //Dont need anything for platform as if not active, platform doesnt move - just stays
            if (type == "lightning") //If lightning type, show it
            {
                this.gameObject.GetComponentInChildren<SpriteRenderer>().enabled = true;
                this.gameObject.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.name.Equals("BigBoye")) //Only bigboye can move platform, for now
        {
            touchingBigBoye = true;
        }
    }
    private void OnCollisionExit(Collision col)
    {
        if (col.gameObject.name.Equals("BigBoye")) //Only bigboye can move platform, for now
        {
            touchingBigBoye = false;
        }
    }

    /// <summary>
    /// This is a toggle with no target state, so callers must balance their calls.
    /// </summary>
    public void Activate() //activate and deactivate it
    {
        active = !active;
    }
}
