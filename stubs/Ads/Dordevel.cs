// Stand-in for the Dordevel ads plugin's own parts (DordevelAds and DordevelIDChecker): it has no
// ad of its own to show, and the id checker answers test ids so the game's Dordevel init paths run.
namespace Dordevel
{
    public class DordevelAds : UnityEngine.MonoBehaviour
    {
        public static bool isAdReady
        {
            get { return false; }
        }

        public static void ShowAd()
        {
            if (!isAdReady)
                UnityEngine.Debug.Log("[Dordevel] no ad of its own ready");
        }
    }
}

namespace Dordevel.IDChecker
{
    public enum TokenType
    {
        Amplitude,
        Unity,
        AdMob_Banner,
        AdMob_Interstitial
    }

    public static class DordevelIDChecker
    {
        public static string GetTokenByType(TokenType type)
        {
            switch (type)
            {
                case TokenType.Amplitude:
                    return "test-amplitude-key";
                case TokenType.Unity:
                    return "test-unity-game-id";
                case TokenType.AdMob_Banner:
                    return "test-admob-banner-id";
                case TokenType.AdMob_Interstitial:
                    return "test-admob-interstitial-id";
                default:
                    return string.Empty;
            }
        }
    }
}
