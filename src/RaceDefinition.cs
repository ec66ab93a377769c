/*
 * Describes one race, with its track, opponents, special rule and prize money, as a component that
 * GameProgression copies with Instantiate. GetMoneyForPlace turns a finishing place into prize
 * money according to the rule. CalculateRandomParameters gives a DriverProfile to each opponent
 * still marked for a random AI config, then clears that flag so a later call leaves it alone.
 */
using UnityEngine;

public class RaceDefinition : MonoBehaviour
{	
	public const float AI_VARIATION_IN_ABILITIES = 0.2f;
	
	public GameObject buttonPrefab;
	public SpecialRule specialRule = SpecialRule.None; 	
	public int specialRuleIndex = 0; // index of random weapon or car
	public EnemyCarConfig[] enemies;
	
	[HideInInspector]
	public int bossIndex = -1; // -1 means no boss
	
	public int racesWonRequired = 10;
	public int difficultyLevel = 1;
	public int firstPlaceMoney = 1000;
	public int levelIndex = -1; // Same index of game progression maps
	
	public int GetMoneyForPlace(int place)
	{
		if (specialRule == SpecialRule.WinnerTakesAll)
		{
			// Winner Takes All pays double to first place and nothing to anyone else; for example,
			// 1000 becomes 2000.
			return (place==0) ? 2*firstPlaceMoney : 0;
		}
		else if (specialRule == SpecialRule.BonusTrack)
			return 0; //Race for Score
		
		int r = 0;
		// Places are zero-based, so with 1000 they pay 1000, 750, 500, 250 and 125, and any other
		// place pays 0. Integer division rounds down, so 1001/8 gives 125.
		switch (place)
		{
		case 0: r = firstPlaceMoney; break;
		case 1: r = firstPlaceMoney*3/4; break;
		case 2: r = firstPlaceMoney/2;  break;
		case 3: r = firstPlaceMoney/4;  break;
		case 4: r = firstPlaceMoney/8;  break;
		}
		return r;
	}
	
	public void CalculateRandomParameters()
	{
		if (specialRule == SpecialRule.BonusTrack)
		{
			foreach (EnemyCarConfig ec in enemies)
			{
				if (ec.useRandomAIConfig)
				{
					ec.useRandomAIConfig = false;
			
					DriverProfile d = new DriverProfile();
					// Every bonus-track opponent gets the same fixed profile: ability 2, fully
					// cautious, and targeting only the player.
					d.aimAbility = 2;
					d.drivingAbility = 2;
					d.pathingAbility = 2;
					
					d.aggressive = 0;
					d.cautious = 1;
					
					d.abilityFactor = 1;
					
					d.safeDrive = true;
					
					d.saveAmmoTarget = 0;
					d.saveBoostTarget = 0;
					
					d.targetPlayerOnly = true;
			
			
					ec.startingAIProfile = d;
				}
			}
		}
		else
		{
			foreach (EnemyCarConfig ec in enemies)
			{
				if (ec.useRandomAIConfig)
				{
					ec.useRandomAIConfig = false;
			
					DriverProfile d = new DriverProfile();
					d.aimAbility = 1;
					d.drivingAbility = 1;
					d.pathingAbility = 1;
					// Each adjustment moves up to 0.2 from one ability to another. The three
					// abilities therefore always sum to 3, and each stays between 0.6 and 1.4.
					float adjust = AI_VARIATION_IN_ABILITIES * Random.Range(-1f, 1f);
					d.aimAbility += adjust;
					d.drivingAbility -= adjust;
					adjust = AI_VARIATION_IN_ABILITIES * Random.Range(-1f, 1f);
					d.drivingAbility += adjust;
					d.pathingAbility -= adjust;
					adjust = AI_VARIATION_IN_ABILITIES * Random.Range(-1f, 1f);
					d.pathingAbility += adjust;
					d.aimAbility -= adjust;
					d.abilityFactor = Random.Range(ec.randomStartingAIMinAbility, ec.randomStartingAIMaxAbility);
					d.aggressive = Random.value;
					d.cautious = Random.value;
					ec.startingAIProfile = d;
				}
			}
		}
	}
}
