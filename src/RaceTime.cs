/*
 * Measures scaled game time (Time.time) from StartTimer to StopTimer. Update refreshes the value
 * while running, and StopTimer freezes it.
 */
using UnityEngine;

public class RaceTime : MonoBehaviour {
	
	private float startTime;
	private float measuredTime;
	private bool running;
	
	public void StartTimer()
	{
		running = true;
		startTime = Time.time;
	}
	
	public void StopTimer()
	{
		running = false;
		measuredTime = Time.time-startTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (running)
			measuredTime = Time.time-startTime;
	}
	
	public float GetCurrentTime()
	{
		return measuredTime;
	}
	
	/// <summary>
	/// Splits the value into minutes, seconds and milliseconds, each floored. For example, 75.5
	/// gives 1, 15 and 500, which is formatted as "01:15.500".
	/// </summary>
	public string GetFormatedTime()
	{
		int min = Mathf.FloorToInt (measuredTime / 60.0f);
		float seconds = measuredTime - (min*60);
		int sec = Mathf.FloorToInt (seconds);
		int mil = Mathf.FloorToInt ((seconds-sec)*1000);
		
		return string.Format ("{0:D2}:{1:D2}.{2:D3}",min,sec,mil);
	}
}
