/*
 * Slides two overlay panels, each half the parent's width, by a 0-to-1 amount fed by the nitro
 * camera effect.
 */
using UnityEngine;

public class NitroEffect : MonoBehaviour
{
    [SerializeField]
    private RectTransform ParentRect;
    [SerializeField]
    private RectTransform left;
    [SerializeField]
    private RectTransform right;

    private float _distance;

    [Range(0f, 1f)]
    [SerializeField]
    private float rangeNitro;

    private void Awake()
    {
        _distance = ParentRect.rect.width / 2f;
        left.sizeDelta = left.sizeDelta.SetX(_distance);
        right.sizeDelta = right.sizeDelta.SetX(_distance);
    }

    public void SetNitroEffect(float range)
    {
        // The panels move mirrored, e.g. a parent 800 wide gives _distance 400, and range 0.5 sets
        // left to x 200 and right to x -200.
        left.anchoredPosition = left.anchoredPosition.SetX(_distance * range);
        right.anchoredPosition = right.anchoredPosition.SetX(-_distance * range);
    }

    private void OnValidate()
    {
    }
}
