/*
 * Gradually turns this object, in play and edit mode, to face TargetTransform's position plus
 * Offset. It runs in LateUpdate, after targets have moved.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowTransformRotationScript : MonoBehaviour, IFollowTransform {
    public float speed =1;
    public Transform TargetTransform;
    public Vector3 Offset;
    private Transform my;

    private void Awake() {
        my = GetComponent<Transform>();
    }

    public Transform SetTarget {
        set {
            TargetTransform = value;
        }
    }

    void LateUpdate() {
        if (TargetTransform == null)
            return;
        // Lerp factor is smoothDeltaTime*speed: at 60 fps with speed 1, t≈0.017, closing about
        // 1.7% of the remaining angle per frame. Factors of 1 or more snap at once.
        my.rotation = Quaternion.Lerp(my.rotation, Quaternion.LookRotation(TargetTransform.position + Offset - my.position), Time.smoothDeltaTime * speed);
    }
}
