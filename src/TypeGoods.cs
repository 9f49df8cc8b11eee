/*
 * Lists three kinds of goods; Money, as value 0, is the enum's default.
 */
using UnityEngine;

public enum TypeGoods
{
	Money,
	Diamond,
	Manikin
}
