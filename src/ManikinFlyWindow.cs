/*
 * Shows a score and a flight time on screen, and animates the score whenever it changes. Init must
 * run before SetNewScore, because it fetches the CopyTextScript whose CopyToText the tween
 * recolors. Each new score kills any running sequence first and completes it, so the previous
 * score lands before the next animation starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ManikinFlyWindow : BaseWindow
{
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text flyTimeText;

    private Sequence scoreSeq;

    private Color white;
    private Color yellow;

    CopyTextScript score;
    public override void Init()
    {
        base.Init();

        score = scoreText.GetComponent<CopyTextScript>();

        // The format shows whole numbers with at least one digit, so 12.6 shows as "Score: 13".
        scoreText.text = string.Format("Score: {0:##0}", 0);
        SetFlyTime(0);

        white = Color.white;
        yellow = Color.yellow;
    }

    public void SetNewScore(float nowScore)
    {
        if (scoreSeq != null)
            scoreSeq.Kill(true);

        scoreSeq = DOTween.Sequence();

        scoreSeq.Append(score.CopyToText.DOColor(yellow, 0.13f).SetEase(Ease.Linear));
        // The text is swapped when the 0.13 s grow to 1.5 ends, at the peak of the pulse.
        scoreSeq.Join(scoreText.transform.DOScale(1.5f, 0.13f).SetEase(Ease.Linear).OnComplete(() =>
        {
            scoreText.text = string.Format("Score: {0:##0}", nowScore);
        }));

        scoreSeq.Append(score.CopyToText.DOColor(white, 0.13f).SetEase(Ease.Linear));
        scoreSeq.Join(scoreText.transform.DOScale(1f, 0.13f).SetEase(Ease.Linear));
        // Unscaled time lets the pulse play even while Time.timeScale is 0.
        scoreSeq.SetUpdate(true).OnComplete(() =>
        {
            scoreText.text = string.Format("Score: {0:##0}", nowScore);
            scoreSeq = null;
        });
    }

    public void SetFlyTime(float time)
    {
        flyTimeText.text = string.Format("{0:0.00} {1}", time, "sec");
    }
}
