/*
 * Pushes a rock on request: startRolling and startFloating set a flag and free rotation, and
 * Update adds force every frame while RockRaycaster reports grounded. The matching stop method
 * clears the flag, zeroes velocity and freezes rotation. If both flags are set, only horizontal
 * force applies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RockPhysicController : MonoBehaviour
{
    public Rigidbody rb;
    public RockRaycaster rockRaycaster;

    private bool addHorizontalForce;
    private bool addVerticalForce;
    private int forceDirection;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (addHorizontalForce || addVerticalForce)
        {
            //check if the rock is grounded
            if (rockRaycaster.isGrounded())
            {
                Debug.Log("add force to the rock");

                if (addHorizontalForce)
                {
                    // A fixed 100 units each frame, not scaled by frame time, along
                    // forceDirection.
                    rb.AddForce(new Vector3(100 * forceDirection, 0, 0), ForceMode.Force);
                }
                else if (addVerticalForce)
                {
                    // Above speed 4 the x velocity is set to 3 times its normalized share, keeping
                    // y and z; otherwise the rock is pushed up with 500.
                    if (rb.velocity.magnitude > 4)
                    {
                        rb.velocity = new Vector3((rb.velocity.normalized * 3).x, rb.velocity.y, rb.velocity.z);
                    }
                    else
                    {
                        rb.AddForce(new Vector3(0, 500, 0), ForceMode.Force);
                    }
                }
            }
        }
    }

    public void startRolling()
    {
        addHorizontalForce = true;
        // Replaces the constraints, so only z position is frozen and the rock can rotate.
        rb.constraints = RigidbodyConstraints.FreezePositionZ;
        
        //scegliamo la direzione da dare alla roccia
        var target = GameObject.Find("Player").transform.position;
        var xDelta = target.x - this.transform.position.x;
        // Pushes away from the object named Player: rock at x 2 and player at x 5 gives xDelta 3
        // and direction -1; equal x gives +1.
        if (xDelta <= 0)
        {
            forceDirection = 1;
        }
        else
        {
            forceDirection = -1;
        }

        Debug.Log("xDelta: " + xDelta);
    }
    public void stopRolling()
    {
        addHorizontalForce = false;
        rb.velocity = new Vector3(0, 0, 0);
        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }
    public void startFloating()
    {
        addVerticalForce = true;
        rb.constraints = RigidbodyConstraints.FreezePositionZ;
    }
    public void stopFloating()
    {
        addVerticalForce = false;
        rb.velocity = new Vector3(0, 0, 0);
        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }
}
