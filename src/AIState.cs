/*
 * Names four behaviour modes, from tailing and driving aggressively to fleeing.
 */
using UnityEngine;

public enum AIState
{
    AggressiveTail,
    AggressiveDrive,
    FastDrive,
    Flee
}
