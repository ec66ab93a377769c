/*
 * Three display states of a progress bar: invisible, inactive or active.
 */
using UnityEngine;

public enum ProgressBarStates
{
    Invisible,
    Inactive,
    Active
}
