/*
 * Loops a pulse on this object while it is enabled: it shrinks linearly to half size over 0.7 s,
 * then springs back elastically over 1 s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ImportantIcon : MonoBehaviour
{
  Sequence animationSeq;

  Transform myTransform;

  private void Awake()
  {
    myTransform = transform;
  }

  void OnEnable()
  {
    animationSeq = DOTween.Sequence();
    // Unscaled time keeps the pulse running while Time.timeScale is zero.
    animationSeq.SetUpdate(true);
    myTransform.localScale = Vector3.one;
    animationSeq.Append(myTransform.DOScale(0.5f, 0.7f).SetEase(Ease.Linear));
    animationSeq.Append(myTransform.DOScale(1f, 1f).SetEase(Ease.OutElastic));
    animationSeq.SetLoops(-1);
  }

  void OnDisable()
  {
    if (animationSeq != null) animationSeq.Kill();
  }
}
