/*
 * Slides a side panel horizontally between x -300 and 0 over 0.3 seconds on unscaled time, and
 * only when the base class accepts the open or close. An overload first shows or hides the
 * magazine button and then opens.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;


public class LeftWindow: BaseWindow
{
	Sequence animOpenClose = null;
	RectTransform rectTransform;
	[SerializeField] GameObject bMagazine;

	public override void Init()
	{
		base.Init();
		// Cached here because both slide tweens write anchoredPosition on it.
		rectTransform = GetComponent<RectTransform>();
	}


	public override bool CloseWindow(float sec)
	{
		if(base.CloseWindow(sec))
		{
			animOpenClose = DOTween.Sequence().SetUpdate(true)
				.Append(DOVirtual.Float(0, -300, 0.3f, value => {
					rectTransform.anchoredPosition = new Vector2(value, rectTransform.anchoredPosition.y);
				}).SetEase(Ease.Linear))
				.OnComplete(()=>{animOpenClose = null;});

			return true;
		}
		return false;
	}

	public void OpenWindow(float sec, bool WithMagazineButton)
	{
		// Set before opening, so the button's state is already right as the panel slides in.
		bMagazine.SetActive(WithMagazineButton);
		OpenWindow(sec);
	}

	public override bool OpenWindow(float sec)
	{
		if(base.OpenWindow(sec))
		{
			animOpenClose = DOTween.Sequence().SetUpdate(true)
				.Append(DOVirtual.Float(-300, 0, 0.3f, value => {
					rectTransform.anchoredPosition = new Vector2(value, rectTransform.anchoredPosition.y);
				}).SetEase(Ease.Linear))
				.OnComplete(()=>{animOpenClose = null;});

			return true;
		}
		return false;
	}
}
