using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/CarsListAsset", menuName = "GameConfigs/Base/CarsListAsset", order = 1)]
public class CarsList : ScriptableObject
{
    static CarsList _current;
    /// <summary>
    /// Loaded lazily from Resources on first access.
    /// </summary>
    static CarsList current
    {
        get { return _current ?? Init(); }
    }
    static CarsList Init()
    {
        return _current = Resources.LoadAll<CarsList>(string.Empty)[0];
    }

    public static int GetCountCar
    {
        get { return current.All.Count; }
    }

    public static CarItem GetCarInfo(int id)
    {
        return current.All[id];
    }

    // The largest value over all cars, the full length of the garage's stat bars.
    public static float maxSpeedValue
    {
        get { return current.All.Max(x => x.speed.GetMaxValue()); }
    }

    public static float maxPowerValue
    {
        get { return current.All.Max(x => x.power.GetMaxValue()); }
    }

    public static float maxMobilityValue
    {
        get { return current.All.Max(x => x.mobility.GetMaxValue()); }
    }

    [Serializable]
    public class CarItem
    {
        public string name;
        public int price;
        public bool isDiamondPrice;

        public GameObject PrefabGameCar;
        public GameObject PrefabPlatformCar;

        public LevelsOfParametr speed;
        public LevelsOfParametr power;
        public LevelsOfParametr mobility;
    }

    /// <summary>
    /// values[level] is the stat at an upgrade level, level 0 being the car as bought. prices and
    /// isDiamondPrice are indexed by the level being bought, so index 0 is unused.
    /// </summary>
    [Serializable]
    public class LevelsOfParametr
    {
        public float[] values;
        public int[] prices;
        public bool[] isDiamondPrice;

        public int countLevels
        {
            get { return values.Length; }
        }

        public float GetMaxValue()
        {
            return values.Max();
        }
    }

    public List<CarItem> All;
}
