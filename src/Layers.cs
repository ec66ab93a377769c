/*
 * Layer indices for comparing against gameObject.layer, as CollectOnceEach does with Car. These
 * comparisons work only if the numbers match the layer slots set up in the Unity project.
 */
using UnityEngine;

public class Layers {
	public const int Car = 8;
	public const int Bullet = 9;
	public const int Objects = 10;
	public const int Floor = 11;
	public const int Lights = 12;
	public const int Background = 13;
	public const int HUD = 14;
	public const int Items = 15;
	public const int Finish = 16;
	public const int Barrel = 17;
	public const int InputButtons = 18;
	public const int PathPoints = 19;
	public const int CheckPointAreas = 20;
	public const int InvisibleBoost = 21;
}
