// Stand-in for Unity Standard Assets' ImageEffects: no renderer here, so each effect is a plain
// component that can be added and removed and does nothing else.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ContrastEnhance : MonoBehaviour
    {
    }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
    }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
    }

    public class BloomOptimized : MonoBehaviour
    {
    }
}
