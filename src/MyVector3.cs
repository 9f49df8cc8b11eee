using System;
using UnityEngine;

/// <summary>
/// A Vector3 that serializes as plain x, y, z; converts implicitly to and from Vector3.
/// </summary>
[Serializable]
public struct MyVector3
{
    public float x;
    public float y;
    public float z;

    public static implicit operator MyVector3(Vector3 value)
    {
        return new MyVector3 { x = value.x, y = value.y, z = value.z };
    }

    public static implicit operator Vector3(MyVector3 value)
    {
        return new Vector3(value.x, value.y, value.z);
    }
}
