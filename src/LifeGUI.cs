/*
 * Each frame shows the first car's relative life as a percentage rounded up, e.g. 0.123 gives
 * "13%". It tints the text white at full life, redder as life drops and bluer above full.
 */
using UnityEngine;

public class LifeGUI : MonoBehaviour
{
    SinglePlayerRaceControl sprc;
    // Use this for initialization
    void Start()
    {
        sprc = SinglePlayerRaceControl.instance;
    }

    // Update is called once per frame
    void Update()
    {
        SpriteText text = gameObject.GetComponent<SpriteText>();

        if ( sprc.cars != null && sprc.cars.Length > 0 )
        {
            float life = sprc.cars[0].GetComponent<Destructible>().GetRelativeLife();
            text.Text = Mathf.CeilToInt( life * 100 ).ToString() + "%";

            // Above 1, red and green are ((4 - life) / 3)^2, e.g. 2.5 gives 0.25 for light blue.
            // Below, they are life^2, e.g. 0.5 gives 0.25 for red. At exactly 1 the text is white.
            if ( life > 1.0f )
            {
                float colorComponent = ( 4 - life ) / 3;
                colorComponent *= colorComponent;
                text.SetColor( new Color( colorComponent, colorComponent, 1, 1 ) );
            }
            else
            {
                float colorComponent = life * life;
                text.SetColor( new Color( 1, colorComponent, colorComponent, 1 ) );
            }
        }
    }
}
