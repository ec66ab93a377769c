// Stand-in for the Unity 3.5 engine (UnityEngine): Animation, AnimationState, AnimationClip; nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object { }

    public class AnimationState
    {
        public bool enabled;
        public float time;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        bool playing;

        // Plays until Stop.
        public bool isPlaying => playing;

        // A state is made on first use of its name.
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        public void Rewind()
        {
            foreach (AnimationState s in states.Values) s.time = 0f;
        }

        public void Sample() { }
    }
}
