/*
 * Lists four button kinds pairing Jelly or Ball with Sin or Cos, numbered 0 to 3.
 */
using UnityEngine;

public enum TypeConversionButton
{
	JellySin,
	JellyCos,
	BallSin,
	BallCos
}
