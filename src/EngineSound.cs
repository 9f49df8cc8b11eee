/*
 * Plays a looping engine sound whose pitch follows speed and a separate nitro sound that starts
 * and stops around boosts; both follow the player's sound volume setting. Awake subscribes to
 * volume changes and OnDestroy unsubscribes, so a destroyed instance stops receiving them.
 */
using DG.Tweening;
using UnityEngine;

public class EngineSound : MonoBehaviour
{

    [SerializeField]
    private AudioSource engineSource;
    [SerializeField]
    private AudioSource nitroSource;

    [SerializeField]
    private float minPitch;
    [SerializeField]
    private float maxPitch;
    [SerializeField]
    private float startNitroPitch;


    private float nitroCurrentTime;
    private Tween nitroStopTween;

    private void ChangeVolume(float value)
    {
        engineSource.volume = value;
        nitroSource.volume = value;
    }

    void Awake()
    {
        PlayerData.SoundVolumeChangedEvent += ChangeVolume;
        engineSource.pitch = minPitch;
        engineSource.volume = PlayerData.soundVolume;
        engineSource.Play();
        nitroSource.pitch = startNitroPitch;
        nitroSource.volume = PlayerData.soundVolume;
    }

    public void SpeedChanged(float pitchRange)
    {
        // Linear map, e.g. min 0.5, max 2 and input 0.4 give 1.1. Inputs above 1 raise the pitch
        // past maxPitch.
        engineSource.pitch = (pitchRange * (maxPitch - minPitch)) + minPitch;
    }

    public void NitroStart()
    {
        nitroSource.time = nitroCurrentTime;
        // A stop still fading out would stop this start when it completes.
        if (nitroStopTween != null)
            nitroStopTween.Kill();
        nitroSource.DOPitch(startNitroPitch, .06f);
        nitroSource.Play();
    }

    public void NitroStop()
    {
        // Saves the playback position so the next NitroStart resumes the sound from there.
        nitroCurrentTime = nitroSource.time;
        nitroStopTween = nitroSource.DOPitch(0f, .06f).OnComplete(() =>
        {
            nitroSource.Stop();
        });
        nitroSource.Stop();
    }

    private void OnDestroy()
    {
        PlayerData.SoundVolumeChangedEvent -= ChangeVolume;
    }
}
