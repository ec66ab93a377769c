/*
 * Lists kinds of destructible object, including three money car sizes and the player.
 */
using UnityEngine;

public enum DestructibleType
{
	Normal,
	MoneyCarSmall,
	MoneyCarAverage,
	MoneyCarBig,
	Player
}
