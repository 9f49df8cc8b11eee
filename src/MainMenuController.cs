/*
 * Runs the main menu scene. Awake initializes ads, analytics and player data, resets timeScale to
 * 1, subscribes the top and down windows to money events and initializes every window. On the
 * first run Start plays a camera intro that ends on the start screen; on later runs it places the
 * camera at the intro's end pose and opens the main menu. Each screen closes the one
 * LastOpenWindowMethod names, pushes its Open method onto BackStack, and opens its windows after a
 * 0.5 second delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour {
    public static MainMenuController current;
    public StartWindow startWindow;
    public TopWindow topWindow;
    public DownWindow downWindow;
    public GarageWindow garageWindow;
    public LeftWindow leftWindow;
    public StoreWindow storeWindow;
    public BaseWindow settingsWindow;
    public BaseWindow chooseLevelWindow;
    public LoadingWindow loadingWindow;
    public NoMoneyPopupWindow noMoneyPopupWindow;

    [SerializeField] private CameraMove cameraMove;
    [SerializeField] Image SwipeImage;
    [SerializeField] Transform pointLookCamera;

    /// <summary>
    /// CloseLastOpenedWindow uses this to pick the Close method to call. OpenGarage and CloseGarage
    /// show an ad only when it is not null.
    /// </summary>
    private System.Action LastOpenWindowMethod;
    private Stack<System.Action> BackStack;

    private Tweener watchingCameraLoop;
    /// <summary>
    /// Stays non-null until the intro sequence completes, which is how FastOpenStart tells that the
    /// intro is still playing.
    /// </summary>
    private Sequence open;
    private Tween SoOpen;

    private void Awake() {
        AdData.Init();
        Analitics.Init();
        PlayerData.Init();
        Time.timeScale = 1;

        // Removed again in OnDestroy so the handlers do not stay on the static PlayerData events
        // after this scene is gone.
        PlayerData.AddMoneyEvent += topWindow.AddMoneyHandler;
        PlayerData.RemoveMoneyEvent += topWindow.RemoveMoneyHandler;

        PlayerData.AddMoneyEvent += downWindow.AddMoneyHandler;
        PlayerData.RemoveMoneyEvent += downWindow.RemoveMoneyHandler;

        BackStack = new Stack<System.Action>();
        current = this;
        startWindow.Init();
        topWindow.Init();
        downWindow.Init();
        garageWindow.Init(cameraMove);
        leftWindow.Init();
        storeWindow.Init();
        settingsWindow.Init();
        chooseLevelWindow.Init();
        loadingWindow.Init();
        noMoneyPopupWindow.Init();
    }

    private void Start() {
        if (!PlayerData.WasStart) {
            OpenStart();
            PlayerData.WasStart = true;
        } else {
            // Puts the camera at the offset and z position that CloseStart animates to, which
            // skips the intro.
            cameraMove.cameraRotationFollow.Offset = new Vector3(0, 9, 0);
            cameraMove.transform.localPosition = cameraMove.transform.localPosition.SetZ(30);
            cameraMove.transform.localEulerAngles = new Vector3(-15, -180, 0);
            OpenMainMenu();
        }
    }

    public void OpenStart() {
        SwipeImage.gameObject.SetActive(false);
        // Camera control and the swipe surface stay off until the handler added in CloseStart
        // turns them back on.
        cameraMove.enabled = false;
        CloseLastOpenedWindow();
        BackStack.Push(OpenStart);
        Vector3 nowRotationTarget = cameraMove.cameraRotationFollow.Offset;
        Vector3 endRotationTarget = new Vector3(-0.6f, 3f, 0);
        open = DOTween.Sequence();
        // Runs on scaled time. The camera moves to z 36 and the follow offset blends to the end
        // target over 2 seconds, and from 2.5 seconds the follow speed falls to 0.3. At timeScale
        // 1 the sequence lasts 2.8 seconds.
        open.Append(
            cameraMove.transform.DOLocalMoveZ(36, 2f)
        ).Join(DOVirtual.Float(0, 1, 2, value => {
                cameraMove.cameraRotationFollow.Offset = Vector3.Lerp(nowRotationTarget, endRotationTarget, value);
            }).OnComplete(() => {
                // This separate delayed call starts 0.5 seconds after the offset blend ends. Only
                // here does LastOpenWindowMethod become OpenStart, and timeScale returns to 1
                // after any FastOpenStart speed-up.
                SoOpen = DOVirtual.DelayedCall(0.5f, () => {
                    LastOpenWindowMethod = OpenStart;
                    startWindow.OpenWindow(0.5f);
                    Time.timeScale = 1;
                });
            })
        ).Join(DOVirtual.Float(cameraMove.cameraRotationFollow.speed, 0.3f, 0.3f, speedValue => {
            cameraMove.cameraRotationFollow.speed = speedValue;
        }).SetDelay(2.5f));
        open.SetEase(Ease.InQuad);
        open.OnComplete(() => {
            // Shakes the look point for 30 seconds with strength 2, vibrato 1 and randomness 180,
            // with no snapping or fade-out, and repeats until CloseStart kills it.
            watchingCameraLoop = pointLookCamera.DOShakePosition(30, 2, 1, 180, false, false).SetLoops(-1);
            open = null;
        });
    }

    public void CloseStart() {
        if (watchingCameraLoop != null) watchingCameraLoop.Kill();
        pointLookCamera.localPosition = Vector3.zero;

        Sequence close = DOTween.Sequence();
        Vector3 nowRotationTarget = cameraMove.cameraRotationFollow.Offset;
        Vector3 endRotationTarget = new Vector3(0, 9, 0);
        // The follow speed reaches 5 in 0.1 seconds, and only then does the start window begin
        // closing. Meanwhile the camera returns to z 30 after a 0.5 second delay, and the offset
        // blends to (0, 9, 0) over 0.5 seconds.
        close.Append(DOVirtual.Float(cameraMove.cameraRotationFollow.speed, 5f, 0.1f, (speedValue) => {
            cameraMove.cameraRotationFollow.speed = speedValue;
        }).OnComplete(() => {
            startWindow.CloseWindow(0.5f);
            startWindow.CloseWindowCompleteEvent += () => {
                SwipeImage.gameObject.SetActive(true);
                cameraMove.enabled = true;
            };
        })).Join(cameraMove.transform.DOLocalMoveZ(30, 0.5f).SetDelay(0.5f)).Join(DOVirtual.Float(0, 1, 0.5f, value => {
            cameraMove.cameraRotationFollow.Offset = Vector3.Lerp(nowRotationTarget, endRotationTarget, value);
        }));
        // SetUpdate(true) keeps the close on unscaled time, so it plays at the same pace whatever
        // timeScale is set.
        close.SetEase(Ease.Linear).SetUpdate(true);
    }

    public void FastOpenStart() {
        if (open != null) {
            // Triples scaled time so the intro sequence plays three times faster; the start
            // window's delayed call sets it back to 1.
            Time.timeScale = 3;
        }
    }

    public void OpenMainMenu() {
        CloseLastOpenedWindow();
        BackStack.Push(OpenMainMenu);
        DOVirtual.DelayedCall(0.5f, () => {
            LastOpenWindowMethod = OpenMainMenu;
            topWindow.OpenWindow(0.5f, true, true, true);
            downWindow.OpenWindow(0.5f, true);
        }).SetUpdate(true);
    }

    public void CloseMainMenu() {
        topWindow.CloseWindow(0.5f);
        downWindow.CloseWindow(0.5f);
    }

    public void ReopenGarage() {
        garageWindow.SetCameraWillNotMove();
        // Clearing this makes the close below and the OpenGarage call skip their ads, and makes
        // OpenGarage's own close step do nothing. The explicit close below still shuts the garage.
        LastOpenWindowMethod = null;
        CloseLastOpenedWindow(OpenGarage);
        // Drops the top entry, which OpenGarage then replaces by pushing itself, so the stack
        // depth is unchanged.
        BackStack.Pop();
        garageWindow.SetCameraWillNotMove();
        OpenGarage();
    }

    public void OpenGarage() {
        // Arriving from another screen, LastOpenWindowMethod is set, so an ad shows; through
        // ReopenGarage it is null, so none does.
        if (LastOpenWindowMethod != null) {
            AdData.ShowAd();
            Debug.Log("show");
        }

        CloseLastOpenedWindow();
        BackStack.Push(OpenGarage);
        DOVirtual.DelayedCall(0.5f, () => {
            LastOpenWindowMethod = OpenGarage;
            topWindow.OpenWindow(0.5f, true, true, true);
            garageWindow.OpenWindow(0.5f);
            leftWindow.OpenWindow(0.5f, true);
            downWindow.OpenWindow(0.5f, false);
        }).SetUpdate(true);
    }

    public void CloseGarage() {
        // Leaving the garage through CloseLastOpenedWindow means LastOpenWindowMethod is
        // OpenGarage, so an ad shows here too.
        if (LastOpenWindowMethod != null) {
            AdData.ShowAd();
            Debug.Log("show");
        }

        topWindow.CloseWindow(0.5f);
        garageWindow.CloseWindow(0.5f);
        leftWindow.CloseWindow(0.5f);
        downWindow.CloseWindow(0.5f);
    }

    /// <summary>
    /// This parameterless overload lets the store fit a System.Action for BackStack and
    /// LastOpenWindowMethod, so a back press reopens the store with goods type 0.
    /// </summary>
    void OpenStore() {
        OpenStore(0);
    }

    public void OpenStore(int typeGoods) {
        CloseLastOpenedWindow();
        BackStack.Push(OpenStore);
        // Unlike the other screens this is set before the delay, so a close during the delay
        // already targets the store.
        LastOpenWindowMethod = OpenStore;
        DOVirtual.DelayedCall(0.5f, () => {
            topWindow.OpenWindow(0.5f, true, true, false);
            storeWindow.OpenWindow(0.5f, typeGoods);
            leftWindow.OpenWindow(0.5f, false);
        }).SetUpdate(true);
    }

    public void CloseStore() {
        topWindow.CloseWindow(0.5f);
        storeWindow.CloseWindow(0.5f);
        leftWindow.CloseWindow(0.5f);
    }

    public void OpenSettings() {
        CloseLastOpenedWindow();
        BackStack.Push(OpenSettings);
        DOVirtual.DelayedCall(0.5f, () => {
            LastOpenWindowMethod = OpenSettings;
            leftWindow.OpenWindow(0.5f, false);
            settingsWindow.OpenWindow(0.5f);
        }).SetUpdate(true);
    }

    public void CloseSettings() {
        leftWindow.CloseWindow(0.5f);
        settingsWindow.CloseWindow(0.5f);
    }

    public void OpenChooseLevel() {
        CloseLastOpenedWindow();
        BackStack.Push(OpenChooseLevel);
        DOVirtual.DelayedCall(0.5f, () => {
            LastOpenWindowMethod = OpenChooseLevel;
            topWindow.OpenWindow(0.5f, true, true, true);
            leftWindow.OpenWindow(0.5f, false);
            chooseLevelWindow.OpenWindow(0.5f);
        }).SetUpdate(true);
    }

    public void CloseChooseLevel() {
        topWindow.CloseWindow(0.5f);
        leftWindow.CloseWindow(0.5f);
        chooseLevelWindow.CloseWindow(0.5f);
    }

    /// <summary>
    /// This empty overload serves only as a delegate identity for LastOpenWindowMethod and
    /// CloseLastOpenedWindow; calling it does nothing.
    /// </summary>
    public void OpenNoMoneyPopup() {
    }

    public void OpenNoMoneyPopup(TypeGoods typeGoods) {
        // The popup is never pushed onto BackStack, so BackPress treats it as an overlay on the
        // screen below.
        CloseLastOpenedWindow();
        noMoneyPopupWindow.typeGoods = typeGoods;
        DOVirtual.DelayedCall(0.5f, () => {
            LastOpenWindowMethod = OpenNoMoneyPopup;
            leftWindow.OpenWindow(0.5f, false);
            noMoneyPopupWindow.OpenWindow(0.5f);
        }).SetUpdate(true);
    }

    public void CloseNoMoneyPopup() {
        leftWindow.CloseWindow(0.5f);
        noMoneyPopupWindow.CloseWindow(0.5f);
    }

    public void BackPress() {
        if (BackStack.Count > 1) {
            CloseLastOpenedWindow();
        } else if (LastOpenWindowMethod != OpenNoMoneyPopup) {
            // Only the first screen is on the stack: there is nothing to go back to.
            return;
        }

        // Example: with stack [OpenMainMenu, OpenGarage] and the popup shown, the popup closes and
        // the first pop is skipped. OpenGarage is then popped and rerun, pushing itself again, so
        // the garage returns with the stack unchanged.
        if (LastOpenWindowMethod != OpenNoMoneyPopup) {
            BackStack.Pop();
        }

        System.Action method = BackStack.Pop();
        method();
    }

    public void LoadLevel(int level) {
        Action<int> loadlevel = (id) => {
            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(id);
            loadingWindow.StartLoadingLevel(asyncOperation);
        };
        loadingWindow.OpenWindowCompleteEvent += () => {
            DG.Tweening.DOTween.KillAll(false);
            loadlevel(level);
        };
        CloseLastOpenedWindow();
        // Runs on scaled time, so the delay follows whatever timeScale the menu has.
        DOVirtual.DelayedCall(0.5f, () => { loadingWindow.OpenWindow(0.3f); });
    }

    /// <summary>
    /// Takes the method explicitly so ReopenGarage can close the garage after clearing
    /// LastOpenWindowMethod. Null or an unlisted method closes nothing.
    /// </summary>
    void CloseLastOpenedWindow(System.Action method) {
        if (method == OpenMainMenu) {
            CloseMainMenu();
        } else if (method == OpenGarage) {
            CloseGarage();
        } else if (method == OpenSettings) {
            CloseSettings();
        } else if (method == OpenStore) {
            CloseStore();
        } else if (method == OpenChooseLevel) {
            CloseChooseLevel();
        } else if (method == OpenNoMoneyPopup) {
            CloseNoMoneyPopup();
        } else if (method == OpenStart) {
            CloseStart();
        }
    }

    void CloseLastOpenedWindow() {
        CloseLastOpenedWindow(LastOpenWindowMethod);
    }

    private void OnDestroy() {
        PlayerData.AddMoneyEvent -= topWindow.AddMoneyHandler;
        PlayerData.RemoveMoneyEvent -= topWindow.RemoveMoneyHandler;

        PlayerData.AddMoneyEvent -= downWindow.AddMoneyHandler;
        PlayerData.RemoveMoneyEvent -= downWindow.RemoveMoneyHandler;
    }

    private void OnApplicationFocus(bool focus) {
        if (!focus) {
            PlayerData.Save();
        } else {
            TimerBase.LoadFromPlayerSaveData();
        }
    }

    void OnApplicationQuit() {
        OnApplicationFocus(false);
    }
}
