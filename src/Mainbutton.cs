/*
 * Menu button handlers: PlayGame loads the scene two build indices ahead of the current one,
 * Credits the next one, and ExitGame quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Mainbutton : MonoBehaviour
{
    public void PlayGame()
    {
        Debug.Log("play");
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 2);
    }
    public void ExitGame()
    {
        Debug.Log("exit");
        Application.Quit();
    }

    public void Credits()
    {
        Debug.Log("credits");
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
