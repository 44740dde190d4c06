/*
 * Door that passes its required key count numk to the player at Start and, on any collision, loads
 * build index 0 once the player's keys reach numk.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevelController : MonoBehaviour
{
    public int numk;
    public GameObject player;

    void Start()
    {
        player.GetComponent<PlayerInputController>().setKeyPorta(numk);
    }
    void Update()
    {
    }
    void OnCollisionEnter(Collision collision)
    {
        Debug.Log(collision.collider.name);
        int key = player.GetComponent<PlayerInputController>().getNumKey();
        int result = numk - key;
        if (result <= 0)
        {
            SceneManager.LoadScene(0);
        }
    }
}
