/*
 * Runs the bottom menu bar. Its start and garage buttons slide up and down, a label shows the
 * current manikin count out of MaxManikinAds, and a countdown shows the refill timer. OnEnable
 * shows an alert icon when any car, or any next upgrade, is affordable. The add and remove money
 * handlers stop or start the refill timer as the count crosses the cap. LateUpdate turns each
 * completed timer tick into a manikin, up to the cap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;

public class DownWindow : BaseWindow {

	Sequence animOpenClose;

	RectTransform rectTransform;

	[SerializeField]
	RectTransform bGarage;
	[SerializeField]
	RectTransform bStart;

	[SerializeField]
	Text Trying;
	[SerializeField]
	Text timerText;

	[SerializeField]
	GameObject icoImportant;

	public override void Init()
	{
		base.Init();

		rectTransform = GetComponent<RectTransform>();
	}

	void OnEnable()
	{
		List<int> ids = new List<int>();
		List<int> disableForMax = new List<int>();
		bool enoughtMoney = false;
		// The loop runs to GetCountCar - 1, so the last car index goes into neither list.
		for (int i = 0; i < CarsList.GetCountCar - 1; i++)
		{
			// A null result marks an unowned car, which is checked against its purchase price;
			// owned cars are checked for their next upgrade instead.
			if (PlayerData.GetBoughtCar(i) == null)
			{
				ids.Add(i);
			}
			else
			{
				disableForMax.Add(i);
			}
		}
		
		for(int i = 0; i< disableForMax.Count; i++)
		{
			CarsList.CarItem car = CarsList.GetCarInfo(disableForMax[i]);
			PlayerData.CarData boughtCar = PlayerData.GetBoughtCar(disableForMax[i]);

			int nextLevel;
			nextLevel = boughtCar.nowSpeedLevel + 1;
			// The next level is the current level plus one, and it is priced only while it is
			// still inside the values array. For example, level 2 with 3 values gives 3, which is
			// not less than 3, so a maxed stat is skipped.
			if (nextLevel < car.speed.values.Length)
			{
				// The |= keeps the flag true once any affordable item is found; the price and
				// currency are read at the next level's index.
				enoughtMoney |= PlayerData.IsEnoughtMoneyForRemove(car.speed.prices[nextLevel], car.speed.isDiamondPrice[nextLevel] ? TypeGoods.Diamond : TypeGoods.Money);
			}
			nextLevel = boughtCar.nowPowerLevel + 1;
			if (nextLevel < car.power.values.Length)
			{
				enoughtMoney |= PlayerData.IsEnoughtMoneyForRemove(car.power.prices[nextLevel], car.power.isDiamondPrice[nextLevel] ? TypeGoods.Diamond : TypeGoods.Money);
			}
			nextLevel = boughtCar.nowMobilityLevel + 1;
			if (nextLevel < car.mobility.values.Length)
			{
				enoughtMoney |= PlayerData.IsEnoughtMoneyForRemove(car.mobility.prices[nextLevel], car.mobility.isDiamondPrice[nextLevel] ? TypeGoods.Diamond : TypeGoods.Money);
			}
		}

		for(int i = 0; i < ids.Count; i++)
		{
			CarsList.CarItem car = CarsList.GetCarInfo(ids[i]);
			enoughtMoney |= PlayerData.IsEnoughtMoneyForRemove(car.price, car.isDiamondPrice ? TypeGoods.Diamond : TypeGoods.Money);
		}
		
		icoImportant.SetActive(enoughtMoney);
	}

	public override bool CloseWindow(float sec)
	{
		if (base.CloseWindow(sec))
		{
			animOpenClose = DOTween.Sequence();
			animOpenClose.SetUpdate(true);

			animOpenClose.Append(DOVirtual.Float(0, -300, 0.3f, delegate (float value)
			{
				bGarage.anchoredPosition = new Vector2(bGarage.anchoredPosition.x, value);
			}).SetEase(Ease.Linear));
			// The start button's tween is 0.15 s long and delayed 0.15 s, so it finishes with the
			// garage's 0.3 s tween.
			animOpenClose.Join(DOVirtual.Float(0, -300, 0.15f, delegate (float value)
			{
				bStart.anchoredPosition = new Vector2(bStart.anchoredPosition.x, value);
			}).SetEase(Ease.Linear).SetDelay(0.15f));
			animOpenClose.OnComplete(delegate ()
			{
				animOpenClose = null;
			});

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Refreshes the manikin counter and shows or hides the garage button, then runs the animated
	/// open below.
	/// </summary>
	public void OpenWindow(float sec, bool WithGarage)
	{
		Trying.text = string.Format("{0}/{1}", PlayerData.GetNowManikin(), MagicNumbers.MaxManikinAds);

		bGarage.gameObject.SetActive(WithGarage);
		OpenWindow(sec);
	}

	public override bool OpenWindow(float sec)
	{
		if (base.OpenWindow(sec))
		{
			bStart.anchoredPosition = new Vector2(bStart.anchoredPosition.x, -300);
			bGarage.anchoredPosition = new Vector2(bGarage.anchoredPosition.x, -300);

			animOpenClose = DOTween.Sequence();
			animOpenClose.SetUpdate(true);

			// Opening reverses the closing order: the start button rises over 0.3 s while the
			// garage button starts 0.15 s later.
			animOpenClose.Append(DOVirtual.Float(-300, 0, 0.3f, delegate (float value)
			{
				bStart.anchoredPosition = new Vector2(bStart.anchoredPosition.x, value);
			}).SetEase(Ease.Linear));
			animOpenClose.Join(DOVirtual.Float(-300, 0, 0.15f, delegate (float value)
			{
				bGarage.anchoredPosition = new Vector2(bGarage.anchoredPosition.x, value);
			}).SetEase(Ease.Linear).SetDelay(0.15f));
			animOpenClose.OnComplete(delegate ()
			{
				animOpenClose = null;
			});

			return true;
		}
		else
		{
			return false;
		}
	}

	public void AddMoneyHandler(int count, TypeGoods typeGoods)
	{
		// Once the count reaches the cap, the refill timer is removed. The count and typeGoods
		// arguments are not used; the count is read from PlayerData.
		if(PlayerData.GetNowManikin() >= MagicNumbers.MaxManikinAds)
		{
			TimerBase.RemoveTimer(MagicNumbers.TimerFewManikin);
		}
		Trying.text = string.Format("{0}/{1}", PlayerData.GetNowManikin(), MagicNumbers.MaxManikinAds);
	}

	public void RemoveMoneyHandler(int count, TypeGoods typeGoods)
	{
		if (PlayerData.GetNowManikin() < MagicNumbers.MaxManikinAds)
		{
			// Below the cap, a refill timer is registered under TimerFewManikin.
			TimerBase.AddTimer(MagicNumbers.TimerFewManikin, new Timer(120, 120));
		}
		Trying.text = string.Format("{0}/{1}", PlayerData.GetNowManikin(), MagicNumbers.MaxManikinAds);
	}

	public void TryStartPlay()
	{
		// This method only checks that at least one manikin is available; if none are, it opens
		// the no-money popup for manikins instead.
		if(PlayerData.GetNowManikin() > 0)
		{
			MainMenuController.current.CloseMainMenu();
			MainMenuController.current.OpenChooseLevel();
		}
		else
		{
			MainMenuController.current.OpenNoMoneyPopup(TypeGoods.Manikin);
		}
	}

	void LateUpdate()
	{
		Timer fewManikinTimer = TimerBase.GetTimer(MagicNumbers.TimerFewManikin);
		if (fewManikinTimer == null)
		{
			// With no refill timer running, the countdown label is blanked.
			timerText.text = string.Empty;
		}
		else
		{
			timerText.text = string.Format("{0:00}:{1:00}", fewManikinTimer.GetCurrentMinutes, fewManikinTimer.GetCurrentSeconds);

			if(fewManikinTimer.QueueComplite.Count != 0)
			{
				// Completed ticks become manikins, clamped to the room left below the cap. For
				// example, 3 ticks with 4 of 5 held adds 1. The queue is then cleared so the same
				// ticks are not counted again.
				PlayerData.AddMoney(Mathf.Clamp(fewManikinTimer.QueueComplite.Count, 0, MagicNumbers.MaxManikinAds - PlayerData.GetNowManikin()), TypeGoods.Manikin);

				fewManikinTimer.QueueComplite.Clear();
			}
		}
	}
}
