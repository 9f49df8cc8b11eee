/*
 * Static store of the player's progress: one SaveData instance, persisted through SaveController
 * under a single key and reached through static getters, currency operations and volume
 * properties. Init must run before any other member, since they all read _current. Changes stay in
 * memory until Save is called. Currency and volume changes raise static events so listeners can
 * update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PlayerData {
    const string saveKey = "Data";
    SaveData playerSave;
    /// <summary>
    /// The only instance. Init creates it, and it stays null until then.
    /// </summary>
    static PlayerData _current;
    #region Enebtes
    public static System.Action<int, TypeGoods> AddMoneyEvent;
    public static System.Action<int, TypeGoods> RemoveMoneyEvent;
    #endregion
    public static int CountTrackGame = 0;
    public static bool WasStart;
    [Serializable]
    public class SaveData {
        /// <summary>
        /// Stays DateTime.MinValue until the first Save stamps it.
        /// </summary>
        public DateTime LastSave = DateTime.MinValue;
        public float musicVolume;
        public float soundVolume;
        public int Diamonds;
        public int Money;
        public int Manikin;
        public int idActiveCar;
        public List<CarData> BoughtCars;
        public List<LevelData> IdsBoughtRacingLevels;
        public Dictionary<string, Timer> timers;

        /// <summary>
        /// The collections are created here so a new save never holds null lists.
        /// </summary>
        public SaveData() {
            BoughtCars = new List<CarData>();
            IdsBoughtRacingLevels = new List<LevelData>();
            timers = new Dictionary<string, Timer>();
        }
    }
    [Serializable]
    public class CarData {
        public int id;
        public int nowSpeedLevel;
        public int nowPowerLevel;
        public int nowMobilityLevel;

        public CarData(int id) {
            this.id = id;
        }
    }
    [Serializable]
    public class LevelData {
        public int id;
        public float FlyRecord;
        public int ScoreRecord;

        public LevelData(int id) {
            this.id = id;
        }
    }
    /// <summary>
    /// Once _current exists, further calls do nothing.
    /// </summary>
    public static void Init() {
        if (_current == null) {
            _current = new PlayerData();

            if (!SaveController.HasSaveGame(saveKey)) {
                _current.playerSave = new SaveData();

                // First-run defaults, including car 0 and level 0 as already owned. They are
                // written out at once so the next start takes the load path.
                _current.playerSave.soundVolume = 1;
                _current.playerSave.musicVolume = 0.1f;
                _current.playerSave.Diamonds = 5;
                _current.playerSave.Money = 50;
                _current.playerSave.Manikin = 10;
                _current.playerSave.BoughtCars.Add(new CarData(0));
                _current.playerSave.IdsBoughtRacingLevels.Add(new LevelData(0));
                Save();
            } else {
                _current.playerSave = SaveController.LoadPrefData<SaveData>(saveKey);
                // A loaded save whose timers came back null gets an empty dictionary, so
                // GetTimersDictionary does not hand out null.
                if (_current.playerSave.timers == null)
                    _current.playerSave.timers = new Dictionary<string, Timer>();
            }
        }
    }

    public static void Save() {
        // Stamped before writing, so the stored save carries its own save time.
        _current.playerSave.LastSave = DateTime.Now;
        SaveController.SavePrefData(saveKey, _current.playerSave);
    }

    public static DateTime GetLastSaveTime {
        get {
            return _current.playerSave.LastSave;
        }
    }

    #region Timers
    public static Dictionary<string, Timer> GetTimersDictionary {
        get {
            return _current.playerSave.timers;
        }
    }
    #endregion
    #region Cars
    public static int IdActiveCar {
        get {
            return _current.playerSave.idActiveCar;
        }

        // Ids not found in BoughtCars are silently ignored, so only an owned car id can be set
        // here.
        set {
            var car = GetBoughtCar(value);
            if (car != null)
                _current.playerSave.idActiveCar = value;
        }
    }

    public static CarData GetBoughtCar(int id) {
        // Returns null for a car that is not bought. If there are duplicate entries, the first one
        // wins.
        return _current.playerSave.BoughtCars.Find(x => x.id == id);
    }

    #endregion
    #region Levels
    public static LevelData GetBoughtLevel(int id) {
        return _current.playerSave.IdsBoughtRacingLevels.Find(x => x.id == id);
    }
    #endregion

    public static int GetNowMoney() {
        return _current.playerSave.Money;
    }

    public static int GetNowDiamond() {
        return _current.playerSave.Diamonds;
    }

    public static int GetNowManikin() {
        return _current.playerSave.Manikin;
    }

    /// <summary>
    /// There is no bounds check, so a negative count lowers the balance. A type without a case
    /// changes nothing, but the event still fires.
    /// </summary>
    public static void AddMoney(int count, TypeGoods typeGoods) {
        switch (typeGoods) {
            case TypeGoods.Diamond:
                _current.playerSave.Diamonds += count;
                break;

            case TypeGoods.Money:
                _current.playerSave.Money += count;
                break;

            case TypeGoods.Manikin:
                _current.playerSave.Manikin += count;
                break;

            default:
                break;
        }
        if (AddMoneyEvent != null)
            AddMoneyEvent(count, typeGoods);
    }

    public static bool RemoveMoney(int count, TypeGoods typeGoods)
    {
        // Example: with Money 50, RemoveMoney(60, Money) returns false, leaves 50 and raises no
        // event, while RemoveMoney(20, Money) leaves 30 and returns true.
        if (IsEnoughtMoneyForRemove(count, typeGoods)) {
            switch (typeGoods) {
                case TypeGoods.Diamond:
                    _current.playerSave.Diamonds -= count;
                    break;

                case TypeGoods.Money:
                    _current.playerSave.Money -= count;
                    break;

                case TypeGoods.Manikin:
                    _current.playerSave.Manikin -= count;
                    break;

                default:
                    break;
            }
            if (RemoveMoneyEvent != null)
                RemoveMoneyEvent(count, typeGoods);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Types without a case can never be removed.
    /// </summary>
    public static bool IsEnoughtMoneyForRemove(int count, TypeGoods typeGoods) {
        switch (typeGoods) {
            case TypeGoods.Diamond:
                return _current.playerSave.Diamonds >= count;

            case TypeGoods.Money:
                return _current.playerSave.Money >= count;

            case TypeGoods.Manikin:
                return _current.playerSave.Manikin >= count;

            default:
                return false;
        }
    }

    public static void BuyCar(int id) {
        // Ownership is not checked here or in BuyLevel, so buying again adds a duplicate entry.
        _current.playerSave.BoughtCars.Add(new CarData(id));
    }

    public static void BuyLevel(int id) {
        _current.playerSave.IdsBoughtRacingLevels.Add(new LevelData(id));
    }

    public static System.Action<float> SoundVolumeChangedEvent;

    public static float soundVolume {
        get {
            return _current.playerSave.soundVolume;
        }

        set {
            // Volume setters update memory and notify listeners. The value is not written out
            // until Save.
            _current.playerSave.soundVolume = value;
            Debug.Log(_current.playerSave.soundVolume);
            if (SoundVolumeChangedEvent != null)
                SoundVolumeChangedEvent(value);
        }
    }

    public static System.Action<float> MusicVolumeChangedEvent;

    public static float musicVolume {
        get {
            return _current.playerSave.musicVolume;
        }

        set {
            _current.playerSave.musicVolume = value;
            if (MusicVolumeChangedEvent != null) {
                MusicVolumeChangedEvent(value);
            }
        }
    }
}
