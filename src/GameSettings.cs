/*
 * Static string settings for app identifiers, in-app product ids, ad ids and store, rate and share
 * links, read by menus such as the game-over screen when sharing, rating or reporting a score.
 */
using UnityEngine;

public static class GameSettings
{

		public static string AndroidPackageIdentifier = "com.seltezo.crossyninjariskyroad";
		public static string iOSBundleIdentifier = string.Empty;
	
		public static string ApplicationName = "Crossy Ninja";	
		/// <summary>
		/// Passed by GameOverMenu.OnLeaderboard to Social.ReportScore along with the last saved
		/// score.
		/// </summary>
		public static string leaderboardid = "YOUR_LEADERBOARD_ID";

		public static string removeads_inapp_id = "removeads";
		public static string buycoins_inapp_id = "25coins";

		public static string admob_banner_id = "YOUR_ADMOB_BANNER_ID";
		public static string admob_inter_id = "YOUR_ADMOB_INTERSTITIAL_ID";

		public static string kAppleAppID = "YOUR_APPLE_APP_ID";

		/// <summary>
		/// Static initializers run in declaration order, so AndroidPackageIdentifier must stay
		/// above this line; later runtime changes to it never update this built string.
		/// </summary>
		public static string AndroidRateLink = "market://details?id=" + AndroidPackageIdentifier;
		public static string iOSRateLink = "itms-apps://itunes.apple.com/app/id" + kAppleAppID;

		public static string iOSMoreGamesLink = "itms-apps://itunes.apple.com/app/idYOUR_MORE_GAMES_APP_ID";
		public static string iAndroidMoreGamesLink = "market://details?id=com.cytenex.bridgesyeah";

		public static string WP8MoreGamesLink = "http://www.windowsphone.com/en-us/store/app/tower-of-girls/YOUR_WP8_APP_ID";

		public static string WebsiteLink = "http://game-era.com";
	
		public static string AndroidShareLink = "https://play.google.com/store/apps/details?id=" + AndroidPackageIdentifier;
		public static string iOSShareLink = "itms-apps://itunes.apple.com/app/id" + kAppleAppID;
}
