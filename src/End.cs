using UnityEngine;
using UnityEngine.SceneManagement;

public class End : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only objects tagged "Player" finish the level. A robot tagged "LightningPlayer" does not
    /// load the win screen.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            // The scene must be named Win and be included in the build settings.
            SceneManager.LoadScene("Win");
        }
    }
}
