using UnityEngine;

public class BGC : MonoBehaviour
{
    public Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Copies only the camera's x and y each frame, so the backdrop tracks the view while z
        // stays fixed at 5 behind the scene.
        transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, 5);
    }
}
