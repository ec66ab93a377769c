using UnityEngine;

public class CarInput : MonoBehaviour 
{
	public float accelerate; //acelleration is negative when braking
	public float rotate;
	public float shoot;
	
	/// <summary>
	/// Brake held, with no rotation and no fire.
	/// </summary>
	public void Reset()
	{
		accelerate = -1;
		rotate = 0;
		shoot = 0;
	}	
}
