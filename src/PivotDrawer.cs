/*
 * Draws a red sphere of radius 0.2 at this object's pivot in the Scene view. It needs a parent
 * transform.
 */
using UnityEngine;

public class PivotDrawer : MonoBehaviour {
    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.parent.TransformPoint(transform.localPosition), 0.2f);
    }
}
