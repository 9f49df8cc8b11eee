/*
 * Shows the results after a run. The content panel drops in from -800. Once opening completes, a
 * scripted sequence fades in the title, counts up hit points and fly time while adding diamonds,
 * draws the underline, counts up the total while adding money, and then reveals the buttons.
 * SetResults must run before OnOpenWindowComplete, because the tweens capture score, time and
 * total when they are built. Init puts every element into its hidden starting state. The
 * sequence's completion handler writes the final values, and SkipResults jumps straight to them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResultWindow : BaseWindow {

	Sequence animOpenClose;

	[SerializeField]
	RectTransform Content;

	[SerializeField]
	Text Title;

	[SerializeField]
	Text hitPoints;
	[SerializeField]
	Text flyTime;

	[SerializeField]
	Transform line;

	[SerializeField]
	Text totalLabel;
	[SerializeField]
	Text totalScore;

	[SerializeField]
	MoneyVisual money;
	[SerializeField]
	MoneyVisual diamond;

	[SerializeField]
	CanvasGroup buttons;
	RectTransform rectButtons;

	[SerializeField]
	GameObject bEverPlay;

	[Header("Звуки")]
	[SerializeField]
	SoundName OpenResultsSound;
	[SerializeField]
	SoundName AddScoreSound;

	float score;
	float time;
	float total;
	float countMoney;
	float countDiamond;

	Vector2 defaultPositionTitle;
	Vector2 defaultPositionButtons;

	Color white;

	public override void Init()
	{
		base.Init();

		rectButtons = buttons.GetComponent<RectTransform>();
		white = Color.white;
		// The title starts invisible, 200 units above its rest position and scaled up 1.6 times,
		// so the reveal drops, fades and shrinks it into place.
		Title.color = Title.color.SetAlpha(0);
		defaultPositionTitle = Title.rectTransform.anchoredPosition;
		Title.rectTransform.anchoredPosition = Title.rectTransform.anchoredPosition.SetY(Title.rectTransform.anchoredPosition.y + 200);
		Title.transform.localScale *= 1.6f;

		buttons.alpha = 0;
		buttons.blocksRaycasts = false;
		defaultPositionButtons = rectButtons.anchoredPosition;
		// The buttons start 200 units below their rest position, enlarged, transparent and not
		// clickable until the sequence ends.
		rectButtons.anchoredPosition = rectButtons.anchoredPosition.SetY(rectButtons.anchoredPosition.y - 200);
		rectButtons.localScale *= 1.6f;


		// The chained assignment gives all four texts flyTime's colour with zero alpha.
		hitPoints.color = flyTime.color = totalLabel.color = totalScore.color = flyTime.color.SetAlpha(0);
		money.SetAlpha(0);
		diamond.SetAlpha(0);

		SetTextHitPoints(0);
		SetTextFlyTime(0);
		SetTextTotalScore(0);

		money.SetValue(0, white);
		diamond.SetValue(0, white);

		// The underline starts at zero width and is later grown with DOScaleX.
		line.localScale = line.localScale.SetX(0);
	}

	public override bool CloseWindow(float sec)
	{
		if (base.CloseWindow(sec))
		{
			animOpenClose = DOTween.Sequence();
			animOpenClose.SetUpdate(true);

			animOpenClose.Append(DOVirtual.Float(0, -800, 0.3f, delegate (float value)
			{
				Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, value);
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
			Sounder.Play2D(OpenResultsSound);

			animOpenClose = DOTween.Sequence();
			animOpenClose.SetUpdate(true);
			
			animOpenClose.Append(DOVirtual.Float(-800, 0, 0.3f, delegate (float value)
			{
				Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, value);
			}).SetEase(Ease.OutBack));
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
	/// This field is non-null only while the reveal sequence is running.
	/// </summary>
	Sequence resultSequence;
	public override void OnOpenWindowComplete()
	{
		base.OnOpenWindowComplete();

		resultSequence = DOTween.Sequence();
		resultSequence.Append(Title.rectTransform.DOAnchorPos(defaultPositionTitle, 0.2f).SetEase(Ease.Linear));
		resultSequence.Join(Title.DOFade(1, 0.2f).SetEase(Ease.Linear));
		resultSequence.Join(Title.transform.DOScale(1, 0.2f).SetEase(Ease.Linear));


		resultSequence.Append(hitPoints.DOFade(1, 0.2f).SetDelay(0.4f));
		resultSequence.Join(DOVirtual.Float(0, 1, 0.2f, delegate (float value)
		{
			money.SetAlpha(value);
			diamond.SetAlpha(value);
		}));
		resultSequence.Join(flyTime.DOFade(1, 0.2f));

		int countDiamonds, countHit, countTime, countSound;
		countDiamonds = countHit = countTime = countSound = 0;
		// The score sound plays on every tenth update callback, which means every tenth frame
		// rather than every tenth point; countSound is shared with the total count-up.
		resultSequence.Append(DOVirtual.Float(0, score, 3, delegate (float value)
		{
			if (countSound % 10 == 0)
			{
				Sounder.Play2D(AddScoreSound);
			}
			countSound++;
			SetTextHitPoints(value);

			// One diamond is added per 1000 hit points, at most one per callback. For example, a
			// score of 2500 moves the floor from 0 to 1 to 2, giving two diamonds.
			if (countHit != Mathf.FloorToInt(value / 1000))
			{
				countHit++;
				diamond.SetValue(++countDiamonds, white);
			}
		}));
		resultSequence.Join(DOVirtual.Float(0, time, 3, delegate (float value)
		{
			SetTextFlyTime(value);
			// One diamond is added per 5 s of flight into the same countDiamonds counter, so the
			// shown diamonds combine both sources.
			if (countTime != Mathf.FloorToInt(value / 5))
			{
				countTime++;
				diamond.SetValue(++countDiamonds, white);
			}
		}));

		resultSequence.Append(line.DOScaleX(1, 0.7f).SetDelay(0.4f));
		resultSequence.Join(totalLabel.DOFade(1, 0.7f));
		resultSequence.Join(totalScore.DOFade(1, 0.7f));

		resultSequence.Append(DOVirtual.Float(0, total, 2, delegate (float value)
		{
			SetTextTotalScore(value);
			if (countSound % 10 == 0)
			{
				Sounder.Play2D(AddScoreSound);
			}
			countSound++;
			// The shown money is the running total divided by 200 and floored; for example, 1050
			// shows 5.
			money.SetValue(Mathf.FloorToInt(value / 200), white);
		}).SetDelay(0.4f));

		resultSequence.Append(rectButtons.DOAnchorPos(defaultPositionButtons, 0.2f).SetDelay(0.4f).SetEase(Ease.Linear));
		resultSequence.Join(buttons.DOFade(1, 0.2f).SetEase(Ease.Linear));
		resultSequence.Join(rectButtons.DOScale(1, 0.2f).SetEase(Ease.Linear));

		resultSequence.SetUpdate(true);
		// The completion handler snaps every element to its final state. Money and diamonds are
		// taken from the SetResults values, not from the animated counters.
		resultSequence.OnComplete(delegate ()
		{
			Title.color = Title.color.SetAlpha(1);
			Title.rectTransform.anchoredPosition = defaultPositionTitle;
			Title.transform.localScale = Vector3.one;

			buttons.alpha = 1;
			buttons.blocksRaycasts = true;
			rectButtons.anchoredPosition = defaultPositionButtons;
			rectButtons.localScale = Vector3.one;

			hitPoints.color = flyTime.color = totalLabel.color = totalScore.color = flyTime.color.SetAlpha(1);
			money.SetAlpha(1);
			diamond.SetAlpha(1);

			SetTextHitPoints(this.score);
			SetTextFlyTime(this.time);
			SetTextTotalScore(this.total);

			money.SetValue((int)countMoney, white);
			diamond.SetValue((int)countDiamond, white);

			line.localScale = line.localScale.SetX(1);

			resultSequence = null;
		});
	}

	public void SkipResults()
	{
		if (resultSequence != null)
		{
			// Kill(true) completes the sequence before killing it, so the completion handler still
			// runs and nulls the field.
			resultSequence.Kill(true);
		}
	}

	void SetTextHitPoints(float value)
	{
		// The custom format puts a space between thousands, so 12345 shows as "12 345".
		hitPoints.text = string.Format("{0}: {1:# ##0}", "Hit points", (int)value);
	}

	void SetTextFlyTime(float value)
	{
		flyTime.text = string.Format("{0}: {1:0.00} {2}", "Fly time", value, "sec");
	}

	void SetTextTotalScore(float value)
	{
		totalScore.text = string.Format("{0:### ##0}", (int)value);

	}

	/// <summary>
	/// This method only stores the values; nothing is redrawn until the window's open sequence
	/// runs.
	/// </summary>
	public void SetResults(float score, float time, float total, float countMoney, float countDiamond)
	{
		this.score = score;
		this.time = time;
		this.total = total;
		this.countMoney = countMoney;
		this.countDiamond = countDiamond;
	}

}
