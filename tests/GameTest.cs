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
}
