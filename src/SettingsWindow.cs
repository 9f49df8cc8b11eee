/*
 * A settings panel that drops in from y -800 with an overshoot, leaves with a linear slide, and
 * toggles music and sound on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;


public class SettingsWindow: BaseWindow
{
	Sequence animOpenClose = null;

	[SerializeField] RectTransform Content;

	public override bool CloseWindow(float sec)
	{
		if(base.CloseWindow(sec))
		{
			// The close uses a linear slide, and the open below uses OutBack, which overshoots
			// past 0 before settling.
			animOpenClose = DOTween.Sequence().SetUpdate(true)
				.Append(DOVirtual.Float(0, -800, 0.3f, value => {
					Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, value);
				}).SetEase(Ease.Linear))
				.OnComplete(()=>{animOpenClose = null;});

			return true;
		}
		return false;
	}

	public override bool OpenWindow(float sec)
	{
		if(base.OpenWindow(sec))
		{
			animOpenClose = DOTween.Sequence().SetUpdate(true)
				.Append(DOVirtual.Float(-800, 0, 0.3f, value => {
					Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, value);
				}).SetEase(Ease.OutBack))
				.OnComplete(()=>{animOpenClose = null;});

			return true;
		}
		return false;
	}


	public void PressMusic()
	{
		// Music toggles between 0 and 0.1, not full volume. The value is stored in PlayerData and
		// applied to MainMusic in one chained assignment.
		if(PlayerData.musicVolume == 0)
		{
			MainMusic.volume = PlayerData.musicVolume = 0.1f;
		}
		else
		{
			MainMusic.volume = PlayerData.musicVolume = 0;
		}
	}

	public void PressSound()
	{
		if(PlayerData.soundVolume == 0)
		{
			// AudioListener.volume is Unity's global volume for all audio, so this mutes or
			// restores every sound at once.
			AudioListener.volume = PlayerData.soundVolume = 1;
		}
		else
		{
			AudioListener.volume = PlayerData.soundVolume = 0;
		}
	}
}
