// Stand-in for the EZ GUI / SpriteManager 2 UI plug-in: panels, scroll lists and the UI manager.
using System.Collections.Generic;
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE { BringInForward, DismissForward }
}

// Transitions are immediate: "Bring In ..." activates the panel's object tree, "Dismiss ..." deactivates it.
public class UIPanelBase : MonoBehaviour
{
	public void StartTransition(string transition)
	{
		if (transition.StartsWith("Bring In")) gameObject.SetActiveRecursively(true);
		else if (transition.StartsWith("Dismiss")) gameObject.SetActiveRecursively(false);
	}

	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		gameObject.SetActiveRecursively(mode == UIPanelManager.SHOW_MODE.BringInForward);
	}
}

public class UIPanel : UIPanelBase
{
}

// Items are kept in order; an added item is put under the list, as the plug-in does.
public class UIScrollList : MonoBehaviour
{
	readonly List<IUIListObject> items = new List<IUIListObject>();

	public int Count { get { return items.Count; } }

	public IUIListObject GetItem(int index) { return items[index]; }

	public void AddItem(IUIListObject item)
	{
		Component c = item as Component;
		if (c != null) c.transform.parent = transform;
		items.Add(item);
	}

	public void AddItem(GameObject go)
	{
		IUIListObject item = (IUIListObject)go.GetComponent(typeof(IUIListObject));
		if (item == null) return;
		go.transform.parent = transform;
		items.Add(item);
	}

	public void ClearList(bool destroy)
	{
		if (destroy)
			foreach (IUIListObject item in items)
			{
				Component c = item as Component;
				if (c != null) Destroy(c.gameObject);
			}
		items.Clear();
	}
}

public class UIManager : MonoBehaviour
{
	static UIManager s_instance;

	public bool blockInput;

	// The live manager, or null (does not create one).
	internal static UIManager current { get { return s_instance != null ? s_instance : null; } }

	public static UIManager instance
	{
		get
		{
			if (s_instance == null) s_instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_instance;
		}
	}

	void Awake()
	{
		if (s_instance == null) s_instance = this;
	}
}
