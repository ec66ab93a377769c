/*
 * Numbers three consumables explicitly as 0, 1 and 2, so their values stay fixed.
 */
using UnityEngine;

public enum ConsumableType
{
    Shield = 0,
    Missiles = 1,
    Boost = 2
}
