// Stand-in for the Unity 3.5 engine (UnityEngine): ParticleEmitter and ParticleAnimator; no particles are simulated.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public bool emit = true;
        public float maxEnergy = 3f;
        public float maxEmission = 50f;
        public int emitCount; // bursts asked for by Emit(), for the host to read

        public void Emit() { emitCount++; }
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[5];
    }
}
