/*
 * Shows a flip message in the attached GUIText and hides it after messageDuration seconds. OnFlip
 * sets the text from the flip count and restarts the timer, and Update counts it down.
 */
using UnityEngine;

[RequireComponent( typeof( GUIText ) )]
public class FlipGUI : MonoBehaviour
{
    public float messageDuration = 1.0f;
    private float timeLeft;

    void Update()
    {
        // When timeLeft reaches zero the text is hidden, and the timer stays idle until the next
        // OnFlip.
        if ( timeLeft > 0.0f )
        {
            timeLeft -= Time.deltaTime;
            if ( timeLeft <= 0.0f )
            {
                guiText.renderer.enabled = false;
            }
        }
    }

    public void OnFlip( int flipOrdinal )
    {
        // Counts 1 to 3 get their own wording; 0, negatives and anything above 3 fall to the
        // default.
        switch ( flipOrdinal )
        {
            case 1:
                {
                    guiText.text = "FLIP!";
                    break;
                }
            case 2:
                {
                    guiText.text = "DOUBLE FLIP!!";
                    break;
                }
            case 3:
                {
                    guiText.text = "TRIPLE FLIP!!!";
                    break;
                }
            default:
                {
                    guiText.text = "SUPER FLIP!!!!"; // more than expected...
                    break;
                }
        }
        guiText.renderer.enabled = true;
        timeLeft = messageDuration;
    }
}
