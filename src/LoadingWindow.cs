using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the progress of a scene load started after the window has opened.
/// </summary>
public class LoadingWindow : BaseWindow
{
	[SerializeField]
	Text progressText;
	[SerializeField]
	Image progressBar;

	AsyncOperation loading;

	public override void Init()
	{
		base.Init();

		loading = null;
		ShowProgress(0);
	}

	public void StartLoadingLevel(AsyncOperation asyncOperation)
	{
		loading = asyncOperation;
		ShowProgress(loading.progress);
	}

	void Update()
	{
		if (loading == null)
			return;

		if (loading.isDone)
		{
			ShowProgress(1);
			loading = null;
		}
		else
		{
			ShowProgress(loading.progress);
		}
	}

	void ShowProgress(float progress)
	{
		progressText.text = string.Format("Loading {0}%", Mathf.FloorToInt(progress * 100));
		progressBar.fillAmount = progress;
	}
}
