// Stand-in for the Everyplay gameplay recorder: nothing is captured here; it keeps the recording
// state the calls set (recording, paused, has a last recording) and prints what it was asked.
using UnityEngine;

public static class Everyplay
{
    private static bool recording;
    private static bool paused;
    private static bool hasLastRecording;

    public static void SetLowMemoryDevice(bool state)
    {
        Debug.Log("[Everyplay] low memory device: " + state);
    }

    public static void SetMotionFactor(int factor)
    {
        Debug.Log("[Everyplay] motion factor: " + factor);
    }

    public static bool IsSupported()
    {
        // Always true in this stub, whatever the device; the real Everyplay asks its native plugin
        // whether recording is supported there.
        return true;
    }

    public static bool IsRecording()
    {
        return recording;
    }

    public static bool IsPaused()
    {
        return paused;
    }

    public static void StartRecording()
    {
        if (recording)
            return;
        recording = true;
        paused = false;
        Debug.Log("[Everyplay] start recording");
    }

    public static void StopRecording()
    {
        if (!recording)
            return;
        recording = false;
        paused = false;
        hasLastRecording = true;
        Debug.Log("[Everyplay] stop recording");
    }

    public static void PauseRecording()
    {
        if (!recording || paused)
            return;
        paused = true;
        Debug.Log("[Everyplay] pause recording");
    }

    public static void ResumeRecording()
    {
        if (!paused)
            return;
        paused = false;
        Debug.Log("[Everyplay] resume recording");
    }

    public static void PlayLastRecording()
    {
        Debug.Log(hasLastRecording ? "[Everyplay] play the last recording" : "[Everyplay] no recording to play");
    }
}
