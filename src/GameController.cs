/*
 * Runs one round: places the car at the spawn point, passes UI gas and nitro input to it, reports
 * the distance to the goal and the speed, and scores the manikin's flight. Init must be called
 * before Start, since Start reads the car and manikin that Init stores. Entering the goal block's
 * zone switches cameras, takes control away, slows time briefly and arms the glass break. A hit on
 * the block launches the manikin, and the end of its flight leads to rewards and the results
 * window.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    [SerializeField]
    private CameraController cameraController;

    [SerializeField]
    private BlockScript goalBlock;

    [SerializeField]
    private Transform SpawnPoint;


    private CarController car;
    private ManikinScript manikin;

    #region GameSettings

    [Header("Game settings")]
    /// <summary>
    /// множетель на который умножается скорость перед тем как сбить ангела
    /// </summary>
    [SerializeField]
    private float hitPower;
    #endregion
    #region rating properties

    public int distance;
    private float StartDistance;
    private bool TargetIsDone;

    #endregion

    private Tween checkEndTimeGame;

    #region events 

    private Action ManikinBeatGlassEvent;

    #endregion



    public void Init(CarController gameCar)
    {
        GameUIController.current.navigationWindow.GazEvent += SetGaz;
        GameUIController.current.navigationWindow.NitroEvent += SetNitro;

        car = gameCar;
        manikin = car.GetComponentInChildren<ManikinScript>(true);

        car.transform.position = SpawnPoint.position;
        car.transform.eulerAngles = SpawnPoint.eulerAngles;

        manikin.Init();
    }

    private void Start()
    {
        Everyplay.SetLowMemoryDevice(true);
        Everyplay.SetMotionFactor(4);
        Time.timeScale = 1f;

        // Slot 0 is replaced with the car's own camera before Init activates it, so that camera
        // becomes the main camera and the nitro field-of-view target.
        cameraController.listCamera[0] = car.GetComponentInChildren<Camera>();
        cameraController.Init(manikin.watchCameraPoint);

        car.SetCameraForNitroEffect(cameraController.GetCamera(0));

        manikin.ManikinGetHitEvent += ManikinGetHitHandler;

        //calibrate accelerometer
        ControlLogic.CalibrateAccelerometer();

        //calculate distance
        StartDistance = (int)MagicNumbers.ConvertToRealMetras(goalBlock.transform.position.z - car.transform.position.z);

        goalBlock.SomebodyHitEvent += CollisionHandler;
        goalBlock.ZoneCollisionEnterEvent += CarEnterToZoneCollisionHandler;
    }
    private void FixedUpdate()
    {
        if (ManikinBeatGlassEvent != null)
        {
            // Armed by the zone handler; it fires once, when the watch point passes 3 units beyond
            // the glass along z, and then clears itself.
            if (manikin.watchCameraPoint.position.z > (car.GetGlassPositionAxisZ + 3f))
            {
                ManikinBeatGlassEvent();
                ManikinBeatGlassEvent = null;
            }
        }
    }

    private void Update()
    {
        // Uses only the z gap, recomputed every frame.
        distance = (int)MagicNumbers.ConvertToRealMetras(goalBlock.transform.position.z - car.transform.position.z);
        GameUIController.current.navigationWindow.SetDistanceAndSpeed(
            distance, (int)car.currentSpeed);
    }


    #region CarEvents

    public void SetGaz(bool down)
    {
        // Recording starts with the first gas press.
        if (!Everyplay.IsRecording())
        {
            Everyplay.StartRecording();
        }
        Debug.Log(ControlLogic.GetGasInputAccess(down));
        car.SetGasDown(ControlLogic.GetGasInputAccess(down));
    }

    public void SetNitro(bool down)
    {
        var pressed = ControlLogic.GetNitroInputAccess(down);
        car.SetNitroDown(pressed,
            value =>
            {
                GameUIController.current.navigationWindow.SetNitroRange(value);
            });
    }
    #endregion

    private void CollisionHandler(string tag)
    {
        // Unsubscribing first stops the block event from launching the manikin again.
        goalBlock.SomebodyHitEvent -= CollisionHandler;

        // Launch strength is the speed at impact times hitPower.
        manikin.TakeCollision(car.currentSpeed * hitPower);

        manikin.FlyTimeChangedAction =
            time =>
            {
                GameUIController.current.manikinFlyWindow.SetFlyTime(time);
            };
        manikin.ManikinEndFlyEvent += ManikinEndFly;
    }

    private void CarEnterToZoneCollisionHandler()
    {
        ManikinBeatGlassEvent += car.BeatGlass;

        goalBlock.ZoneCollisionEnterEvent -= CarEnterToZoneCollisionHandler;

        cameraController.NextCamera();

        manikin.SwitchTypeManicen();
        GameUIController.current.OpenFlyManikin();

        ControlLogic.CatchControl(false);
        Sequence seq = DOTween.Sequence();
        // Time slows from 1 to 0.3 over the first second. The joined second tween waits 4 s, so it
        // brings time back to 1 between 4 s and 5 s, while the field of view narrows to 50 over
        // the first 3 s.
        seq.Append(DOVirtual.Float(1f, .3f, 1f, time => { Time.timeScale = time; }));
        seq.Join(DOVirtual.Float(.3f, 1f, 1f, time => { Time.timeScale = time; }).SetDelay(4f));

        seq.Join(cameraController.main.DOFieldOfView(50f, 3f));

        Action<bool> OnPauseHandler =
            value =>
            {
                if (value == true)
                    seq.Pause();
                else
                    seq.Play();
            };

        // Unscaled update keeps the sequence from being slowed by the timeScale it sets. The pause
        // handler stays subscribed until the sequence completes.
        seq.SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
        {
            MainGameController.PauseEvent -= OnPauseHandler;
        });

        MainGameController.PauseEvent += OnPauseHandler;

        DOVirtual.DelayedCall(3f, () =>
        {
            // If after 3 s the car is out of the zone but the block reports a hit, the launch is
            // run directly.
            if (!goalBlock.CheckZone() && goalBlock.CheckHit())
            {
                CollisionHandler(string.Empty);
            }
        });
    }

    private void ManikinGetHitHandler(float nowScore)
    {
        GameUIController.current.manikinFlyWindow.SetNewScore(nowScore);
    }

    private void ManikinEndFly()
    {
        // Each flight end restarts the 3 s wait, so only the last one within that window produces
        // results.
        if (checkEndTimeGame != null)
            checkEndTimeGame.Kill();

        checkEndTimeGame = DOVirtual.DelayedCall(3f, () =>
         {
             Everyplay.StopRecording();

             float scores = manikin.GetScores();
             float sec = manikin.GetFlyTime();

             // e.g. 2500 points over 12 s give res 32500 and mon 162.5, saved as 162 money, plus 2
             // + 2 = 4 diamonds.
             float res = (sec + 1f) * scores;
             float mon = res / 200f;
             float diamond = Mathf.Floor(scores / 1000f) + Mathf.Floor(sec / 5f);

             PlayerData.AddMoney((int)mon, TypeGoods.Money);

             PlayerData.AddMoney((int)diamond, TypeGoods.Diamond);
             PlayerData.Save();

             GameUIController.current.SetAndOpenResults(scores, sec, res, mon, diamond);
         });
        Debug.Log("EndFly");
    }

    public void ShowEveryPlay()
    {
        Everyplay.PlayLastRecording();
    }
}
