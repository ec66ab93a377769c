/*
 * Actions a path point can trigger: air boost, boost, brake or shoot.
 */
using UnityEngine;

public enum PathPointAction
{
    AirBoost,
    Boost,
    Brake,
    Shoot
}
