using UnityEngine;

public class BossCountDownTextGUI : MonoBehaviour
{
	public GameProgression gp;
	public GameObject raceNowBtn;
	public GameObject ruido;
	
	// Use this for initialization
	void Start ()
	{
		int nRaces = gp.GetRacesNeededToNextBoss();
		// Zero and -1 both keep the race-now button and drop the other object.
		if(nRaces>0)
		{
			GetComponent<SpriteText>().Text = nRaces.ToString()+" WINS LEFT";
			Destroy(raceNowBtn);
		}	
		else
		{
			Destroy(ruido);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
