/*
 * Store screen that creates one goods button for each non-free store item and shows only the goods
 * of the selected TypeGoods tab, driven by StoreTrigger tabs. Opening and closing run DOTween
 * sequences on unscaled time that slide the goods panel, the restore panel and the tabs. Init must
 * run before either is used, because it fills the arrays those animations and tab switches read.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class StoreWindow : BaseWindow
{
	/// <summary>
	/// The running open or close sequence. It is set to null when the sequence completes.
	/// </summary>
	private Sequence animOpenClose;

	[SerializeField] private RectTransform panelBRestore;
	[SerializeField] private RectTransform panelGoods;
	[SerializeField] private Transform parentGoodsItem;
	[SerializeField] private Transform parentTrigger;
	[SerializeField] private GameObject prefabGoods;

	private GoodsItem[] arrayGoods;
	private StoreTrigger[] arrayTrigger;
	private RectTransform[] arrayRectTriggers;

	[Header("Звуки")] [SerializeField] private SoundName FineBuySound;
	[SerializeField] private SoundName BadBuySound;

	/// <summary>
	/// Buttons are generated before GetComponentsInChildren so the new items are collected.
	/// Inactive children are included because tab switching deactivates goods. arrayRectTriggers is
	/// index-aligned with arrayTrigger.
	/// </summary>
	public override void Init ()
	{
		base.Init ();
		GenerateButtonsOfGoods ();
		arrayGoods = parentGoodsItem.GetComponentsInChildren<GoodsItem> (true);
		arrayTrigger = parentTrigger.GetComponentsInChildren<StoreTrigger> (true);
		arrayRectTriggers = new RectTransform[arrayTrigger.Length ];
		for (int i = 0; i < arrayTrigger.Length; i++) {
			arrayRectTriggers [i] = arrayTrigger [i].GetComponent<RectTransform> ();
		}

		Store.Init();
		Store.SoundFine = FineBuySound;
		Store.SoundFatal = BadBuySound;
	}

	public override bool CloseWindow (float sec)
	{
		// Close widens both goods-panel insets from 0 to 600 over 0.4s. The restore panel moves to
		// y -400 after a 0.15s delay. Every tab rises to y 200 after 0.05s. Joined tweens start
		// with the first one, so all of them run in parallel.
		if (base.CloseWindow (sec)) {
			animOpenClose = DOTween.Sequence ();
			animOpenClose.SetUpdate (true);

			animOpenClose.Append (DOVirtual.Float (0, 600, 0.4f, value => {
				panelGoods.offsetMin = new Vector2 (value, 0);
				panelGoods.offsetMax = new Vector2 (-value, 0);
			}).SetEase (Ease.Linear));

			animOpenClose.Join (DOVirtual.Float (0, -400, 0.15f, value => {
				panelBRestore.anchoredPosition = new Vector2 (panelBRestore.anchoredPosition.x, value);
			}).SetEase (Ease.Linear).SetDelay (0.15f));

			// Every tab shares the same 0.05s delay, so they move together regardless of loop
			// order.
			for (int i = arrayRectTriggers.Length - 1; i >= 0; i--) {
				int nowTrigger = i;
				animOpenClose.Join (DOVirtual.Float (0, 200, 0.15f, value => {
					arrayRectTriggers [nowTrigger].anchoredPosition = new Vector2 (arrayRectTriggers [nowTrigger].anchoredPosition.x, value);
				}).SetEase (Ease.Linear).SetDelay (0.05f));
			}

			animOpenClose.OnComplete (() => {
				animOpenClose = null;
			});
			return true;
		}
		return false;
	}

	/// <summary>
	/// typeGoods is cast to TypeGoods. The tab changes only if the window actually opened.
	/// </summary>
	public bool OpenWindow (float sec, int typeGoods)
	{
		if (OpenWindow (sec)) {
			ChooseNewTypeGoods ((TypeGoods)typeGoods);
			return true;
		}
		return false;
	}

	public override bool OpenWindow (float sec)
	{
		if (base.OpenWindow (sec)) {
			// The start positions mirror the close end values, so the panels begin off-screen
			// before the sequence plays.
			panelGoods.offsetMin = new Vector2 (600, 0);
			panelGoods.offsetMax = new Vector2 (-600, 0);

			panelBRestore.anchoredPosition = new Vector2 (panelBRestore.anchoredPosition.x, -400);

			animOpenClose = DOTween.Sequence ();
			animOpenClose.SetUpdate (true);

			animOpenClose.Append (DOVirtual.Float (600, 0, 0.4f, value => {
				panelGoods.offsetMin = new Vector2 (value, 0);
				panelGoods.offsetMax = new Vector2 (-value, 0);
			}).SetEase (Ease.Linear).SetDelay (0.15f));
			animOpenClose.Join (DOVirtual.Float (-400, 0, 0.15f, value => {
				panelBRestore.anchoredPosition = new Vector2 (panelBRestore.anchoredPosition.x, value);
			}).SetEase (Ease.Linear).SetDelay (0.15f));

			for (int i = 0; i < arrayRectTriggers.Length; i++) {
				// A per-iteration copy is needed because a for loop's variable is shared by every
				// lambda created in the loop.
				int nowTrigger = i;
				arrayRectTriggers [nowTrigger].anchoredPosition = new Vector2 (arrayRectTriggers [nowTrigger].anchoredPosition.x, 200);
				animOpenClose.Join (DOVirtual.Float (200, 0, 0.15f, value => {
					arrayRectTriggers [nowTrigger].anchoredPosition = new Vector2 (arrayRectTriggers [nowTrigger].anchoredPosition.x, value);
				}).SetEase (Ease.OutCubic).SetDelay (0.1f));
			}

			animOpenClose.OnComplete (() => {
				animOpenClose = null;
			});

			return true;
		}
		return false;
	}

	public void ChooseNewTypeGoods (StoreTrigger storeTrigger)
	{
		ChooseNewTypeGoods (storeTrigger.GetTypeGoods);
	}

	/// <summary>
	/// Every tab is told which type is active. Goods whose type does not match are hidden, so a
	/// type with no goods leaves the list empty.
	/// </summary>
	private void ChooseNewTypeGoods (TypeGoods typeGoods)
	{
		for (int i = 0; i < arrayTrigger.Length; i++) {
			arrayTrigger [i].NowActive (typeGoods);
		}
		for (int i = 0; i < arrayGoods.Length; i++) {
			arrayGoods [i].gameObject.SetActive (arrayGoods [i].GetTypeGoods == typeGoods);
		}
	}

	//////////////// Генерация кнопок

	private void GenerateButtonsOfGoods ()
	{
		for (int i = 0; i < StoreItems.GetCountItems; i++) {
			StoreItems.StoreItem storeItem = StoreItems.Get (i);
			// Items of type MyProductType.Free get no button. Every other item is instantiated
			// under parentGoodsItem, its scale is reset to one, and it is filled from its
			// StoreItem.
			if (storeItem.productType != MyProductType.Free) { // Бесплатные товары убраны
				GameObject goodsObject = Instantiate (prefabGoods, parentGoodsItem);
				GoodsItem good = goodsObject.GetComponent<GoodsItem> ();
				good.transform.localScale = Vector3.one;
				good.SetAsExample (storeItem);
			}
		}
	}
}
