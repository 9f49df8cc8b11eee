/*
 * Runs the garage screen, where the player browses cars, buys one and upgrades its speed, power
 * and mobility. The shown car is tracked in idShowedCar, which can differ from
 * PlayerData.IdActiveCar while browsing. Next, previous and purchases change it and then ask
 * MainMenuController to reopen the garage. On open, the buttons, price, name and parameter bars
 * are set from CarsList and PlayerData, the bars slide in and the camera slides x 0 to 5. On
 * close, an owned shown car becomes the active car, otherwise the view reverts; the camera then
 * slides back. Init(CameraMove) must run before any open or close, because the camera tweens use
 * cameraMove.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class GarageWindow: BaseWindow
{
	[Header("Параметры авто")][SerializeField] ParamGarageVisual paramSpeed;
	[SerializeField] ParamGarageVisual paramPower;
	[SerializeField] ParamGarageVisual paramMobility;

	[Header("Кнопки выбора машин")][SerializeField] GameObject bNext;
	[SerializeField] GameObject bPrev;
	[SerializeField] GameObject bBuy;
	[SerializeField] CopyTextScript TextName;
	MoneyVisual priceBuyCar;

	[Header("Сопутсвующие")][SerializeField] Image shineImage;
	[SerializeField] PlatformScript platform;

	[Header("Звуки")][SerializeField] SoundName FineBuyCar;
	[SerializeField] SoundName FineUpgrateCar;


	/// <summary>
	/// Holds the running slide sequence for the parameter bars; each sequence resets it to null
	/// when it completes.
	/// </summary>
	Sequence animOpenClose = null;

	CameraMove cameraMove;
	/// <summary>
	/// Index into CarsList of the car on the platform; Init starts it at the active car.
	/// </summary>
	int idShowedCar;

	/// <summary>
	/// When false, the next open or close skips the camera slide and, on close, also skips
	/// committing or reverting the car; both methods reset it to true afterwards.
	/// </summary>
	private bool _cameraWillMove = true;


	/// <summary>
	/// Stores the camera before the shared Init, so later open and close tweens have a target.
	/// </summary>
	public void Init(CameraMove cameraMove)
	{
		this.cameraMove = cameraMove;
		Init();
	}

	public override void Init()
	{
		base.Init();

		paramSpeed.PressBuyNextLevelEvent += TryBuySpeed;
		paramPower.PressBuyNextLevelEvent += TryBuyPower;
		paramMobility.PressBuyNextLevelEvent += TryBuyMobility;
		// The true argument lets GetComponentInChildren find the price widget even while the buy
		// button is inactive.
		priceBuyCar = bBuy.GetComponentInChildren<MoneyVisual>(true);

		// The assignment inside the call starts browsing from the active car and puts that car on
		// the platform.
		platform.ShowNewCar(idShowedCar = PlayerData.IdActiveCar);
	}

	/// <summary>
	/// Charges the car's price in diamonds or money, depending on its isDiamondPrice. On success it
	/// records the purchase, reopens the garage and flashes in the car. On failure it opens the
	/// no-money popup for the same currency.
	/// </summary>
	public void TryBuyCar()//интерфейсная из кнопки
	{
		CarsList.CarItem info = CarsList.GetCarInfo(idShowedCar);

		if(PlayerData.RemoveMoney(info.price, info.isDiamondPrice ? TypeGoods.Diamond : TypeGoods.Money))
		{
			Sounder.Play2D(FineBuyCar);

			PlayerData.BuyCar(idShowedCar);

			MainMenuController.current.ReopenGarage();

			ShowShineWithChangeCar(idShowedCar);

			Analitics.BuyCar(idShowedCar);
		}
		else
		{
			MainMenuController.current.OpenNoMoneyPopup(info.isDiamondPrice ? TypeGoods.Diamond : TypeGoods.Money);
		}
	}

	void TryBuySpeed()
	{
		CarsList.CarItem info = CarsList.GetCarInfo(idShowedCar);
		PlayerData.CarData data = PlayerData.GetBoughtCar(idShowedCar);

		// Prices and currency flags are indexed by the target level, so a car at speed level 2
		// pays prices[3].
		int level = data.nowSpeedLevel + 1;
		CarsList.LevelsOfParametr paramInfo = info.speed;

		if(PlayerData.RemoveMoney(paramInfo.prices[level], paramInfo.isDiamondPrice[level] ? TypeGoods.Diamond : TypeGoods.Money))
		{
			// The level is raised on the object GetBoughtCar returned, and UpdateAllParams then
			// redraws the bars and the next price from it.
			++data.nowSpeedLevel;

			Sounder.Play2D(FineUpgrateCar);
			UpdateAllParams(info, data);

			Analitics.BuyUpgradeCar(idShowedCar, "Speed");
		}
		else
		{
			MainMenuController.current.OpenNoMoneyPopup(paramInfo.isDiamondPrice[level] ? TypeGoods.Diamond : TypeGoods.Money);
		}
	}

	/// <summary>
	/// Same flow as TryBuySpeed for the power track, reported to analytics as "Nitro".
	/// </summary>
	void TryBuyPower()
	{
		CarsList.CarItem info = CarsList.GetCarInfo(idShowedCar);
		PlayerData.CarData data = PlayerData.GetBoughtCar(idShowedCar);

		int level = data.nowPowerLevel + 1;
		CarsList.LevelsOfParametr paramInfo = info.power;

		if(PlayerData.RemoveMoney(paramInfo.prices[level], paramInfo.isDiamondPrice[level] ? TypeGoods.Diamond : TypeGoods.Money))
		{
			Sounder.Play2D(FineUpgrateCar);
			++data.nowPowerLevel;
			UpdateAllParams(info, data);

			Analitics.BuyUpgradeCar(idShowedCar, "Nitro");
		}
		else
		{
			MainMenuController.current.OpenNoMoneyPopup(paramInfo.isDiamondPrice[level] ? TypeGoods.Diamond : TypeGoods.Money);
		}
	}

	/// <summary>
	/// Same flow as TryBuySpeed for the mobility track.
	/// </summary>
	void TryBuyMobility()
	{
		CarsList.CarItem info = CarsList.GetCarInfo(idShowedCar);
		PlayerData.CarData data = PlayerData.GetBoughtCar(idShowedCar);

		int level = data.nowMobilityLevel + 1;
		CarsList.LevelsOfParametr paramInfo = info.mobility;

		if(PlayerData.RemoveMoney(paramInfo.prices[level], paramInfo.isDiamondPrice[level] ? TypeGoods.Diamond : TypeGoods.Money))
		{
			Sounder.Play2D(FineUpgrateCar);
			++data.nowMobilityLevel;
			UpdateAllParams(info, data);

			Analitics.BuyUpgradeCar(idShowedCar, "Mobility");
		}
		else
		{
			MainMenuController.current.OpenNoMoneyPopup(paramInfo.isDiamondPrice[level] ? TypeGoods.Diamond : TypeGoods.Money);
		}
	}

	/// <summary>
	/// Runs only when the base class accepts the close. The bars always slide out, even when the
	/// camera flag is off.
	/// </summary>
	public override bool CloseWindow(float sec)
	{
		if(base.CloseWindow(sec))
		{
			CloseAllParams();
			if(_cameraWillMove)
			{
				// An unowned car cannot become active, so the view falls back to the active car
				// and flashes it back onto the platform.
				if(PlayerData.GetBoughtCar(idShowedCar) != null)
				{
					PlayerData.IdActiveCar = idShowedCar;//записываем новую активную машину
				}
				else
				{
					idShowedCar = PlayerData.IdActiveCar;
					ShowShineWithChangeCar(idShowedCar);
				}

				// Slides the camera x from 5 back to 0 over one second.
				DOVirtual.Float(5, 0, 1, value => cameraMove.cameraTransform.localPosition = new Vector3(value, 0, 0));
			}
			_cameraWillMove = true;
			return true;
		}
		return false;
	}


	/// <summary>
	/// The buttons, price and name are set before base.OpenWindow, so they are updated even if the
	/// open is refused. With 5 cars, car 4 shows neither next nor buy, and car 0 hides previous.
	/// </summary>
	public override bool OpenWindow(float sec)
	{
		bNext.SetActive(idShowedCar < CarsList.GetCountCar - 1);
		bPrev.SetActive(idShowedCar != 0);
		PlayerData.CarData data = PlayerData.GetBoughtCar(idShowedCar);
		bBuy.SetActive(data == null && idShowedCar != CarsList.GetCountCar - 1);

		CarsList.CarItem info = CarsList.GetCarInfo(idShowedCar);
		priceBuyCar.SetMoneyType(info.isDiamondPrice ? TypeGoods.Diamond : TypeGoods.Money, true);
		// The price is drawn red when the player cannot afford it, white otherwise.
		priceBuyCar.SetValue(info.price, PlayerData.IsEnoughtMoneyForRemove(info.price, info.isDiamondPrice ? TypeGoods.Diamond : TypeGoods.Money) ? Color.white : Color.red);

		TextName.SetText(info.name);

		if(base.OpenWindow(sec))
		{
			UpdateAllParams(info, data);
			ShowAllParams();

			if(_cameraWillMove)
			{
				// Slides the camera x from 0 to 5 over one second, mirroring the close.
				DOVirtual.Float(0, 5, 1, value => cameraMove.cameraTransform.localPosition = new Vector3(value, 0, 0));
			}
			_cameraWillMove = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Slides a bar's x from 400 to 0 and keeps its y.
	/// </summary>
	Tweener ShowParam(float timeShow, RectTransform parametrRect)//0.15f
	{
		return DOVirtual.Float(400, 0, timeShow, value => parametrRect.anchoredPosition = new Vector2(value, parametrRect.anchoredPosition.y));
	}

	/// <summary>
	/// Reverse of ShowParam, sliding x from 0 to 400.
	/// </summary>
	Tweener CloseParam(float timeShow, RectTransform parametrRect)
	{
		return DOVirtual.Float(0, 400, timeShow, value => parametrRect.anchoredPosition = new Vector2(value, parametrRect.anchoredPosition.y));
	}

	void ShowAllParams()
	{
		// Bars are placed at x 400 first, so each open starts from the same off-panel spot.
		paramSpeed.rectTranform.anchoredPosition = new Vector2(400, paramSpeed.rectTranform.anchoredPosition.y);
		paramPower.rectTranform.anchoredPosition = new Vector2(400, paramPower.rectTranform.anchoredPosition.y);
		paramMobility.rectTranform.anchoredPosition = new Vector2(400, paramMobility.rectTranform.anchoredPosition.y);

		// SetUpdate(true) runs the sequence on unscaled time. Power and mobility are joined at the
		// start with a 0.15 delay, so both slide in together as speed finishes: 0.3 seconds in
		// all.
		animOpenClose = DOTween.Sequence().SetUpdate(true).Append(ShowParam(0.15f, paramSpeed.rectTranform).SetEase(Ease.Linear))
			.Join(ShowParam(0.15f, paramPower.rectTranform).SetEase(Ease.Linear).SetDelay(0.15f))
			.Join(ShowParam(0.15f, paramMobility.rectTranform).SetEase(Ease.Linear).SetDelay(0.15f))
			.OnComplete(()=>{animOpenClose = null;});
	}

	/// <summary>
	/// Each bar gets the level 0 value, the value at the current level (level 0 if the car is not
	/// owned), the car's maximum and the global maximum. Unowned cars show no price or upgrade
	/// button.
	/// </summary>
	void UpdateAllParams(CarsList.CarItem carInfo, PlayerData.CarData carData)
	{
		float changedValue;

		changedValue = carData != null ? carInfo.speed.values[carData.nowSpeedLevel] : carInfo.speed.values[0];
		paramSpeed.SetVisual(carInfo.speed.values[0], changedValue, carInfo.speed.GetMaxValue(), CarsList.maxSpeedValue);

		changedValue = carData != null ? carInfo.power.values[carData.nowPowerLevel] : carInfo.power.values[0];
		paramPower.SetVisual(carInfo.power.values[0], changedValue, carInfo.power.GetMaxValue(), CarsList.maxPowerValue);

		changedValue = carData != null ? carInfo.mobility.values[carData.nowMobilityLevel] : carInfo.mobility.values[0];
		paramMobility.SetVisual(carInfo.mobility.values[0], changedValue, carInfo.mobility.GetMaxValue(), CarsList.maxMobilityValue);


		if(carData == null)
		{
			paramSpeed.ShowPrice(false).ShowUpgrateButtom(false);
			paramPower.ShowPrice(false).ShowUpgrateButtom(false);
			paramMobility.ShowPrice(false).ShowUpgrateButtom(false);
		}
		else
		{
			int level = carData.nowSpeedLevel + 1;
			paramSpeed.ShowPrice(true).ShowUpgrateButtom(true);
			CarsList.LevelsOfParametr paramInfo = carInfo.speed;
			// The next level equals countLevels once the last level is owned, for example
			// countLevels 5 and current level 4, so the max marker replaces a price.
			if(level == paramInfo.countLevels)
			{
				paramSpeed.SetMaxPrice();
			}
			else
			{
				bool enoughMoney = PlayerData.IsEnoughtMoneyForRemove(paramInfo.prices[level], paramInfo.isDiamondPrice[level] ? TypeGoods.Diamond : TypeGoods.Money);
				paramSpeed.SetPrice(paramInfo.prices[level], paramInfo.isDiamondPrice[level], enoughMoney);
			}

			level = carData.nowPowerLevel + 1;
			paramPower.ShowPrice(true).ShowUpgrateButtom(true);
			paramInfo = carInfo.power;
			if(level == paramInfo.countLevels)
			{
				paramPower.SetMaxPrice();
			}
			else
			{
				bool enoughMoney = PlayerData.IsEnoughtMoneyForRemove(paramInfo.prices[level], paramInfo.isDiamondPrice[level] ? TypeGoods.Diamond : TypeGoods.Money);
				paramPower.SetPrice(paramInfo.prices[level], paramInfo.isDiamondPrice[level], enoughMoney);
			}

			level = carData.nowMobilityLevel + 1;
			paramMobility.ShowPrice(true).ShowUpgrateButtom(true);
			paramInfo = carInfo.mobility;
			if(level == paramInfo.countLevels)
			{
				paramMobility.SetMaxPrice();
			}
			else
			{
				bool enoughMoney = PlayerData.IsEnoughtMoneyForRemove(paramInfo.prices[level], paramInfo.isDiamondPrice[level] ? TypeGoods.Diamond : TypeGoods.Money);
				paramMobility.SetPrice(paramInfo.prices[level], paramInfo.isDiamondPrice[level], enoughMoney);
			}
		}
	}

	void CloseAllParams()
	{
		// Mobility slides out over 0.3 seconds, while power and speed start at 0.15 and last 0.15,
		// so all three end together at 0.3.
		animOpenClose = DOTween.Sequence().SetUpdate(true).Append(CloseParam(0.3f, paramMobility.rectTranform).SetEase(Ease.Linear))
			.Join(CloseParam(0.15f, paramPower.rectTranform).SetEase(Ease.Linear).SetDelay(0.15f))
			.Join(CloseParam(0.15f, paramSpeed.rectTranform).SetEase(Ease.Linear).SetDelay(0.15f))
			.OnComplete(()=>{animOpenClose = null;});
	}

	/// <summary>
	/// Call before the next open or close to keep the camera and the chosen car where they are.
	/// </summary>
	public void SetCameraWillNotMove()
	{
		_cameraWillMove = false;
	}


	/// <summary>
	/// Has no bounds check of its own; it relies on bNext being hidden on the last car.
	/// </summary>
	public void NextCar()
	{
		++idShowedCar;
		MainMenuController.current.ReopenGarage();
		
		ShowShineWithChangeCar(idShowedCar);
	}

	/// <summary>
	/// Relies on bPrev being hidden on car 0.
	/// </summary>
	public void PrevCar()
	{
		--idShowedCar;
		MainMenuController.current.ReopenGarage();
		ShowShineWithChangeCar(idShowedCar);
	}

	/// <summary>
	/// Fades the shine in over 0.4 seconds and swaps the model while it is fully covered, then
	/// fades it out, taking 0.8 seconds in all on unscaled time.
	/// </summary>
	public void ShowShineWithChangeCar(int IdCar)
	{
		shineImage.DOFade(1, 0.4f).SetEase(Ease.Linear).SetUpdate(true)
			.OnComplete(()=>
				{
					platform.ShowNewCar(IdCar);
					shineImage.DOFade(0, 0.4f).SetEase(Ease.Linear).SetUpdate(true);
				});
	}


}
