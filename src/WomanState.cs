/*
 * Two states for the woman: hidden or selling.
 */
using UnityEngine;

public enum WomanState
{
    Hidden,
    Selling
}
