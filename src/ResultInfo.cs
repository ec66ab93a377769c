/*
 * Plain data for one race's outcome: placement, time, destruction and flip counts, money per
 * source, and a flag for boss races.
 */
using UnityEngine;

public class ResultInfo : MonoBehaviour {
	
	public int raceNumber;
	public long raceTime;
	public int racePosition;
	
	public int carsDestroyed;
	public int flipsDone;
	
	public int moneyPosition;
	public int moneyCarDestroyed;
	public int moneyFlipsDone;
	public int moneyCollected;
	
	public bool isRunningAgainstBoss;
	
	public int BigCarsDestroyed;
	public int SmallCarsDestroyed;
	public int MediumCarsDestroyed;
}
