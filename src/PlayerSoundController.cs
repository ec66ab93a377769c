using UnityEngine;
using System.Collections;

public class PlayerSoundController : MonoBehaviour {
	private AudioSource nitroInit;
	private AudioSource nitroLoop;
	private AudioSource engine;
	private AudioSource flip;
	public AudioClip nitroInitSound;
	public AudioClip nitroLoopSound;
	public AudioClip engineStartSound;
	public AudioClip engineSound;
	public AudioClip flipSound;
	public float minEnginePitch = 0.75f;
	public float maxEnginePitch = 1.25f;
	public float freeEnginePitch = 1.5f;
	
	/// <summary>
	/// Each sound gets its own child source so nitro, engine and flip can play together.
	/// </summary>
	private void Awake () {
		nitroInit = new GameObject("nitroInit").AddComponent<AudioSource>();
		nitroInit.transform.parent = transform;
		nitroInit.clip = nitroInitSound;
		nitroInit.loop = false;
		nitroInit.playOnAwake = false;
		
		nitroLoop = new GameObject("nitroLoop").AddComponent<AudioSource>();
		nitroLoop.transform.parent = transform;
		nitroLoop.clip = nitroLoopSound;
		nitroLoop.loop = true;
		nitroLoop.playOnAwake = false;
		
		engine = new GameObject("engine").AddComponent<AudioSource>();
		engine.transform.parent = transform;
		engine.clip = engineStartSound;
		engine.loop = false;
		engine.playOnAwake = false;
		
		flip = new GameObject("flip").AddComponent<AudioSource>();
		flip.transform.parent = transform;
		flip.clip = flipSound;
		flip.loop = false;
		flip.playOnAwake = false;
	}
	
	public void OnFlipOnAir() {
		flip.Play();
	}
	
	public void OnEngineStart() {
		StopCoroutine("EngineStop");
		StartCoroutine("EngineStart");
	}
	
	private IEnumerator EngineStart() {
		// A stop may have left the loop clip at volume 0, so the start clip is set up again.
		engine.clip = engineStartSound;
		engine.loop = false;
		engine.volume = 1.0f;
		engine.Play();
		// Waits for the start clip to finish before switching to the quieter looping engine sound.
		yield return new WaitForSeconds(engineStartSound.length);
		engine.clip = engineSound;
		engine.loop = true;
		engine.volume = 0.5f;
		engine.Play();
	}
	
	public void SetEngineLevel(float level) {
		// A level of 0 gives minEnginePitch and 1 gives maxEnginePitch; Lerp clamps anything
		// outside.
		engine.pitch = Mathf.Lerp(minEnginePitch, maxEnginePitch, level);
	}
	
	public void SetEngineFree() {
		engine.pitch = freeEnginePitch;
	}

	public void OnEngineStop() {
		// A start still waiting for its clip would otherwise bring the loop back after the stop.
		StopCoroutine("EngineStart");
		StartCoroutine("EngineStop");
	}

	private IEnumerator EngineStop() {
		// Fades out over about two seconds from the loop volume of 0.5.
		while (engine.volume > 0) {
			engine.volume -= Time.deltaTime;
			yield return 0;
		}
		engine.Stop();
	}
	
	public void OnStartNitro() {
		// A fade still running from the last nitro would cut this one off; volumes are reset on
		// each start because NitroStop leaves the loop at zero.
		StopCoroutine("NitroStop");
		nitroInit.volume = 1.0f;
		nitroInit.Play();
		nitroLoop.volume = 0.5f;
		nitroLoop.Play();
	}
	
	public void OnEndNitro() {
		StartCoroutine("NitroStop");
	}
	
	private IEnumerator NitroStop() {
		while (nitroLoop.volume > 0) {
			nitroLoop.volume -= Time.deltaTime;
			yield return 0;
		}
		nitroLoop.Stop();
	}
}
