/*
 * Plays background music through one looping AudioSource that every BGMControl shares, on a
 * GameObject passed to LoadScreen.DontDestroy. Each instance checks once a second that its own
 * clip is playing and restarts it if not. Update eases the shared volume toward targetVolume.
 */
using UnityEngine;

public class BGMControl : MonoBehaviour {
	
	public AudioClip music;
	public AudioClip racingEnd;
	public bool finished;
	public float targetVolume = 1.0f;
	public static AudioSource sharedAudioSource = null;
	
	// Use this for initialization
	void Start () {
		if(sharedAudioSource==null)
		{
			GameObject bgm = new GameObject("BGM");
			LoadScreen.DontDestroy(bgm);
			sharedAudioSource = bgm.AddComponent<AudioSource>();
			sharedAudioSource.loop = true;
			sharedAudioSource.volume = targetVolume;
		}
		Check();
		InvokeRepeating("Check", 1.0f, 1.0f);
	}
	
	void Check()
	{
		if (sharedAudioSource.clip!=music || !sharedAudioSource.isPlaying)
		{
			sharedAudioSource.Stop();
			sharedAudioSource.clip = music;
			sharedAudioSource.Play();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (sharedAudioSource.volume != targetVolume)
		{
			// MoveTowards scaled by Time.deltaTime changes the volume by at most 1 per second, so
			// a fade from 0 to 0.65 takes 0.65 s.
			sharedAudioSource.volume = Mathf.MoveTowards(sharedAudioSource.volume, targetVolume, Time.deltaTime);
		}
	}
	
	public void Stop()
	{
		targetVolume = 0.0f;
		sharedAudioSource.volume = 0.0f;
	}
	
	public void RaceFinish()
	{
		if (racingEnd!=null)
		{
			music = racingEnd;
			targetVolume = 0.65f;
			sharedAudioSource.volume = 0.65f;
			// Called directly so the ending clip starts now rather than at the next one-second
			// Check.
			Check();	
		}
	}
}
