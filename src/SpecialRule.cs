/*
 * Serializable race rule variants, with None as value 0.
 */
using UnityEngine;

[System.Serializable]
public enum SpecialRule
{
    None,
    WinnerTakesAll,
    FixedCar,
    FixedWeapon,
    BossRace,
    NoWeapon,
    AllNitro,
    BonusTrack
}
