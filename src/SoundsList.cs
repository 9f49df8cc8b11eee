/*
 * Sound catalog stored as a ScriptableObject asset, loaded lazily from Resources and queried
 * statically by index or name. SoundName wraps a name string and converts implicitly to and from
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class SoundName
{
    public string Name;

    public static implicit operator SoundName(string value)
    {
        return new SoundName { Name = value };
    }

    public static implicit operator string(SoundName value)
    {
        // Converting a null SoundName throws NullReferenceException.
        return value.Name;
    }
}
[CreateAssetMenu(fileName = "Assets/Resources/SoundsListAsset", menuName = "GameConfigs/Base/SoundsListAsset", order = 1)]
public class SoundsList : ScriptableObject
{
    static SoundsList _current;
    public List<SoundItem> All;

    static SoundsList current
    {
        get { return _current ?? Init(); }
    }

    static SoundsList Init()
    {
        // Takes the first SoundsList found under any Resources folder. If there is none, indexing
        // [0] throws.
        _current = Resources.LoadAll<SoundsList>(string.Empty)[0];
        return _current;
    }

    [Serializable]
    public class SoundItem
    {
        public string Name;
        public AudioClip audio;
        public bool isLoop;
    }

    public static SoundItem Get(int id)
    {
        return current.All[id];
    }

    public static SoundItem Get(string name)
    {
        // Returns null when no item matches. With duplicate names the first wins, as in GetId,
        // which returns -1 when nothing matches.
        return current.All.Find(x => x.Name == name);
    }

    public static int GetId(string name)
    {
        return current.All.FindIndex(x => x.Name == name);
    }

    public static List<string> AllNames {
        get {
            // Builds a new list on every call.
            return current.All.Select(x => x.Name).ToList();
        }
    }
}
