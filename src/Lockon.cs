using UnityEngine;

/// <summary>
/// A lock-on marker. UpdateGraphics hides it for negative values, shows it green and samples the
/// animation at that time for values below 1, and shows it red for 1 and above. PlaySound plays the
/// attached audio if there is any.
/// </summary>
public class Lockon : MonoBehaviour {
	
	public Animation lockonAnimation;
	private AnimationState animationState;
	private Renderer[] renderers;
	private PackedSprite[] sprites;
    private AudioSource lockonSound;

	// Use this for initialization
	void Start () {
		// The clip must be named mira, and lockonAnimation must be assigned.
		animationState = lockonAnimation["mira"];		
		renderers = GetComponentsInChildren<Renderer>();
		sprites = GetComponentsInChildren<PackedSprite>();
		lockonSound = audio;
	}
	
	public void UpdateGraphics (float percentage) {
		
		// Calls before Start has run are ignored.
		if (renderers == null )
		{
			//not loaded yet
			return;
		}
		
		if (percentage < 0)
		{			
			foreach(Renderer renderer in renderers)
			{
				//the renderer may have been destroyed when you collide with it
				if (renderer != null)
				{
					// Hiding only disables renderers; the object stays active.
					renderer.enabled = false;
				}
			}
		}
		else if (percentage < 1)
		{
			foreach(Renderer renderer in renderers)
			{
				if (renderer != null)
				{
					renderer.enabled = true;
				}
			}

			Color    color = UnityEngine.Color.green;
			
			
			foreach(PackedSprite sprite in sprites)
			{
				sprite.SetColor(color);
			}
			
			// The state is enabled just long enough to sample one pose, so the animation never
			// plays on its own and the marker shows exactly the given progress.
			animationState.enabled = true;
			animationState.time = percentage;
			lockonAnimation.Sample();
            animationState.enabled = false;
		}
		else
		{
			foreach(Renderer renderer in renderers)
			{
				if (renderer != null)
				{
					renderer.enabled = true;
				}
			}
			Color    color = UnityEngine.Color.red;
			
			
			foreach(PackedSprite sprite in sprites)
			{
				sprite.SetColor(color);
			}
			
			animationState.enabled = true;
			// A locked marker samples at time 1 when called with 1.
			animationState.time = percentage;
			lockonAnimation.Sample();
            animationState.enabled = false;
		}
	}
	
	public void PlaySound()
	{
        if (lockonSound != null)
        {
		    lockonSound.Play();
        }
	}
}
