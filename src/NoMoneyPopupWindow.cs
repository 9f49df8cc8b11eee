/*
 * A popup shown when the player cannot afford something. It records whether the player chose yes
 * or no and sends them to the store or back. Its content slides in y from 0 to 1251 on open and
 * back to 0 on close, over the time the caller passes in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;


public class NoMoneyPopupWindow: BaseWindow
{
	[SerializeField] MoneyVisual moneyVisualType;
	[SerializeField] RectTransform content;
	[Header("Звуки")][SerializeField] SoundName OnOpenSound;

	PopupResult result;
	TypeGoods _typeGoods;

	/// <summary>
	/// Setting the currency also updates the icon, so the popup shows the currency that was
	/// missing.
	/// </summary>
	public TypeGoods typeGoods {get{return _typeGoods;} set{moneyVisualType.SetMoneyType(_typeGoods = value, true);}}

	public PopupResult GetResult()
	{
		return result;
	}

	public void PressYes()
	{
		result = PopupResult.Yes;
		// The currency enum is cast to an int to pick the store section.
		MainMenuController.current.OpenStore((int)typeGoods);
	}

	public void PressNo()
	{
		result = PopupResult.No;
		MainMenuController.current.BackPress();
	}

	public override bool OpenWindow(float sec)
	{
		if(base.OpenWindow(sec))
		{
			Sounder.Play2D(OnOpenSound);
			// Snapping to 0 first makes each open slide from the same spot.
			content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0);
			DOVirtual.Float(0, 1251, sec, value =>{content.anchoredPosition = new Vector2(content.anchoredPosition.x, value);});
			return true;
		}
		return false;
	}

	public override bool CloseWindow(float sec)
	{
		if(base.CloseWindow(sec))
		{
			content.anchoredPosition = new Vector2(content.anchoredPosition.x, 1251);
			DOVirtual.Float(1251, 0, sec, value =>{content.anchoredPosition = new Vector2(content.anchoredPosition.x, value);});
			return true;
		}
		return false;
	}
}
