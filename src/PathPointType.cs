/*
 * Four kinds of path point, from shooting on sight to sabotage.
 */
using UnityEngine;

public enum PathPointType
{
    ShootOnSight,
    Shortcut,
    GoodDriving,
    Sabotage
}
