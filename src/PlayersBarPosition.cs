using UnityEngine;

/// <summary>
/// Race progress bar: one marker per car placed between StartBar and EndBar, plus the player's
/// current place.
/// </summary>
public class PlayersBarPosition : MonoBehaviour {
    public GameObject BolaAmarela;
	public GameObject BolaVermelha;
    public Transform EndBar;
    public Transform StartBar;
	
	SinglePlayerRaceControl sprc;
	

    GameObject[] markers;

    SpriteText spriteText;
    static string[] positionsStrings = new string[]{
        "0", "1", "2", "3", "4", "5", "6", "7", "8"
    };

    void Awake()
    {
		sprc = SinglePlayerRaceControl.instance;
        markers = new GameObject[0];
        
        spriteText = GetComponentInChildren<SpriteText>();
    }

    void Update()
    {
        
		// Markers are rebuilt whenever the car count changes, including on the first frame with
		// cars, since Awake's array is empty.
		if ( sprc.cars.Length != markers.Length ) {
            markers = new GameObject[sprc.cars.Length];
            GetComponentInChildren<SpriteText>().Text = sprc.cars.Length.ToString();
			for ( int i = 0; i < sprc.cars.Length; i++ ) {
				// Index 0 is always the player; in a boss race index 1 gets the red marker.
				if ( i == 0 ) // player
					markers[i] = transform.FindChild("BolaAzul").gameObject;
                else if (i == 1 && sprc.raceSettings != null && sprc.raceSettings.raceDefinition.specialRule == SpecialRule.BossRace)
                {
                    markers[i] = (GameObject)Object.Instantiate(BolaVermelha);
                    markers[i].transform.parent = transform;
                }
				else {
					markers[i] = (GameObject)Object.Instantiate(BolaAmarela);
					markers[i].transform.parent = transform;
				}
			}
		}
		// The race-control object's x offset from the start is the full race length each car's
		// progress is measured against.
		float raceLength = sprc.transform.position.x - sprc.startPosition.x;
        float barLength = EndBar.position.x - StartBar.position.x;
		for ( int i = 0; i < sprc.cars.Length; i++ ) 
        {
			if ( sprc.cars[i] == null )
            {
				if ( markers[i] != null ) {
                    // A car that is gone leaves its marker lowered by 0.2 and no longer moved.
                    markers[i].transform.position -= new Vector3(0, 0.2f, 0);
                    markers[i] = null;
                }
                continue;
            }
			float carDistance = sprc.cars[i].transform.position.x-sprc.startPosition.x;
            // Progress is clamped to 0..1, so a car behind the start or past the finish stays at
            // an end of the bar; for example carDistance 50 over raceLength 200 puts it a quarter of
            // the way along.
            float progress = carDistance / raceLength; 
            if (progress < 0)
                progress = 0;
            if (progress > 1)
                progress = 1;

            float barOffset = progress * barLength;
			if ( i == 0 ) // player
				markers[i].transform.position = StartBar.position + new Vector3(barOffset, 0, 0);
			else 
				markers[i].transform.position = StartBar.position + new Vector3(barOffset, 0, -1+0.1f*i);
		}
		if ( !sprc.IsRunning() )
			return;
		// The player's place is 1 plus the opponents further along in x; with 8 opponents ahead it
		// reaches 9, past the end of positionsStrings.
		int playerPos = 1;
		for ( int i = 1; i < markers.Length; i++ ) {
			if ( sprc.cars[i] == null )
				continue;
			if ( sprc.cars[i].transform.position.x > sprc.cars[0].transform.position.x )
				playerPos++;
		}
        spriteText.Text = positionsStrings[playerPos];
    }
}
