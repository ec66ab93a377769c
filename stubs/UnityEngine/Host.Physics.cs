// Stand-in for the Unity 3.5 engine (UnityEngine): the physics part's reset for Host.Reset.
namespace UnityEngine
{
    public static partial class Host
    {
        static partial void ResetPhysics() { Physics.Reset(); }
    }
}
