/*
 * Lists four product kinds, numbered by default from Consumable as 0 to Free as 3.
 */
using UnityEngine;

public enum MyProductType
{
	Consumable,
	NonConsumable,
	Subscription,
	Free
}
