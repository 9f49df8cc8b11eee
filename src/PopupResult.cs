/*
 * Holds a two-valued popup answer; No is listed first, so it is the default value 0.
 */
using UnityEngine;

public enum PopupResult
{
	No,
	Yes
}
