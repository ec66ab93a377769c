/*
 * Keeps at most maxSimulatingCarCount AI cars under physics near the player and moves every other
 * AI car along recorded track points. It does this by ticking each car's fakePosition through
 * trackData. Setup must run before Setup2, and Setup2 sets running, without which Update does
 * nothing. Each Update first takes a per-car modifier factor from the car's distance to its aim
 * point near the player. It then switches off cars that are too far away, switches on nearby cars
 * ahead of the player and then those behind. Last, it either adjusts a simulated car's ability or
 * advances a non-simulated car along the track.
 */
using UnityEngine;

[System.Serializable]
public class DirectorAIData
{
	/// <summary>
	/// Per-car state shared between Setup, Setup2 and Update; fakePosition is the car's place in
	/// trackData while it is not simulated.
	/// </summary>
	public InputDirectorDriverAI driverAI;
	public Transform carTransform;
	
	public bool isSimulating;
	public float originalAbilityFactor;
	
	public TrackSimulatedPosition fakePosition = new TrackSimulatedPosition();

	public float speedFactorNotSimulating = 1.0f;
	/// <summary>
	/// Ranges over -1..1 and is positive when the car is behind its aim point, so it speeds the car
	/// up or lowers its ability.
	/// </summary>
	public float currentModifiersFactor;
	
	public float maxSpeedModifier = 0.2f;
	public float currentSpeedModifier = 1.0f;
	
	public AnimationCurve aimingPointOffsetToPlayer = new AnimationCurve();
	public float maxAbilityModifier = 0.15f;

	public float distanceToUseMaxModifier = 100;
	
	/// <summary>
	/// Snapshot of isSimulating taken at the start of each Update, so the on and off passes in one
	/// frame use the state from before any switch.
	/// </summary>
	public bool wasSimulating;
	
	/// <summary>
	/// Becomes false once trackData.Tick reports the end of the recorded data, after which the car
	/// is never switched on again.
	/// </summary>
	public bool hasNext;
	public float timer;
	
	public bool blockedBehindPlayer;
}

public class Director : MonoBehaviour 
{
	public int currentSimulatingCarCount;
	
	public TrackData trackData;
	
	public Transform player;
	
	private float playerMaxX;
	
	public DirectorAIData[] directorAIs;
	
	public int maxSimulatingCarCount = 2;

	public float inverseDefaultSpeed = 0.02f;
	public float inverseDefaultSpeedNitro = 0.02f;
	public float inverseDefaultNoWeapon = 0.02f;
	public float trackDataDelta = 1.0f;

	public float turnOffSimulationDistance = 40;
	public float turnOnSimulationDistance = 30;
	
	/// <summary>
	/// Picks the inverse-speed constant for the race's special rule, falling back to
	/// inverseDefaultSpeed.
	/// </summary>
	public float inverseDefaultSpeedForMode
	{
		get
		{
			if(SinglePlayerRaceControl.instance.raceSettings.raceDefinition.specialRule == SpecialRule.AllNitro)
			{
				return inverseDefaultSpeedNitro;
			}
			else if(SinglePlayerRaceControl.instance.raceSettings.raceDefinition.specialRule == SpecialRule.NoWeapon)
			{
				return inverseDefaultNoWeapon;
			}
			else
			{
				return inverseDefaultSpeed;
			}
		}
	}

	private float raceStart;
	private float raceDistance;

	public bool running;
	/// <summary>
	/// cars is read one index ahead of controllers, so it must be at least one longer than
	/// controllers; cars[0] is not used here.
	/// </summary>
	public void Setup(Transform player, GameObject[] cars, EnemyCarConfig[] enemyCars, InputDirectorDriverAI[] controllers, float raceStart, float raceEnd)
	{
		this.raceStart = raceStart;
		this.raceDistance = raceEnd - raceStart;

		this.player = player;
		
		this.playerMaxX = player.position.x;
		
		directorAIs = new DirectorAIData[controllers.Length];
		
		currentSimulatingCarCount = 0;
		
		for(int i = 0; i < controllers.Length; i++)
		{
			DirectorAIData d = new DirectorAIData();
			d.driverAI = controllers[i];
			d.carTransform = cars[i+1].transform;
			// The aim offset eases from targetOffsetStart at race progress 0 to targetOffsetEnd at
			// 0.85, the point after which Update stops using it.
			d.aimingPointOffsetToPlayer = AnimationCurve.EaseInOut(0, enemyCars[i].targetOffsetStart, 0.85f, enemyCars[i].targetOffsetEnd);
			d.originalAbilityFactor = controllers[i].driverProfile.abilityFactor;
			
			// Example: topSpeed 50, inverse constant 0.02 and speedSimulationFactor 1 give a
			// replay speed factor of 1.0.
			d.speedFactorNotSimulating = d.carTransform.GetComponent<CarSetupNoTorque>().topSpeed * inverseDefaultSpeedForMode * enemyCars[i].speedSimulationFactor;
			
			d.timer = 0;
			
			directorAIs[i] = d;
		}
	}
	
	public void Setup2()
	{
		for(int i = 0; i < directorAIs.Length; i++)
		{
			DirectorAIData d = directorAIs[i];
			
			d.hasNext = true;
			
			// Only the last maxSimulatingCarCount entries start simulated; with 5 AIs and a max of
			// 2, indices 3 and 4 simulate.
			if(i >= directorAIs.Length - maxSimulatingCarCount)
			{
				d.isSimulating = true;
				
				currentSimulatingCarCount++;
			}
			else
			{
				d.isSimulating = false;
				d.driverAI.SetSimulationDisabled();
				
				// A non-simulated car is snapped onto the nearest recorded track point so its
				// replay starts from where it stands.
				d.fakePosition = trackData.GetBestTrackPoint(null, d.carTransform.position);
				
				d.carTransform.position = trackData.GetTrackPoint(d.fakePosition).position;
				d.currentSpeedModifier = d.speedFactorNotSimulating;
			}
		}
		
		running = true;
	}
	
	void Update()
	{
		if(!running)
		{
			return;
		}

		playerMaxX = Mathf.Max(playerMaxX, player.position.x);

		// Example: raceStart 0, raceEnd 1000 and player x 425 give 0.425.
		float playerPos0To1 = (player.position.x - raceStart) / raceDistance;

		for(int i = directorAIs.Length - 1; i >= 0; i--)
		{
			DirectorAIData d = directorAIs[i];
			
			if(playerPos0To1 < 0.85f && d.carTransform != null)
			{
				// Example: player x 200, curve offset 10 and car x 160 give diffX -50, and
				// -(-50)/100 yields a factor of 0.5.
				float diffX = d.carTransform.position.x - (player.position.x + d.aimingPointOffsetToPlayer.Evaluate(playerPos0To1));
				
				d.currentModifiersFactor = Mathf.Clamp(-diffX / d.distanceToUseMaxModifier, -1, 1);
			}
			else
			{
				// Past 85% of the race, or once the car is gone, the modifier factor keeps its
				// last value.
				d.driverAI.denyAgressiveTail = true;
			}
			d.wasSimulating = d.isSimulating;
			d.blockedBehindPlayer = false;
		}

		for(int i = directorAIs.Length - 1; i >= 0; i--)
		{
			DirectorAIData d = directorAIs[i];
			
			if(d.wasSimulating)
			{
				if(d.carTransform == null)
				{
					// A destroyed car only frees its slot and is skipped by the later passes.
					d.isSimulating = false;	
					currentSimulatingCarCount--;

				}
				else if(Mathf.Abs(d.carTransform.position.x - player.position.x) > turnOffSimulationDistance)
				{
					d.isSimulating = false;
					currentSimulatingCarCount--;
					
					d.driverAI.SetSimulationDisabled();
					
					d.fakePosition = trackData.GetBestTrackPoint(null, d.carTransform.position);
					
					// The replay speed starts from the ratio of the car's own x velocity to the
					// recorded one; for example 12 over 20 gives 0.6, clamped to 0..1.
					d.currentSpeedModifier = Mathf.Clamp(Mathf.Abs(d.carTransform.rigidbody.velocity.x / trackData.GetTrackPoint(d.fakePosition).velocity.x), 0, 1);
				}
			}
		}

		for(int i = directorAIs.Length - 1; i >= 0; i--)
		{
			DirectorAIData d = directorAIs[i];
			
			if(!d.wasSimulating && d.hasNext && d.carTransform != null)
			{
				// Pass for cars ahead of the farthest x the player has reached, walked from the
				// last index down.
				if(Mathf.Abs(d.carTransform.position.x - player.position.x) < turnOnSimulationDistance)
				{
					if(d.carTransform.position.x > playerMaxX)
					{
						if(currentSimulatingCarCount >= maxSimulatingCarCount)
						{
							// With no free slot, a car ahead is pushed forward along the track
							// until it is outside turnOnSimulationDistance or the data ends.
							while(d.hasNext && Mathf.Abs(d.carTransform.position.x - player.position.x) < turnOnSimulationDistance)
							{
								d.hasNext = trackData.Tick(d.fakePosition);
								
								d.carTransform.position = trackData.GetTrackPoint(d.fakePosition).position;
							}
						}
						else
						{
							d.timer = 0;
							
							d.isSimulating = true;
							
							TrackPoint trackPoint = trackData.GetTrackPoint(d.fakePosition);
							
							// Physics resumes at the recorded velocity scaled by the car's replay
							// factor and at the recorded angle.
							d.driverAI.SetSimulationEnabled(trackPoint.velocity * d.speedFactorNotSimulating, trackPoint.angle);
							
							currentSimulatingCarCount++;
						}
					}
				}
			}
		}
		
		for(int i = 0; i < directorAIs.Length; i++)
		{
			DirectorAIData d = directorAIs[i];
			
			if(!d.wasSimulating && d.hasNext && d.carTransform != null)
			{
				if(Mathf.Abs(d.carTransform.position.x - player.position.x) < turnOnSimulationDistance)
				{
					// Pass for cars behind playerMaxX, walked from index 0 up, so cars ahead get
					// free slots first.
					if(d.carTransform.position.x < playerMaxX)
					{
						if(currentSimulatingCarCount >= maxSimulatingCarCount)
						{
							// A blocked car is frozen for this frame, because the final pass skips
							// advancing it.
							d.blockedBehindPlayer = true;
						}
						else
						{
							d.timer = 0;
							
							d.isSimulating = true;
							
							TrackPoint trackPoint = trackData.GetTrackPoint(d.fakePosition);
							
							d.driverAI.SetSimulationEnabled(trackPoint.velocity * d.speedFactorNotSimulating, trackPoint.angle);
							
							currentSimulatingCarCount++;
						}
					}
				}
			}
		}

		for(int i = 0; i < directorAIs.Length; i++)
		{
			DirectorAIData d = directorAIs[i];
			
			if(d.isSimulating)
			{
				// Example: original ability 1.0, maxAbilityModifier 0.15 and factor 0.5 give
				// 1.075.
				d.driverAI.driverProfile.abilityFactor = (d.originalAbilityFactor + d.maxAbilityModifier * d.currentModifiersFactor);
			}
			else if(d.carTransform != null && !d.blockedBehindPlayer)
			{
				// The replay speed eases toward its target by at most 0.3 per second, which avoids
				// jumps.
				d.currentSpeedModifier = Mathf.MoveTowards(d.currentSpeedModifier,  d.speedFactorNotSimulating + d.maxSpeedModifier * d.currentModifiersFactor, 0.3f * Time.deltaTime );
				
				// The timer counts track steps scaled by speed; with trackDataDelta 1, a modifier
				// of 1.2 over 2 seconds yields two ticks and leaves 0.4.
				d.timer += Time.deltaTime * d.currentSpeedModifier;
				
				if(d.timer >= trackDataDelta)
				{
					while(d.timer >= trackDataDelta)
					{
						d.timer -= trackDataDelta;
						d.hasNext = trackData.Tick(d.fakePosition);
					}
					
					// The position is written once, after all ticks due this frame.
					d.carTransform.position = trackData.GetTrackPoint(d.fakePosition).position;
				}
			}
		}
	}
}
