/*
 * Fills a panel with one level button per level and slides that panel in and out sideways using
 * DOTween on unscaled time, so it still animates while the game is paused. Opening first snaps the
 * panel 600 units to the side, then, after a 0.15 s delay, tweens it back to zero over 0.4 s.
 * Closing tweens it from zero back out to 600. Both animations run only when the base window call
 * returns true, and the sequence field is cleared when the animation finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChooseLevelWindow : BaseWindow {

	Sequence animOpenClose;

	[SerializeField]
	RectTransform panelLevels;

	[SerializeField]
	Transform parentForLevels;

	[SerializeField]
	GameObject prefabLevels;


	public override void Init()
	{
		base.Init();

		GenerateLevelButtons();
	}

	public override bool CloseWindow(float sec)
	{
		if (base.CloseWindow(sec))
		{
			animOpenClose = DOTween.Sequence();
			animOpenClose.SetUpdate(true);

			animOpenClose.Append(DOVirtual.Float(0, 600, 0.4f, delegate (float value)
			{
				// Setting both offsetMin and offsetMax to the same vector moves the rect sideways
				// without changing its size.
				panelLevels.offsetMin = panelLevels.offsetMax = new Vector2(value, 0);
			}).SetEase(Ease.Linear));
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

	public override bool OpenWindow(float sec)
	{
		if (base.OpenWindow(sec))
		{
			panelLevels.offsetMin = panelLevels.offsetMax = new Vector2(600, 0);

			animOpenClose = DOTween.Sequence();
			animOpenClose.SetUpdate(true);

			animOpenClose.Append(DOVirtual.Float(600, 0, 0.4f, delegate (float value)
			{
				panelLevels.offsetMin = panelLevels.offsetMax = new Vector2(value, 0);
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

	public void GenerateLevelButtons()
	{
		for (int i = 0; i < LevelsList.GetCountLevels; i++)
		{
			LevelButon LevelButon = Instantiate(prefabLevels, parentForLevels).GetComponent<LevelButon>();
			LevelButon.transform.localScale = Vector3.one;

			// Each instantiated button receives its loop index, so the buttons cover levels 0 to
			// count-1.
			LevelButon.Init(i);
		}
	}
}
