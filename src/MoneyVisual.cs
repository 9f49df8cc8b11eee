/*
 * Shows a currency amount with the matching money, diamond or manikin icon. It can also fade the
 * whole widget through a CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyVisual : MonoBehaviour
{
	[SerializeField]
	Sprite moneySprite;
    [SerializeField]
    Sprite diamondSprite;
    [SerializeField]
    Sprite manikinSprite;
    [SerializeField]
    Image icoMoney;
    [SerializeField]
    Text valueMoney;
    public TypeGoods typeGoods;

    CanvasGroup _canvas;
    CanvasGroup canvas
    {
        get {
            // The CanvasGroup is added on first use, so none exists until SetAlpha is called.
            if (_canvas == null)
                _canvas = gameObject.AddComponent<CanvasGroup>();

            return _canvas;
        }
    }

    public void SetAlpha(float value)
    {
        canvas.alpha = value;
    }

    public void SetValue(string value)
    {
        valueMoney.text = value;
        valueMoney.color = Color.white;
    }

    public void SetValue(int value, Color? colorText = null)
    {
        // The format puts one literal space before the last three digits: 12345 gives "12 345".
        valueMoney.text = string.Format("{0:# ##0}", value);
        // No colour given means white text.
        valueMoney.color = (colorText.HasValue) ? colorText.Value : Color.white;
    }

    public void SetMoneyType(TypeGoods typeGoods, bool showIco = true)
    {
        this.typeGoods = typeGoods;
        icoMoney.sprite = GetNeedSprite(typeGoods);
        // Hiding the icon keeps the sprite set and only drives its alpha to 0.
        icoMoney.color = icoMoney.color.SetAlpha(showIco ? 1 : 0);

    }

    public Sprite GetNeedSprite(TypeGoods typeGoods)
    {
        switch (typeGoods)
        {
            case TypeGoods.Diamond: return diamondSprite;
            case TypeGoods.Money: return moneySprite;
            case TypeGoods.Manikin : return manikinSprite;
        }

        // Any other TypeGoods gives no sprite.
        return null;
    }
}
