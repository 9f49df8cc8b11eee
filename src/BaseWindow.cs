using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of every window. Opening and closing run on unscaled time, so windows work while the game
/// is paused; the open or closed state changes at the call, and the completion follows after sec.
/// </summary>
public class BaseWindow : MonoBehaviour
{
	public System.Action OpenWindowCompleteEvent;
	public System.Action CloseWindowCompleteEvent;

	bool isOpen;
	Tween pendingComplete;

	public virtual void Init()
	{
		KillPendingComplete();
		isOpen = false;
		gameObject.SetActive(false);
	}

	public virtual bool OpenWindow(float sec)
	{
		if (isOpen)
			return false;

		// A close still pending is dropped, so the window stays active.
		KillPendingComplete();
		isOpen = true;
		gameObject.SetActive(true);
		pendingComplete = DOVirtual.DelayedCall(sec, () =>
		{
			pendingComplete = null;
			OnOpenWindowComplete();
		}).SetUpdate(true);
		return true;
	}

	public virtual bool CloseWindow(float sec)
	{
		if (!isOpen)
			return false;

		KillPendingComplete();
		isOpen = false;
		pendingComplete = DOVirtual.DelayedCall(sec, () =>
		{
			pendingComplete = null;
			gameObject.SetActive(false);
			if (CloseWindowCompleteEvent != null)
				CloseWindowCompleteEvent();
		}).SetUpdate(true);
		return true;
	}

	public virtual void OnOpenWindowComplete()
	{
		if (OpenWindowCompleteEvent != null)
			OpenWindowCompleteEvent();
	}

	void KillPendingComplete()
	{
		if (pendingComplete != null)
		{
			pendingComplete.Kill(false);
			pendingComplete = null;
		}
	}
}
