using UnityEngine;



/*
 * Speed entry class
 */
[System.Serializable]
public class SpeedUpgradeEntry
{
	//Top speed
	public float topSpeed;
	/// <summary>
	/// Fills CarControlNoTorque.topSpeedFullTorque, the speed at which the thrust curve begins to
	/// fall off.
	/// </summary>
	public float topSpeedFullTorque;
	
	//acceleration
	public float acceleration;
	
	public int cost; //value in coins

}

/*
 * Boost entry class
 */
[System.Serializable]
public class BoostUpgradeEntry
{
   //Boost speed attributes	
	public float boostForce;
   	/// <summary>
   	/// Flip nitro elsewhere is timed by boostTimePerFlip; this value is only data here.
   	/// </summary>
   	public float boostDuration;
	
	public int cost; //value in coins
	
}

[System.Serializable]
public class HealthUpgradeEntry
{	
	/// <summary>
	/// Max health granted by this upgrade level; cost is charged in coins.
	/// </summary>
	public int health;
	
	public int cost; //value in coins	
}
