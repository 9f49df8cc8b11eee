/*
 * Sets up and shows ads through a single scene component, and optionally starts Amplitude
 * analytics and Unity Ads using tokens looked up by DordevelIDChecker. Init runs from Awake when
 * InitAtAwake is set. It either enables ads, which creates the AdMob banner and interstitial on
 * first use, or disables them. Show and ShowByPrecentage choose between the sibling DordevelAds
 * component and the AdMob interstitial. After an interstitial closes while ads are enabled,
 * HandleAdClosed destroys it and requests a new one. ShowVideo plays a Unity Ads video and reports
 * only a finished view.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using Dordevel.IDChecker;

namespace Dordevel
{
	[RequireComponent (typeof(DordevelAds))]
	public class Dordevel : MonoBehaviour
	{

		private BannerView _bannerView;
		private InterstitialAd _interstitial;
		private AdRequest _requestInterstitial;

		private bool _inited;
		private bool _isEnabled;
		private bool _isBannerEnabled;

		/// <summary>
		/// Filled lazily by getInstance, from the scene or by creating a new object.
		/// </summary>
		private static Dordevel _instance = null;

		public string TesterId = "YOUR_TEST_DEVICE_ID" ;
		public bool InitAtAwake = true ;

		public bool InitAmplitude = true ;
		public bool InitUnityAds = true ;


		public bool IsEnabled {
			get {
				return _isEnabled;
			}
		}

		public bool IsLoaded {
			get {
				// Returns true whenever ads are disabled. Otherwise it is true when either
				// DordevelAds or the interstitial has an ad ready.
				return IsEnabled == false || DordevelAds.isAdReady || (_interstitial != null && _interstitial.IsLoaded ());
			}
		}


		/// <summary>
		/// Searches the scene first, and creates a "DordevelPlugin" object only if none exists.
		/// DordevelAds is added before Dordevel because of RequireComponent. Adding Dordevel runs
		/// its Awake, so Init runs at creation when InitAtAwake keeps its default of true.
		/// </summary>
		public static Dordevel getInstance ()
		{
			if (_instance == null) {
				_instance = FindObjectOfType <Dordevel> ();
			}

			if (_instance == null) {
				GameObject wp = new GameObject ("DordevelPlugin");
				wp.AddComponent <DordevelAds> ();
				_instance = wp.AddComponent <Dordevel> ();
			}

			return _instance;

		}

		void Awake ()
		{
			if (InitAtAwake)
				Init ();
		}


		/// <summary>
		/// A later call only changes the ad flags and banner visibility, because an existing
		/// interstitial is reused. Each service whose token equals string.Empty is skipped.
		/// </summary>
		public void Init (bool adEnabled = true, bool needBanner = true)
		{
			
			if (adEnabled)
				EnableAds ( needBanner);
			else
				DisableAds ( needBanner);


			

			if (InitAmplitude && DordevelIDChecker.GetTokenByType (TokenType.Amplitude) != string.Empty) {
				Amplitude.Instance.logging = false;
				Amplitude.Instance.init(DordevelIDChecker.GetTokenByType (TokenType.Amplitude));
            }
			if (InitUnityAds && DordevelIDChecker.GetTokenByType (TokenType.Unity) != string.Empty) {
				UnityEngine.Advertisements.Advertisement.Initialize (DordevelIDChecker.GetTokenByType (TokenType.Unity));

				UnityEngine.Advertisements.Advertisement.debugMode = true;
			}


			_inited = true;
		}

		void EnableAds (bool needBanner)
		{
			_isEnabled = true;
			_isBannerEnabled = needBanner;

			// Requested on the first enabling, which may follow an init with ads disabled.
			if (_interstitial == null) {
				if (_isBannerEnabled)
					RequestBanner ();
				RequestInterstitial ();
			}

			if (!_isBannerEnabled && _bannerView != null) {
				_bannerView.Hide ();
			}
		}

		/// <summary>
		/// Keeps the existing ad objects and only hides the banner. needBanner is stored for the
		/// next enabling.
		/// </summary>
		void DisableAds (bool needBanner)
		{
			_isEnabled = false;
			_isBannerEnabled = needBanner;

			if (_bannerView != null) {
				_bannerView.Hide ();
			}
		}

		private void RequestBanner ()
		{
			_bannerView = new BannerView (DordevelIDChecker.GetTokenByType (TokenType.AdMob_Banner), AdSize.SmartBanner, AdPosition.Bottom);
			AdRequest request = new AdRequest.Builder ()
				.AddTestDevice ("SIMULATOR")       // Simulator.
				.AddTestDevice (this.TesterId)  // My test device.
				.Build ();
			_bannerView.LoadAd (request);
		}

		private void RequestInterstitial ()
		{
			_interstitial = new InterstitialAd (DordevelIDChecker.GetTokenByType (TokenType.AdMob_Interstitial)); 
			_requestInterstitial = new AdRequest.Builder ()
				.AddTestDevice ("SIMULATOR")       // Simulator.
				.AddTestDevice (TesterId)  // My test device.
				.Build ();
			_interstitial.LoadAd (_requestInterstitial);
			// The handler is attached to each new interstitial. HandleAdClosed detaches it before
			// destroying that ad.
			_interstitial.OnAdClosed += HandleAdClosed;
		}

		/// <summary>
		/// If ads were disabled by the time the ad closes, the closed interstitial stays in place
		/// and no new request is made.
		/// </summary>
		public void HandleAdClosed (object sender, System.EventArgs args)
		{
			if (_isEnabled) {
				_interstitial.OnAdClosed -= HandleAdClosed;
				_interstitial.Destroy ();
				RequestInterstitial ();
			}
		}

		/// <summary>
		/// DordevelAds takes priority over the interstitial. If neither is ready, nothing is shown.
		/// </summary>
		public void Show ()
		{
			if (_isEnabled == false)
				return;
			if (DordevelAds.isAdReady)
				DordevelAds.ShowAd ();
			else if (_interstitial != null && _interstitial.IsLoaded ())
				_interstitial.Show ();
		}

		/// <summary>
		/// Random.Range(0, 100) yields 0..99. With the default of 75, a roll of 0..75 (76 in 100)
		/// tries only the interstitial. A roll of 80 tries only DordevelAds. Neither branch falls
		/// back to the other source.
		/// </summary>
		public void ShowByPrecentage (int precentOfAdmob = 75)
		{
			int randomPrecent = UnityEngine.Random.Range (0, 100);

			if (_isEnabled == false)
				return;

			if (randomPrecent > precentOfAdmob && DordevelAds.isAdReady) {
				DordevelAds.ShowAd ();
				return;
			}

			if (randomPrecent <= precentOfAdmob) {
				if (_interstitial != null && _interstitial.IsLoaded ()) {
					_interstitial.Show ();
					return;
				}
			}
		}

		/// <summary>
		/// callback gets item only on a Finished result. Skipped or failed views, or an ad that is
		/// not ready, produce no call.
		/// </summary>
		public void ShowVideo (string item, System.Action<string> callback)
		{
			UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions ();
			options.resultCallback = result => {
				if ( result == UnityEngine.Advertisements.ShowResult.Finished)  
					callback.Invoke(item);	
			};


			if (UnityEngine.Advertisements.Advertisement.IsReady ()) {
				Debug.Log ("ad is ready");
				UnityEngine.Advertisements.Advertisement.Show (options);
			}
		}
	}
}
