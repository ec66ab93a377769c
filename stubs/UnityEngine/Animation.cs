// Stand-in for the Unity 3.5 engine (UnityEngine): Animation, AnimationState, AnimationClip; nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; private set; }

        public static AnimationClip Create(string name, float length) => new AnimationClip { name = name, length = length };
    }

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
        float startTime;

        // Plays until Stop, or until the clip's length has passed in game time when it has a clip.
        public bool isPlaying => playing && (clip == null || Time.time - startTime < clip.length);

        // A state is made on first use of its name.
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }

        public void Rewind()
        {
            startTime = Time.time;
            foreach (AnimationState s in states.Values) s.time = 0f;
        }

        public void Sample() { }
    }
}
