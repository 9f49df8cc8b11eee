/*
 * Drives the in-game screens by swapping groups of windows. Each Open method closes the screen
 * that LastOpenWindowMethod names and pushes itself onto BackStack. After baseTimeOpen seconds of
 * unscaled time it records itself as the last screen and animates its windows in. BackPress
 * replays the previous Open from the stack, so going back uses the same open path. Results and
 * pause freeze the game through MainGameController.SetPause(true), while the navigation and fly
 * screens unfreeze it once defaultWindow finishes opening.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameUIController : MonoBehaviour {
    public static GameUIController current;

    /// <summary>
    /// Used both as the delay before a screen opens and as the duration of each window's open and
    /// close animation.
    /// </summary>
    public float baseTimeOpen = 0.3f;

    public BaseWindow backWindow;
    public BaseWindow defaultWindow;
    public NavigationWindow navigationWindow;
    public ManikinFlyWindow manikinFlyWindow;
    public ResultWindow resultWindow;
    public LoadingWindow loadingWindow;
    public SettingsWindow pauseWindow;
    public LeftWindow leftWindow;

    public NitroEffect nitroEffect;

    /// <summary>
    /// Null until the first delayed open fires, so the first CloseLastOpenedWindow closes nothing.
    /// It changes only when an open's delay ends, so until then closes still target the previous
    /// screen.
    /// </summary>
    private System.Action LastOpenWindowMethod;
    /// <summary>
    /// Holds Open methods, top being the screen now shown; BackPress pops twice, so it acts only on
    /// two entries or more.
    /// </summary>
    private Stack<System.Action> BackStack;

    /// <summary>
    /// Sets the static current first so other objects can reach this controller, and initializes
    /// every window before OpenNavigation shows the first screen.
    /// </summary>
    public void Init() {
        current = this;
        BackStack = new Stack<System.Action>();
        defaultWindow.Init();

        navigationWindow.Init();
        manikinFlyWindow.Init();
        resultWindow.Init();
        loadingWindow.Init();
        pauseWindow.Init();
        leftWindow.Init();
        backWindow.Init();

        OpenNavigation();
    }

    public void OpenNavigation() {
        CloseLastOpenedWindow();
        BackStack.Push(OpenNavigation);
        // Replaces the handler on every call, so each open of defaultWindow runs SetPause(false) once.
        defaultWindow.OpenWindowCompleteEvent = () => { MainGameController.current.SetPause(false); };
        // SetUpdate(true) runs the delay on unscaled time, so a screen still opens while the game
        // is paused with timeScale at 0.
        DOVirtual.DelayedCall(baseTimeOpen, () => {
            LastOpenWindowMethod = OpenNavigation;
            navigationWindow.OpenWindow(baseTimeOpen);
            defaultWindow.OpenWindow(baseTimeOpen);
        }).SetUpdate(true);
    }

    public void CloseNavigation() {
        navigationWindow.CloseWindow(baseTimeOpen);
        defaultWindow.CloseWindow(baseTimeOpen);
    }

    public void OpenFlyManikin() {
        CloseLastOpenedWindow();
        BackStack.Push(OpenFlyManikin);
        // Assigned with = as in OpenNavigation, so defaultWindow carries only this one unpause
        // handler.
        defaultWindow.OpenWindowCompleteEvent = () => { MainGameController.current.SetPause(false); };
        DOVirtual.DelayedCall(baseTimeOpen, () => {
            LastOpenWindowMethod = OpenFlyManikin;
            manikinFlyWindow.OpenWindow(baseTimeOpen);
            defaultWindow.OpenWindow(baseTimeOpen);
        }).SetUpdate(true);
    }

    public void CloseFlyManikin() {
        manikinFlyWindow.CloseWindow(baseTimeOpen);
        defaultWindow.CloseWindow(baseTimeOpen);
    }

    public void SetAndOpenResults(float score, float time, float total, float countMoney, float countDiamond) {
        resultWindow.SetResults(score, time, total, countMoney, countDiamond);
        // The level reported is the build index minus one, so a scene at build index 3 reports
        // level 2. The int casts truncate, so 12.9 coins are reported as 12.
        Analitics.EndLevel(SceneManager.GetActiveScene().buildIndex - 1, PlayerData.IdActiveCar, (int) countMoney, (int) countDiamond);
        OpenResults();
    }

    public void OpenResults() {
        Dordevel.DordevelAds.ShowAd();
        CloseLastOpenedWindow();
        BackStack.Push(OpenResults);
        // Pauses at once rather than after the delay, so the game is already frozen while the
        // previous screen animates out.
        MainGameController.current.SetPause(true);
        DOVirtual.DelayedCall(baseTimeOpen, () => {
            LastOpenWindowMethod = OpenResults;
            resultWindow.OpenWindow(baseTimeOpen);
            backWindow.OpenWindow(baseTimeOpen);
        }).SetUpdate(true);
    }

    public void CloseResults() {
        resultWindow.CloseWindow(baseTimeOpen);
        backWindow.CloseWindow(baseTimeOpen);
    }

    public void OpenPause() {
        CloseLastOpenedWindow();
        BackStack.Push(OpenPause);
        MainGameController.current.SetPause(true);

        DOVirtual.DelayedCall(baseTimeOpen, () => {
            LastOpenWindowMethod = OpenPause;
            leftWindow.OpenWindow(baseTimeOpen, false);
            pauseWindow.OpenWindow(baseTimeOpen);
            backWindow.OpenWindow(baseTimeOpen);
        }).SetUpdate(true);
    }

    public void ClosePause() {
        leftWindow.CloseWindow(baseTimeOpen);
        pauseWindow.CloseWindow(baseTimeOpen);
        backWindow.CloseWindow(baseTimeOpen);
    }

    /// <summary>
    /// Delegate equality compares target and method, so a new method-group conversion such as
    /// OpenPause matches the one stored earlier. Null or any other value closes nothing.
    /// </summary>
    void CloseLastOpenedWindow() {
        if (LastOpenWindowMethod == OpenNavigation) {
            CloseNavigation();
        } else if (LastOpenWindowMethod == OpenFlyManikin) {
            CloseFlyManikin();
        } else if (LastOpenWindowMethod == OpenPause) {
            ClosePause();
        } else if (LastOpenWindowMethod == OpenResults) {
            CloseResults();
        }
    }

    /// <summary>
    /// Pops the current screen, then pops and reruns the one below; the rerun Open pushes itself
    /// back. With one entry there is nothing below, and nothing happens.
    /// </summary>
    public void BackPress() {
        if (BackStack.Count > 1) {
            CloseLastOpenedWindow();
        } else {
            return;
        }

        // Example: stack [OpenNavigation, OpenPause] closes the pause windows and discards
        // OpenPause. It then pops OpenNavigation and calls it; that call pushes itself again and
        // leaves [OpenNavigation].
        BackStack.Pop();
        System.Action method = BackStack.Pop();
        method();
    }

    public void LoadLevel(int level) {
        AdData.ShowAd();
        System.Action<int> loadlevel = (id) => {
            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(id);
            loadingWindow.StartLoadingLevel(asyncOperation);
        };
        // Added with +=, so it joins any handlers already on the event. KillAll(false) stops every
        // running tween without completing it before the scene load starts.
        loadingWindow.OpenWindowCompleteEvent += () => {
            DG.Tweening.DOTween.KillAll(false);
            loadlevel(level);
        };
        CloseLastOpenedWindow();
        // SetUpdate(true), unlike LoadLevel in MainMenuController, so the delay also runs while the
        // results screen holds timeScale at 0.
        DOVirtual.DelayedCall(0.5f, () => { loadingWindow.OpenWindow(0.3f); }).SetUpdate(true);
    }

    public void ShowEverPlay() {
        if (Everyplay.IsSupported()) {
            Everyplay.PlayLastRecording();
        }
    }

    public void Replay() {
        // Reloads the scene that is active now through the same loading path.
        LoadLevel(SceneManager.GetActiveScene().buildIndex);
    }

    void OnDestroy() {
        // Clears the static reference so it does not point at a destroyed controller after the
        // scene unloads.
        current = null;
    }
}
