// A stand-in for the Unity engine's UI: an image is shown while it is enabled. There is no renderer.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }
}
