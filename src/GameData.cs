/*
 * Holds shared constants as static fields: PlayerPrefs key names, achievement identifier strings,
 * small integer codes for control, platform, twin, race and failure types, store link fields,
 * reward amounts and bonus amounts. BGMManager reads PREFS_MUSIC_STATE and VFXManager reads
 * PREFS_SOUND_STATE, each treating an unset key as 1. The fields are static but not readonly, so
 * any script can reassign one at run time and change the key that every later call uses. Nothing
 * here needs an instance, even though the class is a MonoBehaviour.
 */
using UnityEngine;

public class GameData : MonoBehaviour {
	
	/// <summary>
	/// Each PREFS_ value is the literal key string; changing a value makes data saved under the old
	/// key unreachable.
	/// </summary>
	public static string PREFS_IS_FIRST_TIME 		= "PREFS_IS_FIRST_TIME";
	public static string PREFS_TOTAL_COINS 			= "PREFS_TOTAL_COINS";
	public static string PREFS_COINS_EARNED 			= "PREFS_COINS_EARNED";
	/// <summary>
	/// 1 means on; BGMManager's play methods do nothing for any other stored value.
	/// </summary>
	public static string PREFS_MUSIC_STATE			= "PREFS_MUSIC_STATE";
	/// <summary>
	/// Same convention, read by VFXManager.PlayButtonClick.
	/// </summary>
	public static string PREFS_SOUND_STATE			= "PREFS_SOUND_STATE";
	public static string PREFS_PLAYER_CONTROL		= "PREFS_PLAYER_CONTROL";
	public static string PREFS_LAST_USED_VEH 		= "PREFS_LAST_USED_VEH";
	public static string PREFS_LAST_USED_COLOR 		= "PREFS_LAST_USED_COLOR";
	public static string PREFS_CUR_SEL_VEH			= "PREFS_CUR_SEL_VEH";
	public static string PREFS_CUR_SEL_COL			= "PREFS_CUR_SEL_COL";
	public static string PREFS_IS_RATED				= "PREFS_IS_RATED";
	public static string PREFS_IS_LIKED				= "PREFS_IS_LIKED";
	public static string PREFS_PLAY_CNT				= "PREFS_PLAY_CNT";
	
	public static string PREFS_VEH_UNLOCKEDSTATUS 	= "PREFS_VEH_UNLOCKEDSTATUS";
	
	public static string PREFS_VEH_SPEED				= "PREFS_VEH_SPEED";
	public static string PREFS_VEH_HANDLING			= "PREFS_VEH_HANDLING";
	public static string PREFS_VEH_BRAKE				= "PREFS_VEH_BRAKE";
	public static string PREFS_VEH_COLOR				= "PREFS_VEH_COLOR";
	
	
	public static string PREFS_CUR_SEL_COL_ID		= "PREFS_CUR_SEL_COL_ID";
	
	public static string PREFS_CUR_PLATFORM			= "PREFS_CUR_PLATFORM";
	public static string PREFS_CUR_ENVI				= "PREFS_CUR_ENVI";
	public static string PREFS_ENVI1_ISUNLOCKED		= "PREFS_ENVI1_ISUNLOCKED";
	public static string PREFS_ENVI2_ISUNLOCKED		= "PREFS_ENVI2_ISUNLOCKED";
	public static string PREFS_IS_ADS_REMOVED			= "PREFS_IS_ADS_REMOVED";
	public static string PREFS_HISCORE				= "PREFS_HISCORE";
	public static string PREFS_HIKILLS				= "PREFS_HIKILLS";

	//ACHIEVEMENTS
	public static string PREFS_ACH1					= "PREFS_ACH1";
	public static string PREFS_ACH2					= "PREFS_ACH2";
	public static string PREFS_ACH3					= "PREFS_ACH3";
	public static string PREFS_ACH4					= "PREFS_ACH4";
	public static string PREFS_ACH5					= "PREFS_ACH5";
	public static string PREFS_ACH6					= "PREFS_ACH6";
	public static string PREFS_ACH7					= "PREFS_ACH7";
	public static string PREFS_ACH8					= "PREFS_ACH8";
	public static string PREFS_ACH9					= "PREFS_ACH9";

	/// <summary>
	/// Identifier strings, not PlayerPrefs keys, numbered to match PREFS_ACH1 through PREFS_ACH9
	/// above.
	/// </summary>
	public static string ACHIEVEMENT1_1CC 			= "YOUR_ACHIEVEMENT_ID_1";
	public static string ACHIEVEMENT2_2CC 			= "YOUR_ACHIEVEMENT_ID_2";
	public static string ACHIEVEMENT3_3CC 			= "YOUR_ACHIEVEMENT_ID_3";
	public static string ACHIEVEMENT4_4CC 			= "YOUR_ACHIEVEMENT_ID_4";
	public static string ACHIEVEMENT5_5CC 			= "YOUR_ACHIEVEMENT_ID_5";
	public static string ACHIEVEMENT6_6CC 			= "YOUR_ACHIEVEMENT_ID_6";
	public static string ACHIEVEMENT7_7CC 			= "YOUR_ACHIEVEMENT_ID_7";
	public static string ACHIEVEMENT8_8CC 			= "YOUR_ACHIEVEMENT_ID_8";
	public static string ACHIEVEMENT9_9CC 			= "YOUR_ACHIEVEMENT_ID_9";
	
	
	/// <summary>
	/// Every integer code group here starts at 1, so an unset value read with a default of 0
	/// matches no member.
	/// </summary>
	public static int TILT_ID 		= 1;
	public static int TOUCH_ID 		= 2;
	
	
	public static int PLATFORM_ANDROID 	= 1;
	public static int PLATFORM_IOS 		= 2;
	public static int PLATFORM_WP8 		= 3;
	
	
	public static string fbPageURL 				= ""; //FACEBOOK PAGE URL FOR 'LIKE US'
	
	public static string androidRatingURL 		= "market://details?id=com.example.app"; //RATING URL FOR ANDROID
	public static string iOSRatingURL 			= ""; //RATING URL FOR iOS
	public static string wp8RatingURL 			= ""; //RATING URL FOR Windows Phone 8
	
	
	public static string PREFS_SELECTED_AVATAR 	= "PREFS_SELECTED_AVATAR";
	public static string PREFS_IS_AVATAR_SELECTED 	= "PREFS_IS_AVATAR_SELECTED";
	public static string PREFS_IS_LINDA_DONE 		= "PREFS_IS_LINDA_DONE";
	public static string PREFS_IS_GARAGE_DONE 		= "PREFS_IS_GARAGE_DONE";
	
	
	
	public static int TWIN_JAY_ID 					= 1;
	public static int TWIN_KAY_ID 					= 2;
	
	public static int RACE_TYPE_ENDLESS 			= 1;
	public static int RACE_TYPE_TIME 				= 2;
	
	public static int TIME_RACE_SECS				= 90; //TIME FOR 'TIME RACE' (90 SECONDS = 1 Min 30 Secs)
	
	
	public static int REWARD_FOR_RATING 			= 100;
	public static int REWARD_FOR_LIKING 			= 100;
	
	public static int FAILCODE_ACCIDENT				= 1;
	public static int FAILCODE_BRO_WON				= 2;
	public static int FAILCODE_I_WON				= 3;
	
	
	public static int OVERTAKE_BONUS_1				= 10;
	public static int OVERTAKE_BONUS_2				= 15;
	public static int OVERTAKE_BONUS_3				= 25;
	
	
}
