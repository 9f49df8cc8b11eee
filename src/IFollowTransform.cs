/*
 * Declares a write-only property through which callers give an implementer a Transform target.
 */
using UnityEngine;

public interface IFollowTransform
{
	Transform SetTarget { set; }
}
