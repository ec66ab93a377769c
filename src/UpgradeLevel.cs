/*
 * Behaviorless component exposing two public integers, x and y.
 */
using UnityEngine;

public class UpgradeLevel:MonoBehaviour {
	public int x,y;
}
