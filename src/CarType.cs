/*
 * Lists three car categories: REGULAR, BOSS and LIKE.
 */
using UnityEngine;

public enum CarType
{
    REGULAR,
    BOSS,
    LIKE
}
