// Stand-in for the Unity 3.5 engine (UnityEngine): Random, drawn from one generator the host can reseed (Host.Seed).
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random rng = new System.Random();

        // Integer range: max is excluded.
        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

        // Float range: both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static float value { get { return (float)rng.NextDouble(); } }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float r = Mathf.Sqrt(value), a = value * 2f * Mathf.PI;
                return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a));
            }
        }
    }
}
