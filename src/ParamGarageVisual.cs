/*
 * Draws one car parameter row in the garage. Three fill bars show base, upgraded and maximum
 * values scaled against the largest value in the car list. The row also has a price tag and a buy
 * button whose press is forwarded to PressBuyNextLevelEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ParamGarageVisual : MonoBehaviour
{
    [SerializeField]
    Image baseFillAmount;

    [SerializeField]
    Image upgrateFillAmount;

    [SerializeField]
    Image maxFillAmount;

    [SerializeField]
    MoneyVisual nextLevelPrice;

    [SerializeField]
    Button bBuy;

    RectTransform _rectTransform;
    public RectTransform rectTranform {
        get
        {
            // The RectTransform is looked up once and then cached.
            return _rectTransform
                ?? (_rectTransform = GetComponent<RectTransform>());
        }
    }

    public Action PressBuyNextLevelEvent;
    public void PressBuyButton()
    {
        if (PressBuyNextLevelEvent != null)
            PressBuyNextLevelEvent.Invoke();
    }

    public void SetVisual(float baseValue, float upgrateValue, float maxValue, float maxInCarsList)
    {
        // Each value is divided by maxInCarsList, so 50 out of 200 fills a quarter.
        baseFillAmount.fillAmount = baseValue / maxInCarsList;
        upgrateFillAmount.fillAmount = upgrateValue / maxInCarsList;
        maxFillAmount.fillAmount = maxValue / maxInCarsList;
    }

    /// <summary>
    /// Returns this so the Show calls can be chained.
    /// </summary>
    public ParamGarageVisual ShowUpgrateButtom(bool value)
    {
        bBuy.gameObject.SetActive(value);
        return this;
    }

    public ParamGarageVisual ShowPrice(bool value)
    {
        nextLevelPrice.gameObject.SetActive(value);
        return this;
    }

    public void SetPrice(int price, bool isDiamond, bool accessPrice)
    {
        nextLevelPrice.SetMoneyType(isDiamond ? TypeGoods.Diamond : TypeGoods.Money);
        // Red marks a price the player cannot pay.
        var color = (accessPrice) ? Color.white : Color.red;
        nextLevelPrice.SetValue(price, color);
    }

    public void SetMaxPrice()
    {
        // At the top level the tag reads "MAX", the icon is hidden and the buy button is off.
        nextLevelPrice.SetMoneyType(TypeGoods.Money, false);
        ShowUpgrateButtom(false);
        nextLevelPrice.SetValue("MAX");
    }
}
