using UnityEngine;

/// <summary>
/// The race chosen in the garage, kept across the load of the race scene.
/// </summary>
public class RaceSettings : MonoBehaviour
{
	[System.Serializable]
	public class PlayerCar
	{
		public string name;
		public CarData carData;
	}
	
	public static RaceSettings Instance = null;
	
	public RaceDefinition raceDefinition;
	public PlayerCar playerCar = new PlayerCar();
	
	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		LoadScreen.DontDestroy(gameObject);
	}
	
	/// <summary>
	/// The definition is a copy made in the garage scene, so it is kept alive with the settings.
	/// </summary>
	public void SetRaceDefinition(RaceDefinition definition)
	{
		raceDefinition = definition;
		if (definition != null)
		{
			LoadScreen.DontDestroy(definition.gameObject);
		}
	}
}
