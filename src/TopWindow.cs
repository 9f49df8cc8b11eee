/*
 * Top bar that slides between anchored y 150 and 0 over 0.3s on unscaled time, and shows the
 * player's money and diamond totals from PlayerData. The four-argument OpenWindow sets which
 * buttons are visible and clickable, refreshes the totals, then runs the animated open. Init must
 * run first, since it caches the RectTransform and Button components used here.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TopWindow : BaseWindow
{
	private Sequence animOpenClose;
	private RectTransform rectTransform;

	[SerializeField] private GameObject bSetting;
	[SerializeField] private MoneyVisual bMoney;
	[SerializeField] private MoneyVisual bDiamond;
	[SerializeField] private GameObject bMoneyPlus;
	[SerializeField] private GameObject bDiamondPlus;


	private Button bMoneyComponent;
	private Button bDiamondComponent;

	public override void Init ()
	{
		base.Init ();
		rectTransform = GetComponent<RectTransform> ();
		bMoneyComponent = bMoney.GetComponent<Button> ();
		bDiamondComponent = bDiamond.GetComponent<Button> ();
	}

	public override bool CloseWindow (float sec)
	{
		if (base.CloseWindow (sec)) {
			animOpenClose = DOTween.Sequence ();
			animOpenClose.SetUpdate (true);

			animOpenClose.Append (DOVirtual.Float (0, 150, 0.3f, value => {
				rectTransform.anchoredPosition = new Vector2 (rectTransform.anchoredPosition.x, value);
			}).SetEase (Ease.Linear));

			animOpenClose.OnComplete (() => {
				animOpenClose = null;
			});
			return true;
		}
		return false;
	}

	public void OpenWindow (float sec, bool WithSetting, bool WithStoreButtons, bool buttonsIsActive = true)
	{
		// When buttonsIsActive is false, the counters remain visible but their Buttons are
		// disabled and the plus icons are hidden. The setup is applied even if the base open
		// refuses.
		bMoneyComponent.enabled = bDiamondComponent.enabled = buttonsIsActive;
		bMoneyPlus.SetActive (buttonsIsActive);
		bDiamondPlus.SetActive (buttonsIsActive);

		UpdateValueMoney ();
		bSetting.SetActive (WithSetting);
		bMoney.gameObject.SetActive (WithStoreButtons);
		bDiamond.gameObject.SetActive (WithStoreButtons);

		OpenWindow (sec);
	}

	public override bool OpenWindow (float sec)
	{
		if (base.OpenWindow (sec)) {
			animOpenClose = DOTween.Sequence ();
			animOpenClose.SetUpdate (true);

			animOpenClose.Append (DOVirtual.Float (150, 0, 0.3f, value => {
				rectTransform.anchoredPosition = new Vector2 (rectTransform.anchoredPosition.x, value);
			}).SetEase (Ease.Linear));

			animOpenClose.OnComplete (() => {
				animOpenClose = null;
			});
			return true;
		}
		return false;
	}

	public void UpdateValueMoney ()
	{
		bMoney.SetValue (PlayerData.GetNowMoney ());
		bDiamond.SetValue (PlayerData.GetNowDiamond ());
	}

	/// <summary>
	/// Both handlers re-read the two totals from PlayerData regardless of count or type.
	/// </summary>
	public void AddMoneyHandler (int count, TypeGoods typeGoods)
	{
		UpdateValueMoney ();
	}

	public void RemoveMoneyHandler (int count, TypeGoods typeGoods)
	{
		UpdateValueMoney ();
	}
}
