/*
 * Keeps one persistent pool of flat and positional audio sources and plays named SoundsList clips
 * through static calls. Awake sets the single instance and Start builds the pools through Refresh.
 * The static members reach that instance through _current, so they need both steps to have run.
 * Flat playback takes the first idle source or takes over a random one. Positional playback
 * attaches an idle item to a transform, and the sound is dropped if none is idle.
 */
using UnityEngine;
using System;

public class Sounder : MonoBehaviour
{
    #region Singltone
    private static Sounder _current;

    /// <summary>
    /// A later Sounder destroys its own object. The first one becomes the instance, subscribes to
    /// volume changes and survives scene loads.
    /// </summary>
    private void Awake()
    {
        if(_current != null)
        {
            if (this != _current)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            _current = this;
            // The Volume setter walks both pools, so the pools must already exist when a change is
            // raised.
            PlayerData.SoundVolumeChangedEvent += (value) => Volume = value;
            DontDestroyOnLoad(_current);
        }
    }
    #endregion

    [SerializeField]
    private int Sources2DCount = 5;
    [SerializeField]
    private int Sources3DCount = 5;
    [SerializeField]
    private GameObject Prefab3DSound;

    private AudioSource[] sources2D;
    private Sound3dItem[] sources3D;

    private Transform parent2D;
    private Transform parent3D;

    void Start()
    {
        // The saved sound setting, loaded by MainMenuController.Awake, applies to all audio.
        AudioListener.volume = PlayerData.soundVolume;
        Refresh();
    }

    [ContextMenu("Refresh")]
    public void Refresh()
    {
        //Destroy
        var count = transform.childCount;
        // Walking from the last index keeps the remaining indices valid, because DestroyImmediate
        // removes each child at once.
        for (int i = count - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }

        //create
        GameObject go = new GameObject("Parent 2D");
        parent2D = go.transform;
        parent2D.SetParent(transform);


        go = new GameObject("Parent 3D");
        parent3D = go.transform;
        parent3D.SetParent(transform);


        // The counts are read on each call, so changing them and calling Refresh resizes both
        // pools.
        sources2D = new AudioSource[Sources2DCount];
        sources3D = new Sound3dItem[Sources3DCount];
        //2D
        for (int i = 0; i < Sources2DCount; i++)
        {
            go = new GameObject("Source2D-" + (i + 1));
            go.transform.SetParent(parent2D);
            sources2D[i] = go.AddComponent<AudioSource>();
            sources2D[i].playOnAwake = false;
            sources2D[i].loop = false;
        }

        for (int i = 0; i < Sources3DCount; i++)
        {
            // Each positional item is a copy of Prefab3DSound with a fresh Sound3dItem added and
            // initialised.
            go = Instantiate(Prefab3DSound);
            go.name = "Source3D-" + (i + 1);
            go.transform.SetParent(parent3D);
            sources3D[i] = go.AddComponent<Sound3dItem>();
            sources3D[i].Init();
        }
    }

    #region Play Methodes

    /// <summary>
    /// Both static entry points go through _current, so they need an existing instance.
    /// </summary>
    public static void Play2D(string name)
    {
        _current._Play2D(name);
    }

    public static void Play3D(string name, float time, Transform newParent, Vector3 localPoint)
    {
        _current._Play3D(name, time, newParent, localPoint);
    }

    #endregion
    #region Properizes

    /// <summary>
    /// This setter is write-only. It sets every flat AudioSource and every Sound3dItem to the same
    /// value.
    /// </summary>
    public static float Volume
    {
        set
        {
            for (int i = 0; i < _current.sources2D.Length; i++)
            {
                _current.sources2D[i].volume = value;
            }

            for (int i = 0; i < _current.sources3D.Length; i++)
            {
                _current.sources3D[i].Volume = value;
            }
        }
    }
    #endregion

    //Methodes
    public static void Stop()
    {
        _current.StopAll();
    }

    /// <summary>
    /// Idle sources are tried in array order, so the lowest-numbered free source is used first.
    /// </summary>
    void _Play2D(string name)
    {
        var item = SoundsList.Get(name);

        var clip = item.audio;

        for (int i = 0; i < sources2D.Length; i++)
        {
            if (sources2D[i].isPlaying == false)
            {
                sources2D[i].clip = clip;
                sources2D[i].loop = item.isLoop;
                sources2D[i].Play();
                return;
            }
        }

        // With every flat source busy, a random one is taken over with the new item's loop flag.
        var source = sources2D[UnityEngine.Random.Range(0, Sources2DCount)];

        source.clip = clip;
        source.loop = item.isLoop;
        source.Play();
    }

    void _Play3D(string name, float time, Transform newParent, Vector3 localPoint)
    {
        var item = SoundsList.Get(name);

        var clip = item.audio;

        // When every positional item is busy, the request plays nothing.
        for (int i = 0; i < sources3D.Length; i++)
        {
            if (sources3D[i].isPlaying == false)
            {
                // Reparenting makes the sound follow newParent, placed at localPoint in its space.
                sources3D[i].transform.SetParent(newParent);
                sources3D[i].transform.localPosition = localPoint;
                // A handler is added on each play and the item drops it once run; it returns the
                // item under the 3D parent once stopped.
                sources3D[i].PlaySoundIsStoppedEvent += (trans) => trans.SetParent(parent3D);
                sources3D[i].Play(clip, time);
                return;
            }
        }
    }

    /// <summary>
    /// This method belongs to the instance, unlike the static play methods.
    /// </summary>
    public bool IsPlaying(string name)
    {
        var item = SoundsList.Get(name);

        var clip = item.audio;

        // Only flat sources are checked, and a source counts only while it plays that clip.
        for (int i = 0; i < sources2D.Length; i++)
        {
            if (sources2D[i].clip == clip && sources2D[i].isPlaying)
            {
                return true;
            }
        }

        return false;
    }

    public void StopAll()
    {
        // This goes through _current even though it is an instance method. Positional items are
        // hard-stopped rather than just stopped.
        for (int i = 0; i < _current.sources2D.Length; i++)
        {
            _current.sources2D[i].Stop();
        }

        for (int i = 0; i < _current.sources3D.Length; i++)
        {
            _current.sources3D[i].HardStop();
        }
    }
}
