/*
 * Wraps a part-name string in a serializable object and converts implicitly to and from string.
 */
using System;
using UnityEngine;

[Serializable]
public class BodyPartParametr
{
  public string part;
  public BodyPartParametr() { }
  public static implicit operator BodyPartParametr(string value) => new BodyPartParametr() { part = value };
  public static implicit operator string(BodyPartParametr value) => value.part;
}
