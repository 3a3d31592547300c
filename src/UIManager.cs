using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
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
    /// Loads the scene whose name is passed in, for example from a UI button event. That scene must
    /// be in the build settings.
    /// </summary>
    public void StartLevel(string MainLevel)
    {
        SceneManager.LoadScene(MainLevel);
    }


    public void ExitGame()
    {
        Application.Quit();
    }

}
