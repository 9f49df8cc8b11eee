/*
 * Inspector context-menu actions that add or remove four Standard Assets image effects on this
 * GameObject.
 */
using UnityEngine;

public class ImportStandartEffects : MonoBehaviour {

    [ContextMenu("Create")]
    void Import() {
        AddToTransformIfNotHave<UnityStandardAssets.ImageEffects.ContrastEnhance>();
        AddToTransformIfNotHave<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        AddToTransformIfNotHave<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>();
        AddToTransformIfNotHave<UnityStandardAssets.ImageEffects.BloomOptimized>();
    }

    [ContextMenu("Remove")]
    void remove() {
        DestroyComponent<UnityStandardAssets.ImageEffects.ContrastEnhance>();
        DestroyComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        DestroyComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>();
        DestroyComponent<UnityStandardAssets.ImageEffects.BloomOptimized>();
    }

    /// <summary>
    /// Checking first means running Create again never stacks duplicate components.
    /// </summary>
    void AddToTransformIfNotHave<T>()where T : MonoBehaviour {
        T result = GetComponent<T>();
        if (result != null)
            return;
        gameObject.AddComponent<T>();
    }

    void DestroyComponent<T>()where T : MonoBehaviour {
        T result = GetComponent<T>();
        if (result == null)
            return;
        // DestroyImmediate is used because these menu actions run in edit mode, where Destroy is
        // not permitted.
        DestroyImmediate(result);
    }
}
