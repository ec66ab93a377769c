using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shot of a cutscene. Start resets the time scale, plays anim and collects the PackedSprites
/// under the same root. A controller then calls UpdateColors and UpdateAudio each frame, which
/// count Duration and each clip's start delay down. Stop deactivates the shot and removes this
/// component.
/// </summary>
public class Take : MonoBehaviour
{
	/// <summary>
	/// A clip with a start delay, a volume and a play length; a negative length means the whole
	/// clip.
	/// </summary>
	[System.Serializable]
	public class AudioTime
	{
		public AudioClip audio;
		public float startTime;
		public float audioLevel = 1.0f;
		public float duration = -1;
	}

	private List<PackedSprite> images;
	public float Duration;
	public bool StartFromBegining;
	public Animation anim;
	public List<AudioTime> AudioList;
	
	// Use this for initialization
	void Start ()
	{
		Time.timeScale = 1f;
		anim.Play();

		images = new List<PackedSprite>();
		PackedSprite[] sprites = FindObjectsOfType(typeof(PackedSprite)) as PackedSprite[];
		foreach(PackedSprite sprite in sprites)
		{
			// Only sprites under this shot's root are refreshed.
			if(sprite.transform.root == transform.root)
			{
				images.Add(sprite);
			}
		}

	}
	
	public void Stop()
	{
		gameObject.SetActiveRecursively(false);
		Destroy (this);
	}
	
	public void UpdateColors()
	{
		foreach(PackedSprite image in images)
		{
			image.SetColor( image.color );
		}
		
		// Duration only advances while a controller keeps calling this.
		Duration -= Time.deltaTime;
	}

	public void UpdateAudio()
	{
		for(int i=0; i<AudioList.Count; i++)
		{
			if(AudioList[i] != null)
			{
				AudioList[i].startTime -= Time.deltaTime;
				if(AudioList[i].startTime <= 0)
				{
					PlayAudioClip( AudioList[i].audio , Vector3.zero , AudioList[i].audioLevel , AudioList[i].duration );
					// Entries become null once played, so each clip plays once while the list
					// keeps its indices.
					AudioList[i] = null;
				}
			}
		}
	}
	
	/// <summary>Play some audio.</summary>
	private static void PlayAudioClip(AudioClip clip, Vector3 position, float volume, float duration)
	{
		// A temporary object is made for each clip and destroyed after the clip length or the
		// given duration.
		GameObject location = new GameObject(clip.name);
		location.transform.position = position;
 
		AudioSource asource = (AudioSource)location.AddComponent(typeof(AudioSource));
		asource.clip = clip;
		asource.volume = volume;
		asource.Play();
		if(duration<0)
			GameObject.Destroy(location, clip.length);
		else
			GameObject.Destroy(location, duration);
	}
}
