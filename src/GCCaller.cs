/*
 * Keeps its object alive through LoadScreen.DontDestroy and forces a full garbage collection every
 * second, starting immediately.
 */
using UnityEngine;

public class GCCaller : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
		LoadScreen.DontDestroy(gameObject);
		InvokeRepeating("Collect", 0, 1);
	}
	
	void Collect()
	{
		System.GC.Collect();	
	}
	
	/// <summary>
	/// Logs counts of loaded objects by type and lists each mesh with its vertex count.
	/// </summary>
	void PrintObjects()
	{			
		print ("All " + Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)).Length);
		print ("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
		Object[] meshes = Resources.FindObjectsOfTypeAll(typeof(Mesh));
		int big = 0;
		int small = 0;
		foreach (Object meshObject in meshes)
		{
			Mesh mesh = meshObject as Mesh;
			print (mesh.name + ": " + mesh.vertexCount);
			// Meshes with more than 100 vertices count as big, and all others, including exactly
			// 100, count as small.
			if (mesh.vertexCount>100)
				big++;
			else
				small++;
		}
		print ("Meshes " + meshes.Length + " small = " + small + " big = " + big);
		print ("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
		print ("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
		print ("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
		Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
		print ("Textures "	+ textures.Length);
		print ("Listing Textures");
		// Texture names are collected and sorted before printing, so the list is alphabetical
		// rather than in load order.
		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>(textures.Length);
		foreach (Object texture in textures)
		{
			names.Add((texture as Texture).name);
		}
		names.Sort();
		foreach (string textureName in names)
			print (textureName);
	}
}
