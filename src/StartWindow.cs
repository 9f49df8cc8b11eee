/*
 * Animates the title screen: on open the logo drops in and shrinks to normal size, and then the
 * start button rises. On close both leave the screen. A separate fast-open button is active only
 * while this window's GameObject is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class StartWindow: BaseWindow
{
	Sequence animOpenClose = null;
	[SerializeField] RectTransform logo;
	[SerializeField] RectTransform bStart;
	[SerializeField] GameObject bFastOpen;


	public override bool CloseWindow(float sec)
	{
		if(base.CloseWindow(sec))
		{
			// An opening still running is stopped, so it does not bring the logo and button back.
			if(animOpenClose != null)
				animOpenClose.Kill();
			animOpenClose = DOTween.Sequence();
			animOpenClose = DOTween.Sequence().SetUpdate(true).Append(DOVirtual.Float(0, 800, 0.4f, value => {logo.anchoredPosition= new Vector2(0, value);}).SetEase(Ease.InQuart))
				.Join(DOVirtual.Float(0, -300, 0.4f, value => {bStart.anchoredPosition= new Vector2(0, value);}).SetEase(Ease.InQuart))
				.OnComplete(()=>{animOpenClose = null;});

			return true;
		}
		return false;
	}

	public override bool OpenWindow(float sec)
	{
		if(base.OpenWindow(sec))
		{
			// The logo and button are reset off-screen, with the logo at five times its size, so
			// every open replays the full entrance.
			logo.anchoredPosition = new Vector2(0, 800);
			logo.localScale = Vector3.one * 5;
			bStart.anchoredPosition = new Vector2(0, -300);

			// The logo drop and shrink run together for 0.4 seconds. The button's slide is
			// appended after them with a 0.4 delay, so it runs from 0.8 to 1.3 seconds with an
			// overshoot.
			animOpenClose = DOTween.Sequence().SetUpdate(true)
				.Append(DOVirtual.Float(800, 0, 0.4f, value => logo.anchoredPosition= new Vector2(0, value)).SetEase(Ease.InQuart))
				.Join(logo.DOScale(Vector3.one, 0.4f).SetEase(Ease.InQuart))
				.Append(DOVirtual.Float(-300, 0, 0.5f, value => bStart.anchoredPosition= new Vector2(0, value)).SetEase(Ease.OutBack).SetDelay(0.4f))
				.OnComplete(()=>{animOpenClose = null;});

			return true;
		}
		return false;
	}

	/// <summary>
	/// Unity calls these when the GameObject is enabled or disabled, so the fast-open button
	/// follows the window's active state.
	/// </summary>
	void OnEnable()
	{
		bFastOpen.SetActive(true);
	}

	void OnDisable()
	{
		bFastOpen.SetActive(false);
	}
}
