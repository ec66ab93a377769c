/*
 * Tracks whether a Flurry video ad is available. A persistent FlurryListener polls it every frame
 * and also pays the video reward. In the macOS editor, availability becomes true after ten seconds
 * in the level; on other platforms the plugin is asked.
 */
using System;
using UnityEngine;

public class IntegrationFlurry
{
	private static bool isVideoAvailable = false;
	
	private static FlurryListener listener = null;
	
	private static bool initd = false;
	
	public static void Init()
	{
		if (initd) return;
		initd = true;
	}
	
	public static void Update()
	{
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			isVideoAvailable = Time.timeSinceLevelLoad > 10f;
		}
		else
		{
			isVideoAvailable = FlurryPlugin.IsVideoAdAvailable();	
		}
	}
	
	public static bool IsVideoAvailable()
	{
		return isVideoAvailable;
	}
	
	public static void PlayVideo()
	{
	}
	
	public static bool IsVideoPlaying()
	{
		return false;
	}
}

class FlurryListener : MonoBehaviour
{
	public bool isPlaying = false;
	
	void Awake()
	{
		isPlaying = false;
		// Survives scene loads, so polling and the reward callback continue across levels.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		IntegrationFlurry.Update();
	}


	void CanvasWillDisplay()
	{
	}
	
	void CanvasWillClose()
	{
	}
	
	void TakeOverWillDisplay()
	{
		isPlaying = true;
	}
	
	void TakeOverWillClose()
	{
		isPlaying = false;
	}
	
	void VideoDidNotFinish()
	{
	}
	
	void VideoDidFinish()
	{
		// Each finished video adds COINS_PER_APP_FLURRY_VIDEO to the player's money.
		Money.Instance.UpdateMoney(GlobalVars.COINS_PER_APP_FLURRY_VIDEO);
	}
}
