/*
 * Sends the game's analytics to Google Analytics through one shared tracker. startSession must run
 * first: it fetches the tracker and starts its session, and every logging method does nothing
 * while the tracker is unset. The predefined string arrays name an event as category, action and
 * optional label, which GUAEventHit or GUASocialHit turn into hits. The other methods build
 * game-over, game-won, screen and custom dimension or metric hits from their arguments.
 */
using UnityEngine;
using CydaNix;

namespace CydaNix{
	public class AnalyticsCommon{
	/// <summary>
	/// Set only by startSession and null until then, which the null check in every logging method
	/// relies on.
	/// </summary>
	static GoogleAnalyticsV3 gua;

	// Game events
	public static string[] GUA_EV_GAME_START = new string[]{"Game", "Start"};
	/// <summary>
	/// Two-element keys like this one are padded by GUAEventHit and sent with a null label.
	/// </summary>
	public static string[] GUA_EV_GAME_RESTART = new string[]{"Game", "Restart"};
	public static string[] GUA_EV_GAME_QUIT = new string[]{"Game", "Quit"};
	public static string[] GUA_EV_GAME_OVER_LOST = new string[]{"Game", "GameOver", "Lost"};
	public static string[] GUA_EV_GAME_OVER_WON = new string[]{"Game", "GameOver", "Won"};
	public static string[] GUA_EV_GAME_OVER_TRUE_ENDING = new string[]{"Game", "GameOver", "TrueEnding"};
	public static string[] GUA_EV_GAME_PAUSE = new string[]{"Game", "Pause"};
	public static string[] GUA_EV_GAME_RESUME = new string[]{"Game", "Resume"};

	// Screen events
	public static string[] GUA_EV_SCREEN_TUTORIAL = new string[]{"Screen", "Show", "Tutorial"};

	// Announcement events
	public static string[] GUA_ANNOUNCMENT_WEBSITE = new string[]{"Announcement", "Website"};

	// IAP events
	public static string[] GUA_EV_IAP_SUPPORTED = new string[]{"IAP", "Supported"};
	public static string[] GUA_EV_IAP_NOT_SUPPORTED = new string[]{"IAP", "NotSupported"};

	public static string[] GUA_PSEUDOSCREEN_IAP_SHOW = new string[]{"Screen", "Show", "IAP_Show"};
	public static string[] GUA_PSEUDOSCREEN_IAP_CANCEL = new string[]{"Screen", "Show", "IAP_Cancel"};
	public static string[] GUA_PSEUDOSCREEN_IAP_TRIGGER = new string[]{"Screen", "Show", "IAP_Trigger"};

	public static string[] GUA_EV_IAP_SUCCCESS = new string[]{"IAP", "Buy", "Success"};
	public static string[] GUA_EV_IAP_FAILURE = new string[]{"IAP", "Buy", "Failure"};

	// Ad events
	public static string[] GUA_EV_ADS_SUPPORTED = new string[] {"ADS", "Supported"};
	public static string[] GUA_EV_ADS_UNSUPPORTED = new string[] {"ADS", "NotSupported"};

	public static string[] GUA_PSEUDOSCREEN_AD_REQUEST = new string[] {"Screen", "Show", "Ad_Request"};
	public static string[] GUA_PSEUDOSCREEN_AD_NOT_READY = new string[] {"Screen", "Show", "Ad_Not_Ready"};
	public static string[] GUA_PSEUDOSCREEN_AD_SHOW = new string[] {"Screen", "Show", "Ad_Show"};
	public static string[] GUA_PSEUDOSCREEN_AD_CB_FINISHED = new string[] {"Screen", "Show", "Ad_CB_Finished"};
	public static string[] GUA_PSEUDOSCREEN_AD_CB_SKIPPED = new string[] {"Screen", "Show", "Ad_CB_Skipped"};
	public static string[] GUA_PSEUDOSCREEN_AD_CB_FAILED = new string[] {"Screen", "Show", "Ad_CB_Failed"};

	// Social events
	public static string[] GUA_SMI_TWITTER_STATUS = new string[] {"Twitter", "Tweet", "%target%"};
	public static string[] GUA_SMI_TWITTER_STATUS_OK = new string[] {"Twitter", "Tweet", "success"};
	public static string[] GUA_SMI_TWITTER_STATUS_FAIL = new string[] {"Twitter", "Tweet", "fail"};
	public static string[] GUA_SMI_FB_STATUS = new string[] {"Facebook", "Share", "%target%"};

	// Custom dimensions and metrics
	public static CustomDimMet GUA_CUST_DIM_PLAYER_ALLIANCE = new CustomDimMet("PlayerAlliance", 1);
	public static CustomDimMet GUA_CUST_MET_ENEMIES = new CustomDimMet("NumCPUEnemies", 1);

	public static void startSession(){
		gua = GoogleAnalyticsV3.getInstance();
		gua.StartSession();
	}

	/// <summary>
	/// Reads the first three elements as category, action and label, and always sends an event
	/// value of -1.
	/// </summary>
	public static void GUAEventHit(string[] keyArray)
	{
		if (gua != null) {
			if (keyArray.Length < 3) {
				// Pads a shorter key with nulls so that reading index 2 cannot go out of range; an
				// empty array becomes three nulls. Resize reassigns only the local parameter, so
				// the shared static array keeps its length.
				System.Array.Resize<string> (ref keyArray, 3);
			}
			gua.LogEvent(new EventHitBuilder()
				.SetEventCategory (keyArray [0])
				.SetEventAction (keyArray [1])
				.SetEventLabel (keyArray [2])
				.SetEventValue (-1)
			);
		}
	}

	public static void GUAGameOver (GameMasterModel.GameOverReason cause, int desertNumber, float playThroughTime)
	{
		if (gua != null) {
			// The value is playThroughTime divided by 60 and truncated to a whole number, so 150
			// gives 2; the same number is logged here and sent as the event value.
			Debug.LogWarning ("Playthroughtime: " + (long)(playThroughTime / 60f));
			// Category is fixed, action is the reason's enum name and label is the desert number
			// as text.
			gua.LogEvent (new EventHitBuilder ()
				.SetEventCategory ("GameOver")
				.SetEventAction (cause.ToString())
				.SetEventLabel (desertNumber.ToString ())
				.SetEventValue ((long)(playThroughTime/60f))
			);
		}
	}

	public static void GUAGameWon(string status, string specials)
	{
		if (gua != null) {
			gua.LogEvent (new EventHitBuilder ()
				.SetEventCategory ("GameWon")
				.SetEventAction (status)
				.SetEventLabel (specials)
			);
		}
	}

	public static void GUAScreenHit(GameMasterModel.GameStates state)
	{
		if (gua != null) {
			// The screen name is the enum member's name, so renaming a state changes the reported
			// screen.
			gua.LogScreen (new AppViewHitBuilder ()
				.SetScreenName (state.ToString()));
		}
	}

	/// <summary>
	/// keyArray needs at least three elements, because index 2 is read without padding.
	/// </summary>
	public static void GUASocialHit(string[] keyArray, string target = "")
	{
		if (gua != null) {
			string socialTarget = keyArray [2];
			// With the default empty target the third element is sent unchanged, placeholder
			// included.
			if (target != string.Empty) {
				socialTarget = socialTarget.Replace ("%target%", target);
			}
			gua.LogSocial(new SocialHitBuilder ().SetSocialNetwork (keyArray [0])
				.SetSocialAction (keyArray [1])
				.SetSocialTarget (socialTarget)
			);
		}
	}

	public static void GUACustomDimPlayerAlliance(CustomDimMet dimMet, string alliance)
	{
		// Unlike the other methods, this also requires the tracker component to be enabled.
		if (gua != null && gua.enabled) {
			// The dimension is attached to a screen view with a fixed name, since it needs a hit
			// to be sent with.
			gua.LogScreen (new AppViewHitBuilder ()
				.SetScreenName ("fakeScreenCustDim")
				.SetCustomDimension (dimMet.Index, alliance)
			);
		}
	}

	public static void GUACustomMetCPUEnemies(CustomDimMet dimMet, int numCPUEnemies)
	{
		if (gua != null && gua.enabled) {
			// The metric count is sent as its decimal string on a fixed-named screen view.
			gua.LogScreen (new AppViewHitBuilder ()
				.SetScreenName ("fakeScreenCustMet")
				.SetCustomMetric (dimMet.Index, numCPUEnemies.ToString ())
			);
		}
	}
	
	}

}
