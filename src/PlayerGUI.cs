/*
 * Forwards race events (flips, deaths, bad landings and kills) to the assigned MessageDisplay, and
 * does nothing when no display is set.
 */
using UnityEngine;

public class PlayerGUI : MonoBehaviour
{
	public MessageDisplay messages = null;
	
	void OnFlip (int flipOrdinal)
	{
		if ( messages != null ) {
			messages.Flip (flipOrdinal);
		}
	}

    void OnDeath()
    {
        if (messages != null)
        {
            messages.Death();
        }
    }

    void OnBadLand()
    {
        if (messages != null)
        {
            messages.BadLand();
        }
    }

    void OnKill()
    {
        if (messages != null)
        {
            messages.Kill();
        }
    }
}
