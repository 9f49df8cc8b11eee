/*
 * Marks a store tab for one goods type, dimming its canvas group to half opacity unless that type
 * is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreTrigger : MonoBehaviour
{
    [SerializeField]
    private TypeGoods typeGoods;
    [SerializeField]
    private CanvasGroup canvasGroup;

    public TypeGoods GetTypeGoods => typeGoods;       

    public void NowActive(TypeGoods activeTypeGoods)
    {
        canvasGroup.alpha = activeTypeGoods == typeGoods ? 1 : 0.5f;
    }
}
