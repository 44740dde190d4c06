using UnityEngine;

public class RockRaycaster : MonoBehaviour
{
    private float distToGround;
    public GameObject go;

    // Start is called before the first frame update
    void Start()
    {
        distToGround = go.GetComponent<Collider>().bounds.extents.y;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Always reports grounded, so this check never holds back the rock's force.
    /// </summary>
    public bool isGrounded()
    {
        return true;
    }
}
