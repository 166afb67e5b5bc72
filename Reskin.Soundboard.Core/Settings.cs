/*
 * Holds fixed settings for the app: its display name, icon and thumbnail file names, service
 * endpoints with a request timeout, ad identifiers for Android, iOS and WP, a tap-count pair and a
 * startup-ad switch.
 */
namespace Reskin.Soundboard.Core {

	/// <summary>
	/// Being abstract, the class is never instantiated itself; its members are all const or static
	/// and are read through the type name.
	/// </summary>
	public abstract class Settings {

		// Project Information
		public const string PROJECT_NAME = "LiveWebcamUSA";
		public const string APP_NAME = "USA Webcams Online: LIVE CCTV Cameras";
		public const string EMPTY_FAV_ICON_NAME = "emptyhearticon.png";
		public const string FULL_FAV_ICON_NAME = "fullhearticon.png";
		public const string EMPTY_FAV_ICON_NAME_DETAIL = "emptyhearticondetail.png";
		public const string FULL_FAV_ICON_NAME_DETAIL = "fullhearticondetail.png";
		public const string NO_THUMBNAIL_IMAGE_SOURCE = "nothumbnail.png";
		public const string PRIVACY_POLICY_URL = "http://appvendor.example/mobile/privacypolicy.html";

		// Service URL
		public const string SETTINGS_SERVICE_URL = "http://service.appvendor.example/SettingsApi";
		public const string LIVECAM_SERVICE_URL = "http://service.appvendor.example/LiveCamApi";
		/// <summary>
		/// 5000 milliseconds gives each service call five seconds.
		/// </summary>
		public const int SERVICE_TIMEOUT_IN_MILISECONDS = 5000;

		// Ads
		public const string ANDROID_APP_ID = "YOUR_ANDROID_ADMOB_APP_ID";
		public const string IOS_APP_ID = "YOUR_IOS_ADMOB_APP_ID";

		public const string ANDROID_ADMOB_BANNER_ID = "YOUR_ANDROID_ADMOB_BANNER_ID";
		public const string ANDROID_ADMOB_INTERSTITIAL_ID = "YOUR_ANDROID_ADMOB_INTERSTITIAL_ID";
		public const string ANDROID_ADMOB_REWARDED_ID = "YOUR_ANDROID_ADMOB_REWARDED_ID";
		public const string IOS_ADMOB_BANNER_ID = "YOUR_IOS_ADMOB_BANNER_ID";
		public const string IOS_ADMOB_INTERSTITIAL_ID = "YOUR_IOS_ADMOB_INTERSTITIAL_ID";
		public const string IOS_ADMOB_REWARDED_ID = "YOUR_IOS_ADMOB_REWARDED_ID";
		public const string WP_ADMOB_BANNER_ID = "YOUR_WP_ADMOB_BANNER_ID";
		public const string WP_ADMOB_INTERSTITIAL_ID = "YOUR_WP_ADMOB_INTERSTITIAL_ID";
		/// <summary>
		/// Unlike the const fields, which are copied into calling code at compile time, readonly
		/// fixes only this array reference, so its two elements can still be reassigned at runtime.
		/// </summary>
		public static readonly int[] ADMOB_RANDOM_INTERSTITIAL_TAP_COUNT = new int[] { 3, 4 };
		public const bool IS_SHOW_AD_ON_STARTUP_ENABLED = false;


	}
}
