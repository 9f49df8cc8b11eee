/*
 * Makes this object's hierarchy match Example's by pairing their transforms by index and copying
 * each pose. Copy must be called explicitly.
 */
using UnityEngine;


public class CopyTransformScript : MonoBehaviour {
    public Transform Example;

    /// <summary>
    /// Копирует трансформы из Example в свои трансформы
    /// </summary>
    public void Copy() {
        // GetComponentsInChildren lists the root first and then its descendants, so pairing by
        // index only works when both hierarchies have the same structure.
        var myTransforms = transform.GetComponentsInChildren<Transform>();
        var trans = Example.GetComponentsInChildren<Transform>();
        if (trans.Length != myTransforms.Length) {
            Debug.LogError("Не совпадение количества transforms");
            return;
        }

        for (int i = 0; i < trans.Length; i++) {
            // Position and rotation are set in world space but scale is local. Parents come before
            // children, so later child writes are not undone by a parent moving.
            myTransforms[i].position = trans[i].position;
            myTransforms[i].rotation = trans[i].rotation;
            myTransforms[i].localScale = trans[i].localScale;
        }
    }
}
