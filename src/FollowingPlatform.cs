using UnityEngine;

/// <summary>
/// Each frame the y is set to the followed point's y plus offset. x and z stay where they are.
/// </summary>
public class FollowingPlatform : MonoBehaviour
{
    public Transform pointToFollow;
    public GameObject targetObject;
    public float offset;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // With no point assigned, the platform stays where it is.
        if (pointToFollow == null)
        {
            return;
        }

        transform.position = new Vector3(
            transform.position.x,
            pointToFollow.position.y + offset,
            transform.position.z
        );
    }
}
