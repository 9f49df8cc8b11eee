/*
 * Drives one level-select button. Init fills in the name and image, plus the price for an unbought
 * level. LoadLevel either starts a bought level, charging one Manikin, or tries to buy it with
 * money or diamonds. After a purchase attempt it refreshes the button through Init.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelButon : MonoBehaviour
{
    [SerializeField]
    int level;

    [SerializeField]
    Text LevelName;

    [SerializeField]
    Image LevelIco;

    [SerializeField]
    MoneyVisual bBuy;

    [Header("Звуки")]
    [SerializeField]
    SoundName FineStartLevelSound;

    [SerializeField]
    SoundName FineBuyLevelSound;

    void Start()
    {
        OnValidate();
    }

    public void Init(int id)
    {
        level = id;

        LevelsList.LevelItem info = LevelsList.GetLevelInfo(level);
        PlayerData.LevelData boughtLevel = PlayerData.GetBoughtLevel(level);

        LevelName.text = info.description.ToUpper();
        LevelIco.sprite = info.LevelImage;

        // A non-null bought record means the price badge is hidden.
        if (boughtLevel != null)
            bBuy.gameObject.SetActive(false);
        else
        {
            bBuy.gameObject.SetActive(true);

            bBuy.SetValue(info.price, Color.black);
            bBuy.SetMoneyType(info.isDiamondPrice ? TypeGoods.Diamond : TypeGoods.Money);
        }
    }

    public void LoadLevel()
    {
        var levelInfo = PlayerData.GetBoughtLevel(level);

        if (levelInfo != null)
        {
            Sounder.Play2D(FineStartLevelSound);
            // Each start of a level spends one Manikin unit.
            PlayerData.RemoveMoney(1, TypeGoods.Manikin);
            Analitics.StartLevel(level, PlayerData.IdActiveCar);

            // Passes level+1, so list index 0 loads 1.
            MainMenuController.current.LoadLevel(level + 1);
        }
        else
        {
            LevelsList.LevelItem info = LevelsList.GetLevelInfo(level);

            // RemoveMoney returns true only when the charge went through. Otherwise the no-money
            // popup names the currency that was short.
            if (PlayerData.RemoveMoney(info.price, info.isDiamondPrice ? TypeGoods.Diamond : TypeGoods.Money))
            {
                Sounder.Play2D(FineBuyLevelSound);
                PlayerData.BuyLevel(level);
            }
            else
            {
                MainMenuController.current.OpenNoMoneyPopup(info.isDiamondPrice ? TypeGoods.Diamond : TypeGoods.Money);
            }

            // Re-running Init hides the price after a successful purchase.
            Init(level);
        }
    }

    void OnValidate()
    {
        // Level 0 gives "Level-1". Start repeats this, so the object name follows a level set in
        // the inspector.
        name = "Level-" + (level + 1);
    }
}
