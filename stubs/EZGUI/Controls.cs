// Stand-in for the EZ GUI / SpriteManager 2 UI plug-in: sprites, text and controls.
using System;
using System.Reflection;
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { PRESS, RELEASE, TAP, RELEASE_OFF, MOVE_OFF }

	public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);

public interface IUIObject
{
	void AddInputDelegate(EZInputDelegate del);
}

public interface IUIListObject : IUIObject
{
}

public class SpriteRoot : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);

	/// <summary>
	/// Only the field is stored here, so nothing on screen is recoloured, whereas the plug-in's
	/// sprite recolours its mesh.
	/// </summary>
	public virtual void SetColor(Color c) { color = c; }
}

public class SpriteBase : SpriteRoot
{
	protected bool animating;

	public bool IsAnimating() { return animating; }

	public void PauseAnim() { animating = false; }
}

public class AutoSpriteBase : SpriteBase
{
	public void PlayAnim(int index) { animating = true; }

	public void StopAnim() { animating = false; }
}

public class PackedSprite : AutoSpriteBase
{
}

public class SpriteText : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	[SerializeField] string text = "";

	public string Text { get { return text; } set { text = value ?? ""; } }

	public void SetColor(Color c) { color = c; }
}

// A control's text lives in a child "control_text" holding a SpriteText (made on first use).
public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;
	SpriteText text;
	internal bool pressed;

	SpriteText FindText()
	{
		if (text == null)
		{
			Transform t = transform.FindChild("control_text");
			if (t != null) text = t.GetComponent<SpriteText>();
		}
		return text;
	}

	public SpriteText spriteText
	{
		get
		{
			if (FindText() == null)
			{
				GameObject go = new GameObject("control_text");
				go.transform.parent = transform;
				text = go.AddComponent<SpriteText>();
			}
			return text;
		}
	}

	public string Text
	{
		get { return FindText() != null ? text.Text : ""; }
		set { spriteText.Text = value; }
	}

	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate = del; }

	internal bool TakesInput()
	{
		if (!gameObject.active) return false;
		if (UIManager.current != null && UIManager.current.blockInput) return false;
		UIButton b = this as UIButton;
		return b == null || b.controlState != UIButton.CONTROL_STATE.DISABLED;
	}

	internal void SendInput(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		if (inputDelegate != null) inputDelegate(ref ptr);
		if (evt == POINTER_INFO.INPUT_EVENT.TAP) OnTap();
	}

	protected virtual void OnTap() { }

	// Calls a parameterless method by name on the script, as the plug-in's "method to invoke" does.
	protected static void InvokeMethod(MonoBehaviour script, string method)
	{
		if (script == null || string.IsNullOrEmpty(method)) return;
		for (Type t = script.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) { m.Invoke(script, null); return; }
		}
		Debug.LogError("Trying to Invoke method: " + script.GetType().Name + "." + method + " couldn't be called.");
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, DISABLED }

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	[SerializeField] CONTROL_STATE state = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState { get { return state; } }

	public void SetControlState(CONTROL_STATE s) { state = s; }

	protected override void OnTap()
	{
		InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
		if (changeDelegate != null) changeDelegate(this);
	}
}

public class UIListItem : UIButton, IUIListObject
{
}

public class UIPanelTab : AutoSpriteControlBase
{
}

public class UISlider : AutoSpriteControlBase
{
	public float defaultValue;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	[SerializeField] float value;

	// Setting the value (by the game or the host) calls the value-changed delegate and the method to invoke.
	public float Value
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp01(value);
			if (changeDelegate != null) changeDelegate(this);
			InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
		}
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	[SerializeField] float value;

	public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
}
