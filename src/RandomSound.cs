using UnityEngine;

public class RandomSound : MonoBehaviour {
	
	public AudioClip[] sounds;
	// Use this for initialization
	void Start () {
		// Range with ints excludes the max; sounds must be non-empty and an AudioSource attached.
		// Only the clip is set, not played.
		this.audio.clip = sounds[Random.Range(0,sounds.Length)];
	}
	
}
