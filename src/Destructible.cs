using UnityEngine;

public class Destructible : MonoBehaviour {
	public bool     invincible;
	public DestructibleType type;
	public int      maxLife = 10;
    public int      currentLife {get;private set;}
	
	// Use this for initialization
	void Awake () {
        currentLife = maxLife;
        // Awake always clears invincibility, whatever the inspector set.
        invincible = false;
	}
    
    /// <summary>
	/// Changes the current life by the given amount.
	/// </summary>
	/// <returns> - true if this change killed it</returns>
    public bool ChangeLife(int deltaValue)
    {
		bool wasAlive = currentLife > 0;
		// Negative deltas are damage. They are ignored while invincible and clamped at 0.
		if (deltaValue < 0)//try to hit the tank
		{
			if(invincible)
			{
				return false;
			}
			else
			{
           		currentLife = Mathf.Max(currentLife + deltaValue, 0);
			}
		}
		else if (currentLife < maxLife)//try to heal
		{
			// Healing, including a zero delta, applies only below max and is capped there.
			currentLife = Mathf.Min(currentLife + deltaValue, maxLife);
		}
		
		// Only the change that took life to 0 sends OnDeath and returns true; a later hit or a
		// zero heal on the wreck sends nothing.
		if(currentLife == 0 && wasAlive)
		{
			SendMessage("OnDeath");
			return true;
		}
		return false;
    }

    public void SetCurrentToMax()
    {
        currentLife = maxLife;
    }
    
    public void ResetLife()
    {
        // Only raises life to max. A shield value above max is kept.
        currentLife = Mathf.Max(maxLife, currentLife);
    }
    
    public float GetRelativeLife()
    {
        return (float)currentLife/maxLife;
    }
    
    public void SetShieldLife()
    {
        // Four times max, for example 10 becomes 40, so GetRelativeLife can return up to 4.
        currentLife = Mathf.CeilToInt(maxLife*4);
    }
}
