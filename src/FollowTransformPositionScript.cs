/*
 * Each frame, in play and edit mode, places this object at TargetTransform's position plus Offset
 * and can also copy its rotation. It does nothing while no target is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowTransformPositionScript : MonoBehaviour, IFollowTransform {
    public Transform TargetTransform;
    public Vector3 Offset;
    private Transform my;
    public bool RepeatRotation;

    private void Awake() {
        my = GetComponent<Transform>();
    }

    public Transform SetTarget {
        set {
            TargetTransform = value;
        }
    }

    void Update() {
        if (TargetTransform == null)
            return;
        // Offset is added in world space, so the target's rotation does not turn it.
        my.position = TargetTransform.position + Offset;
        if(RepeatRotation)
        my.eulerAngles = TargetTransform.eulerAngles;
    }
}
