/*
 * Holds only the position where the player respawns for this checkpoint area; it has no behaviour.
 */
using UnityEngine;

public class CheckPointArea : MonoBehaviour {
    public Vector3 respawnPosition;

}
