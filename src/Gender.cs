/*
 * Internal enum for male, female, or unknown gender.
 */
using UnityEngine;

enum Gender
{
    MALE,
    FEMALE,
    UNKNOWN
}
