// A stand-in for the Unity engine's audio namespace: src/ names it and uses nothing in it.
namespace UnityEngine.Audio
{
}
