// Stand-in for the Unity 3.5 engine (UnityEngine): AudioSource and AudioClip; playback is only timed, not heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        /// <summary>
        /// This stub never acts on this flag, so nothing plays until Play(); Unity starts the clip
        /// when the object becomes active.
        /// </summary>
        public bool playOnAwake = true;

        bool playing, paused;
        float startTime, pausedAt;

        // Playing from Play() until Stop/Pause, or until the clip's length has passed in game time (unless looping).
        public bool isPlaying =>
            playing && !paused && clip != null &&
            (loop || (Time.time - startTime) * System.Math.Abs(pitch) < clip.length);

        public void Play()
        {
            if (paused) startTime = Time.time - pausedAt;
            else startTime = Time.time;
            playing = true;
            paused = false;
        }

        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Time.time - startTime;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip != null ? clip.length : 0f);
        }
    }
}
