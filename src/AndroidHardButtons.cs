/*
 * Reports the Back, Menu and Home keys as four-way ButtonState values. Each getter compares the
 * key's current Input.GetKey reading with the value the reader object stored in its LateUpdate.
 * Each getter touches Instance, which creates that reader the first time a getter runs, so the
 * "last" flags stay false until its first LateUpdate.
 */
using UnityEngine;
 
public class AndroidHardButtons : MonoBehaviour{
	/// <summary>
	/// The numeric values are (down now ? 2 : 0) + (down last frame ? 1 : 0). For example, a key
	/// held in both frames gives 2 + 1 = 3, Pressed, and a key up now but down last frame gives 0 +
	/// 1 = 1, JustReleased.
	/// </summary>
	public enum ButtonState{Released = 0, JustReleased = 1, Pressed = 3, JustPressed = 2 };
	private static bool BackLast, MenuLast, HomeLast;
	
	public static ButtonState Back
	{
		get 
		{ 
			_instance = Instance;
			bool down = Input.GetKey(KeyCode.Escape);
		
			return (ButtonState) ( ((int)(down ? ButtonState.JustPressed : ButtonState.Released )) + (BackLast ? 1 : 0) );
		}
	}
	
	public static ButtonState Menu
	{
		get 
		{ 
			_instance = Instance;
			bool down = Input.GetKey(KeyCode.Menu);
			return (ButtonState) ( ((int)(down ? ButtonState.JustPressed : ButtonState.Released )) + (MenuLast ? 1 : 0) );
		}
	}
	
	public static ButtonState Home
	{
		get 
		{ 
			_instance = Instance;
			bool down = Input.GetKey(KeyCode.Home);
			return (ButtonState) ( ((int)(down ? ButtonState.JustPressed : ButtonState.Released )) + (HomeLast ? 1 : 0) );
		}
	}
	
	static GameObject _instance = null;
	public static GameObject Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("HardwareButtonsReader");
				_instance.AddComponent<AndroidHardButtons>();
				LoadScreen.DontDestroy(_instance);
			}
			return _instance;
		}
	}
	
	void LateUpdate()
	{
		MenuLast = Input.GetKey(KeyCode.Menu);
		HomeLast = Input.GetKey(KeyCode.Home);
		BackLast = Input.GetKey(KeyCode.Escape);
	}
}
