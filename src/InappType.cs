/*
 * Purchase kinds, where COINS is fixed at 0 and TEMPORARY_BONUS follows as 1.
 */
using UnityEngine;

public enum InappType
{
    COINS = 0,
    TEMPORARY_BONUS
}
