using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and an empty save file in its own folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	static GameTest()
	{
		Directory.CreateDirectory(saveFolder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveFolder);
	}

	protected static string SaveFile { get { return Path.Combine(saveFolder, "gamedata.sav"); } }

	protected GameTest()
	{
		Host.Reset();
		Host.Seed(1);
		ValteRixPlayerPrefs.DeleteAll();
		ValteRixPlayerPrefs.Save();
		// The game's own statics outlive a scene, so they go back to a fresh start too.
		LoadScreen.duringLoad = false;
		GlobalVars.watchedTutorialInThisRun = GlobalVars.showTutorial = false;
		GlobalVars.sceneToLoad = "";
	}

	internal static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	internal static UIButton Button(GameObject parent, string name, MonoBehaviour script, string method)
	{
		UIButton b = Child(parent, name).AddComponent<UIButton>();
		b.scriptWithMethodToInvoke = script;
		b.methodToInvoke = method;
		return b;
	}

	public virtual void Dispose()
	{
		Assert.Empty(Host.Errors);
	}

	/// <summary>Drops the in-memory save so the next read comes from the file.</summary>
	protected static void DropSaveFromMemory()
	{
		typeof(ValteRixPlayerPrefs).GetField("integers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>The value the save file holds for the key (-1 when it has none).</summary>
	protected static int Saved(string key)
	{
		DropSaveFromMemory();
		return ValteRixPlayerPrefs.GetInt(key, -1);
	}
}
