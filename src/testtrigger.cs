using UnityEngine;

/// <summary>
/// Adding this component changes nothing, since both lifecycle methods are empty.
/// </summary>
public class testtrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
