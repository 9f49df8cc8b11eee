/*
 * Serves level definitions from one LevelsList asset, loaded from Resources on first access and
 * cached in a static field.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/LevelsListAsset", menuName = "GameConfigs/Base/LevelsListAsset", order = 1)]
public class LevelsList : ScriptableObject
{

    static LevelsList _current;
    static LevelsList current
    {
        get { return _current ?? Init(); }
    }
    static LevelsList Init()
    {
        // Takes the first LevelsList found anywhere under Resources. If there is none, indexing
        // [0] throws.
        return _current = Resources.LoadAll<LevelsList>(string.Empty)[0];
    }

    public static int GetCountLevels
    {
        get { return current.All.Count; }
    }

    public static LevelItem GetLevelInfo(int id)
    {
        // id is a zero-based index into All. LevelItem is a struct, so callers get a copy.
        return current.All[id];
    }


    [Serializable]
    public struct LevelItem
    {
        public string name;
        [Multiline]
        public string description;

        public Sprite LevelImage;

        public int price;
        public bool isDiamondPrice;
    }

    public System.Collections.Generic.List<LevelItem> All;
}
