using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One script serves three kinds of switch chosen by the type string: "button", "pressure" or
/// "node". Any other value does nothing.
/// </summary>
public class ButtonController : MonoBehaviour
{
    public int ID; //What ID this button has;
    private bool active; //Button is switched on or off by default;
    private bool touchingPlayer; //See if player is touching button;
    private bool canFlip; //See if button can be flipped or not;
    public bool autoClose; //Closes the first door that was opened;

    public string type; //button, pressure, node
    public KeyCode interact;

    private List<GameObject> interactables = new List<GameObject>();

    private Animator anim;
    private GameObject cam;

    public ParticleSystem electric;

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main.gameObject;
        active = false;
        touchingPlayer = false;
        canFlip = true;

        // Collects every tagged object whose ID matches, including other ButtonControllers sharing
        // the same ID, and this button itself if it carries the tag. Objects spawned later are
        // never picked up.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("InteractiveObject"); //Get all the platforms
        foreach (GameObject b in objs)
        {
            if (b.GetComponent<InteractiveObjectController>()) //Check if an interactive object (currently platform or door for future uses)
            {
                if(b.GetComponent<InteractiveObjectController>().buttonID == ID) //Compare buttons to see button id match
                {
                    interactables.Add(b); //Add to the list of interactives
                }
            }
            if (b.GetComponent<ButtonController>())
            {
                if (b.GetComponent<ButtonController>().ID == ID) //Compare buttons to see button id match
                {
                    interactables.Add(b); //Add to the list of interactives
                }
            }
        }

        // Requires a child at index 0 that has an Animator, or Start throws.
        anim = this.transform.GetChild(0).GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the robot named LilBoye can press a button. The one-second-plus lockout stops a
        // held or repeated key from toggling it several times.
        if(Input.GetKeyDown(interact) && touchingPlayer && canFlip && bot1Active() && type == "button") //Button
        {
            Flip();
            active = !active;
            canFlip = false; //To avoid multiple flips in quick time
            Invoke("AllowFlip", 1.1f);
        }
        // Nodes respond only to ZappyBoye, have no cooldown and never change active.
        if (Input.GetKeyDown(interact) && touchingPlayer && bot3Active() && type == "node") //Node
        {
            Flip();
        }
    }

    public void ButtonFlip()
    {
        if(type == "button") //If its for button
        {
            anim.SetTrigger("ButtonFlip");
        }

        if (type == "pressure") //If its for pressure
        {
            anim.SetTrigger("ButtonFlip");
        }

        if (type == "node") //If its for node
        {
            Instantiate(electric, this.transform.position, Quaternion.identity);
            
        }
    }
    /// <summary>
    /// Both branches do the same thing: every linked object is toggled, never set to a fixed state.
    /// Linked objects therefore stay in step only if every toggle reaches every one of them.
    /// </summary>
    private void Flip() //switch door/platforms positions
    {
        ButtonFlip();
        if (!active) //Deactivate object - when button
        {
            foreach (GameObject item in interactables)
            {
                if (item.GetComponent<InteractiveObjectController>()) //Check for object
                {
                    item.GetComponent<InteractiveObjectController>().Activate(); //Flip/Deactivate if not toggled
                }
                if (item.GetComponent<ButtonController>()) //Check for object
                {
                    item.GetComponent<ButtonController>().ButtonFlip(); //Flip/Deactivate if not toggled
                }
            }
        }
        else //Activate object - when button
        {
            foreach (GameObject item in interactables)
            {
                if (item.GetComponent<InteractiveObjectController>()) //Check for object
                {
                    item.GetComponent<InteractiveObjectController>().Activate(); //Flip/Activate if not toggled
                }
                if (item.GetComponent<ButtonController>()) //Check for object
                {
                    item.GetComponent<ButtonController>().ButtonFlip(); //Flip/Deactivate if not toggled
                }
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("LightningPlayer"))
        {
            touchingPlayer = true;

            // Only BigBoye presses a pressure plate, and leaving it toggles again. Enter and exit
            // must stay paired or the linked objects end up inverted.
            if (col.gameObject.name.Equals("BigBoye") && type == "pressure")
            {
                active = true;
                Flip();
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if(col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("LightningPlayer"))
        {
            touchingPlayer = false;

            if (col.gameObject.name.Equals("BigBoye") && type == "pressure")
            {
                active = false;
                Flip();
            }
        }
    }

    private bool bot1Active()
    {
        // Matches the camera's focus by GameObject name, so renaming a robot breaks its ability.
        if(cam.GetComponent<CameraController>().player.name.Equals("LilBoye"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    private bool bot3Active()
    {
        if (cam.GetComponent<CameraController>().player.name.Equals("ZappyBoye"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// With autoClose set, the toggle is undone once the lockout ends, making the button a timed
    /// pulse.
    /// </summary>
    private void AllowFlip()
    {
        canFlip = true;
        if(autoClose)
            Flip();
    }
}
