// Stand-in for the Unity 3.5 engine (UnityEngine): Rect (screen rectangle); the GUI stand-in places nothing, so it keeps no values.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }
}
