using UnityEngine;
using UnityEngine.SceneManagement;

public class GameScript : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Any held key loads the next scene in build order.
        if(Input.anyKey)
        {
            Debug.Log("play");
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex+1);
        }
    }

   
}
