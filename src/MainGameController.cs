/*
 * Boots the game scene and owns pausing. Awake loads player data, registers current, starts the
 * UI, then builds the chosen car and hands it to the game controller. SetPause sets or restores
 * Time.timeScale, pauses or resumes an Everyplay recording, and raises PauseEvent. Player data is
 * saved whenever focus is lost or the app quits.
 */
using UnityEngine;

public class MainGameController : MonoBehaviour {
    public static MainGameController current;
    public GameController gameController;
    public GameUIController gameUIController;

    public static System.Action<bool> PauseEvent;

    private float currentTimeScale = 1;

    private void Awake() {
        PlayerData.Init();
        current = this;
        // current is set before this because the UI's unpause handlers call
        // MainGameController.current.SetPause.
        gameUIController.Init();
        gameController.Init(GetSelectedCar());
    }

    CarController GetSelectedCar() {
        CarsList.CarItem carItem = CarsList.GetCarInfo(PlayerData.IdActiveCar);
        PlayerData.CarData playerDataCar = PlayerData.GetBoughtCar(PlayerData.IdActiveCar);

        CarController carController = Instantiate(carItem.PrefabGameCar).GetComponent<CarController>();
        // Each stat is read at the player's upgrade level, so nowSpeedLevel 2 selects
        // speed.values[2].
        carController.Init(carItem.speed.values[playerDataCar.nowSpeedLevel], carItem.speed.GetMaxValue(),
            carItem.power.values[playerDataCar.nowPowerLevel],
            carItem.mobility.values[playerDataCar.nowMobilityLevel]
        );


        return carController;
    }

    private void OnApplicationFocus(bool focus) {
        if (!focus) {
            PlayerData.Save();
        }
    }

    void OnApplicationQuit() {
        OnApplicationFocus(false);
    }

    public void SetPause(bool value) {
        if (Everyplay.IsSupported()) {
            if (Everyplay.IsPaused() && !value) {
                Everyplay.ResumeRecording();
            } else if (Everyplay.IsRecording() && value) {
                Everyplay.PauseRecording();
            }
        }

        if (!value) {
            Time.timeScale = currentTimeScale;
        } else {
            // Keeps the scale in use, for example 1, so unpausing restores it rather than a fixed
            // value.
            currentTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }

        if (PauseEvent != null) {
            PauseEvent(value);
        }
    }
}
