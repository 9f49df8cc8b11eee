// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network here; it is ready once
// initialised, and a shown video is watched to the end at once (ShowResult.Finished).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static string gameId;

        public static bool debugMode { get; set; }

        public static void Initialize(string gameId)
        {
            Advertisement.gameId = gameId;
            Debug.Log("[ads] Unity Ads initialised with game id " + gameId);
        }

        public static bool IsReady()
        {
            return gameId != null;
        }

        public static void Show(ShowOptions options)
        {
            ShowResult result = IsReady() ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log(result == ShowResult.Finished ? "[ads] video shown and watched to the end" : "[ads] video not ready");
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
