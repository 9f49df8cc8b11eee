/*
 * The first instance to Start becomes the global tap player and persists across scenes; it needs
 * an AudioSource. Calling Tap before that throws.
 */
using UnityEngine;


public class TapSource : MonoBehaviour {
    static TapSource current;
    AudioSource source;

    void Start() {
        // Later instances stop here and stay unused.
        if (current != null)
            return;

        current = this;
        source = GetComponent<AudioSource>();

        DontDestroyOnLoad(gameObject);
    }

    public static void Tap() {
        current.source.Play();
    }
}
