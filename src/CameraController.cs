using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject bot1, bot2, bot3, player;
    public KeyCode one, two, three;

    // Start is called before the first frame update
    void Start()
    {
        player = bot1;
    }

    // Update is called once per frame
    void Update()
    {
        //Change Cam Focus
        if(Input.GetKeyDown(one))
        {
            player = bot1;
        }
        if (Input.GetKeyDown(two))
        {
            player = bot2;
        }
        if (Input.GetKeyDown(three))
        {
            player = bot3;
        }
        // Moves about 4% of the way toward the target each frame, so the camera eases in. The rate
        // depends on frame rate because it is not scaled by deltaTime. The camera sits 25 units in
        // front of the robot along z.
        transform.position = Vector3.Lerp(transform.position, new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z-25f), 0.04f);
    }
}
