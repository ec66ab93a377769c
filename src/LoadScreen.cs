using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a level behind the loading screen and keeps chosen objects across loads.
/// </summary>
public class LoadScreen : MonoBehaviour
{
	public static bool duringLoad = false;
	
	public static string loadedLevelName
	{
		get { return Application.loadedLevelName; }
	}
	
	public static void DontDestroy(GameObject go)
	{
		DontDestroyOnLoad(go);
	}
	
	public static void LoadUsingLoadingScreen(string scene)
	{
		duringLoad = true;
		GameObject screen = new GameObject("LoadScreen");
		DontDestroy(screen);
		LoadScreen loader = screen.AddComponent<LoadScreen>();
		loader.StartCoroutine(loader.Load(scene));
	}
	
	IEnumerator Load(string scene)
	{
		// One frame shows the loading screen before the level replaces the scene.
		yield return null;
		Application.LoadLevel(scene);
		yield return null;
		duringLoad = false;
		Destroy(gameObject);
	}
}
