// Stand-in for the Unity 3.5 engine (UnityEngine): Screen (size set by the host, default 480x320).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 480;
        public static int height { get; internal set; } = 320;
    }
}
