/*
 * Holds a boost strength and a minimum speed setting; it has no behaviour of its own.
 */
using UnityEngine;

public class InvisibleBoost : MonoBehaviour {

    public float boostPower;
    public float minSpeed;
}
