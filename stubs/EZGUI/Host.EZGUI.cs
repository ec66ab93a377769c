// Stand-in for the EZ GUI / SpriteManager 2 UI plug-in: the host's way to touch its controls.
namespace UnityEngine
{
	public static partial class Host
	{
		static AutoSpriteControlBase ControlOf(Component c)
		{
			if (c == null) return null;
			AutoSpriteControlBase ctl = c as AutoSpriteControlBase;
			return ctl != null ? ctl : c.GetComponent<AutoSpriteControlBase>();
		}

		// Presses a control: PRESS to its input delegates. False if it takes no input (inactive object,
		// DISABLED button, UIManager.blockInput).
		public static bool Press(Component control)
		{
			AutoSpriteControlBase c = ControlOf(control);
			if (c == null || !c.TakesInput()) return false;
			c.pressed = true;
			c.SendInput(POINTER_INFO.INPUT_EVENT.PRESS);
			return true;
		}

		// Releases a pressed control: RELEASE then TAP (which calls the method to invoke and, for buttons,
		// the value-changed delegate); with off = true, MOVE_OFF then RELEASE_OFF.
		public static bool Release(Component control, bool off = false)
		{
			AutoSpriteControlBase c = ControlOf(control);
			if (c == null || !c.pressed) return false;
			c.pressed = false;
			if (off)
			{
				c.SendInput(POINTER_INFO.INPUT_EVENT.MOVE_OFF);
				c.SendInput(POINTER_INFO.INPUT_EVENT.RELEASE_OFF);
			}
			else
			{
				c.SendInput(POINTER_INFO.INPUT_EVENT.RELEASE);
				c.SendInput(POINTER_INFO.INPUT_EVENT.TAP);
			}
			return true;
		}

		// PRESS, RELEASE, TAP.
		public static bool Tap(Component control)
		{
			return Press(control) && Release(control);
		}

		// Drags a slider to a value: PRESS, Value set (value-changed delegate), RELEASE (no TAP).
		public static bool SetSlider(UISlider slider, float value)
		{
			if (!Press(slider)) return false;
			slider.Value = value;
			slider.pressed = false;
			slider.SendInput(POINTER_INFO.INPUT_EVENT.RELEASE);
			return true;
		}
	}
}
