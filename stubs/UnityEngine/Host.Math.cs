// Stand-in for the Unity 3.5 engine (UnityEngine): host control of the math part (random seed); the layer names LayerMask looks up.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        // Restarts UnityEngine.Random from the given seed, for repeatable runs.
        public static void Seed(int seed) { Random.rng = new System.Random(seed); }

        // Layer name -> number: the engine's built-in layers, then the project's own (as its scripts number them).
        internal static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 },
            { "Car", 8 },
        };
    }
}
