using UnityEngine;

/// <summary>
/// Holds two inspector flags, powerA and powerB, with no behaviour of its own.
/// </summary>
public class PlayerPower : MonoBehaviour
{
    public bool powerA;
    public bool powerB;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
