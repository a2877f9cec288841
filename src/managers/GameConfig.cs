/*
 * Holds the poker client's fixed tables: string and integer codes for game types, room speeds,
 * room brackets, player actions and settings entries. It also holds lookup collections that map
 * numeric codes to display names, icons, colors and amounts. Every member is static and built once
 * when the class is first used, so there is no call order to keep. The only logic is
 * GetLevelIdxByXP, which scans the ascending xpLevels list to turn an XP total into a level index.
 * Several collections are read by a shared index or key, so their order and keys must change
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Has no instance members; every member is a constant, a static readonly field or a static method,
/// so it is used without creating an instance.
/// </summary>
public class GameConfig {
	
	public const string GAME_TYPE_UNKNOWN = "Unknown";
	public const string GAME_TYPE_CHALLENGE = "Challenge";
	public const string GAME_TYPE_TOURNAMENT = "Tournament";
	public const string GAME_TYPE_BINGO = "Bingo";
	public const string GAME_TYPE_ROYAL = "Royal";
	
	/// <summary>
	/// Each speed constant equals the position of its label in roomSpeedItems, so the constant can
	/// index that list directly: 0 gives "Normal" and 1 gives "Fast".
	/// </summary>
	public const int ROOM_SPEED_NORMAL = 0;
	public const int ROOM_SPEED_FAST = 1;

	/// <summary>
	/// Lists only three of the five game types, leaving out GAME_TYPE_UNKNOWN and
	/// GAME_TYPE_TOURNAMENT. Static readonly fixes only the reference: the List behind IList can
	/// still be changed by any caller, and every reader then sees the change.
	/// </summary>
	public static readonly IList<string> gameTypeItems = new List<string> { GAME_TYPE_CHALLENGE, GAME_TYPE_BINGO, GAME_TYPE_ROYAL };
	public static readonly IList<string> roomSpeedItems = new List<string> { "Normal", "Fast" };


// Poker rooms brackets ---------------------------------------------------------------------- //
	public const string ROOM_TYPE_ALL 				= "all";
	public const string ROOM_TYPE_BEGINNER 			= "beginner";
	public const string ROOM_TYPE_REGULAR 			= "regular";
	public const string ROOM_TYPE_EXPERT 			= "expert";
	public const string ROOM_TYPE_PRO 				= "pro";
	/// <summary>
	/// Keyed by the ROOM_TYPE constants. The four named brackets are contiguous, each starting one
	/// above the previous end (1000000 then 1000001, 100000000 then 100000001, 1000000000 then
	/// 1000000001). ROOM_TYPE_ALL spans the same 0 to 100000000000000 as the four together.
	/// </summary>
	public static readonly IDictionary<string, Range> brackets = new Dictionary<string, Range>() {
		{ ROOM_TYPE_ALL, 		new Range(0, 	100000000000000) 	},
		{ ROOM_TYPE_BEGINNER, 	new Range(0, 	1000000) 			},
		{ ROOM_TYPE_REGULAR, 	new Range(1000001, 100000000) 		},
		{ ROOM_TYPE_EXPERT, 	new Range(100000001, 1000000000) 	},
		{ ROOM_TYPE_PRO, 		new Range(1000000001, 100000000000000) 	}, //1 billion or more
	}; // Start bet, max bet -> chips limits
	
	public const int POT_START_ID = 3;

// Game action and option types ------------------------------------------------------------- //
	public const int GA_OPTION_FOLD 		= 0;
	public const int GA_OPTION_CALL 		= 1;
	public const int GA_OPTION_CHECK 		= 2;
	public const int GA_OPTION_RAISE 		= 3;
	public const int GA_OPTION_ALLIN 		= 4;

	/// <summary>
	/// Buy-in, rebuy and buy-chips continue the numbering after all-in, so the GA_OPTION codes 0 to
	/// 7 form one sequence with no repeats.
	/// </summary>
	public const int GA_OPTION_BUYIN 		= 5;
	public const int GA_OPTION_REBUY 		= 6;
	public const int GA_OPTION_BUY_CHIPS 	= 7;

	/// <summary>
	/// Auto options are a separate numbering from the GA_OPTION values: 1 means check here but call
	/// there, and 2 means check-or-fold, so a value must be read against the set it came from.
	/// </summary>
	public const int GA_AUTO_OPTION_FOLD	= 0;
	public const int GA_AUTO_OPTION_CHECK	= 1;
	public const int GA_AUTO_OPTION_CHK_FLD	= 2;
	public const int GA_AUTO_OPTION_CALL_ANY= 3;
	public const int GA_AUTO_OPTION_ALL_IN	= 4;	


	public const float TURN_TIME_NORMAL		= 16;
	public const float TURN_TIME_FAST		= 11;
	
	// poker hand ranks
	public static readonly IDictionary<int, string> cardSuits = new Dictionary<int, string>() {
		{ 0, "Club" }, { 1, "Heart" }, { 2, "Spade" }, { 3, "Diamond" }
	};
	/// <summary>
	/// Ace appears under both 1 and 14, so a card value looks up the same name whether the ace is
	/// counted low or high.
	/// </summary>
	public static readonly IDictionary<int, string> cardValues = new Dictionary<int, string>() {
		{ 1, "Ace" }, { 2, "Two" }, { 3, "Three" }, { 4, "Four" }, { 5, "Five" }, { 6, "Six" }, { 7, "Seven" }, 
		{ 8, "Eight" }, { 9, "Nine" }, { 10, "Ten" }, { 11, "Jack" }, { 12, "Queen" }, { 13, "King" }, { 14, "Ace" }
	};
	/// <summary>
	/// Ranks 0 to 9 climb from high card to royal flush; -1 marks an empty hand and 10 a
	/// lo-combination, both outside that climb.
	/// </summary>
	public static readonly IDictionary<int, string> handRanks = new Dictionary<int, string>() {
		{ -1, "empty" }, { 0, "high card" }, { 1, "one pair" }, { 2, "two pairs" }, { 3, "three of a kind" },
		{ 4, "straight" }, { 5, "flush" }, { 6, "full house" }, { 7, "quads" }, { 8, "straight flush" },
		{ 9, "royal flush" }, {10, "lo-combination" }
	};
	
	/// <summary>
	/// Thresholds must stay in ascending order because GetLevelIdxByXP stops at the first key above
	/// the XP value. The int.MaxValue entry with an empty name is a sentinel that gives every
	/// smaller XP value a next threshold, so its index is never returned as a level.
	/// </summary>
	public static readonly IList<KeyValuePair<int, string>> xpLevels = new List<KeyValuePair<int, string>> {
		new KeyValuePair<int, string>(-1, "Donkey"), new KeyValuePair<int, string>(0, "Fish"), new KeyValuePair<int, string>(500, "Novice"),
		new KeyValuePair<int, string>(1000, "Rail Bird"), new KeyValuePair<int, string>(2000, "Low-Baller"), new KeyValuePair<int, string>(4000, "Call All"),
		new KeyValuePair<int, string>(7000, "Mouse"), new KeyValuePair<int, string>(10000, "Short Stack"), new KeyValuePair<int, string>(15000, "Dog"),
		new KeyValuePair<int, string>(20000, "Limper"), new KeyValuePair<int, string>(27000, "Action Fiend"), new KeyValuePair<int, string>(34000, "Chameleon"),
		new KeyValuePair<int, string>(42000, "Aggressive"), new KeyValuePair<int, string>(50000, "Rock"), new KeyValuePair<int, string>(60000, "Bomb"),
		new KeyValuePair<int, string>(70000, "Grinder"), new KeyValuePair<int, string>(85000, "High Roller"), new KeyValuePair<int, string>(100000, "Semi-Pro"),
		new KeyValuePair<int, string>(115000, "Ace"), new KeyValuePair<int, string>(130000, "Card Runner"), new KeyValuePair<int, string>(145000, "Hold'em Hero"),
		new KeyValuePair<int, string>(160000, "Veteran"), new KeyValuePair<int, string>(180000, "Poker Pro"), new KeyValuePair<int, string>(200000, "Shark"),
		new KeyValuePair<int, string>(230000, "Mastermind"), new KeyValuePair<int, string>(270000, "VIP"), new KeyValuePair<int, string>(320000, "Chip Leader"),
		new KeyValuePair<int, string>(370000, "Legend"), new KeyValuePair<int, string>(430000, "Hold’em God"), new KeyValuePair<int, string>(500000, "Ultimate PRO"),
		new KeyValuePair<int, string>(int.MaxValue, string.Empty)
	};
	
	/// <summary>
	/// Keys 0 to 10 each map to a color parsed once, at class initialization, from a six-digit hex
	/// string by Utility.HexToColor.
	/// </summary>
	public static readonly IDictionary<int, Color> clubLevelColors = new Dictionary<int, Color>() {
		{0, Utility.HexToColor("333333")}, {1, Utility.HexToColor("c60000")}, {2, Utility.HexToColor("cccccc")},
		{3, Utility.HexToColor("bba88a")}, {4, Utility.HexToColor("9933ff")}, {5, Utility.HexToColor("84d828")},
		{6, Utility.HexToColor("4385d0")}, {7, Utility.HexToColor("dac901")}, {8, Utility.HexToColor("fd89fe")},
		{9, Utility.HexToColor("866536")}, {10, Utility.HexToColor("3c3cfb")}
	};
	
	public static readonly int[] tickets = {1000000, 2000000, 3000000, 4000000, 5000000, 7000000, 10000000};
	
	/// <summary>
	/// Each key maps to a number and a label, for example key 0 gives 500 with "Royal Flush" and
	/// key 7 gives 1 with "One Pair". Keys run 0 to 15 and 17 to 19; the last three hold 0 and an
	/// empty label.
	/// </summary>
	public static readonly IDictionary<int, KeyValuePair<int, string>> xpStats = new Dictionary<int, KeyValuePair<int, string>>() {
		{ 0, new KeyValuePair<int, string>(500, "Royal Flush") }, { 1, new KeyValuePair<int, string>(200, "Straight Flush") },
		{ 2, new KeyValuePair<int, string>(100, "Any Quads") }, { 3, new KeyValuePair<int, string>(75, "Full House") },
		{ 4, new KeyValuePair<int, string>(20, "Any Straight") }, { 5, new KeyValuePair<int, string>(10, "Any Sets") },
		{ 6, new KeyValuePair<int, string>(2, "Two Pairs") }, { 7, new KeyValuePair<int, string>(1, "One Pair") },
		{ 8, new KeyValuePair<int, string>(5, "Pockets") }, { 9, new KeyValuePair<int, string>(5, "Pocket Aces") },
		{ 10, new KeyValuePair<int, string>(5, "Pocket Kings") }, { 11, new KeyValuePair<int, string>(5, "Pocket Queens") },
		{ 12, new KeyValuePair<int, string>(5, "Pocket Jacks") }, { 13, new KeyValuePair<int, string>(5, "Pocket Tens") },
		{ 14, new KeyValuePair<int, string>(5, "Ace King") }, { 15, new KeyValuePair<int, string>(40, "Flush") },
		{ 17, new KeyValuePair<int, string>(0, string.Empty) }, { 18, new KeyValuePair<int, string>(0, string.Empty) }, { 19, new KeyValuePair<int, string>(0, string.Empty) }
	};
	
	/// <summary>
	/// Ten entries ordered from high card to royal flush, the same order as bonusHandIcons and as
	/// handRanks 0 to 9, so one index picks both a hand's reward text and its icon.
	/// </summary>
	public static readonly IList<KeyValuePair<string, string>> bonusHandRewards = new List<KeyValuePair<string, string>> {
		new KeyValuePair<string, string>("High Card", "$5 Mil"), new KeyValuePair<string, string>("1 Pair", "$10 Mil"),
		new KeyValuePair<string, string>("2 Pairs", "$20 Mil"), new KeyValuePair<string, string>("3 of a Kind", "$50 Mil"),
		new KeyValuePair<string, string>("Straight", "$75 Mil"), new KeyValuePair<string, string>("Flush", "$200 Mil"),
		new KeyValuePair<string, string>("Full House", "$500 Mil"), new KeyValuePair<string, string>("4 of a Kind", "$1 Bil"),
		new KeyValuePair<string, string>("Str. Flush", "$2 Bil"), new KeyValuePair<string, string>("Royal Flush", "$2 Bil")
	};


	public static readonly IList<string> bonusHandIcons = new List<string> {
		"high-card-icon", "one-pair-icon", "two-pairs-icon", "three-of-kind-icon", "straight-icon", "flush-icon",
		"full-house-icon", "four-of-kind-icon", "straight-flush-icon", "royal-flush-icon"
	};
	
	/// <summary>
	/// Ids are neither sequential nor listed in order, and several names repeat under different ids
	/// ("Full House" under 17, 52, 62 and 67), so look achievements up by id, not by name.
	/// </summary>
	public static readonly IDictionary<int, string> achievements = new Dictionary<int, string>() {
		{ 10, "Rockets" }, { 11, "The Cowboys" }, { 12, "The ladies" }, { 13, "Low Pockets" }, { 22, "Royal Flush" }, { 23, "Straight Flush" },
		{ 15, "Broadway" }, { 43, "Straight to Ten" }, { 79, "Mike Haven" }, { 82, "Harry Potter" }, { 19, "Any Quads" }, { 20, "Four Aces" },
		{ 21, "Four Kings" }, { 48, "All Wheel Drive" }, { 60, "Jack Ass" }, { 24, "Ak-47" }, { 59, "Lady Love" }, { 65, "Royal Couple" },
		{ 74, "OJ" }, { 73, "Kojack" }, { 26, "The Brunson" }, { 27, "The Helmuth" }, { 28, "Negreanu" }, { 58, "Jeff Talley" },
		{ 29, "High Roller Club" }, { 30, "Jackpot" }, { 31, "Gold Mine" }, { 32, "Big Dog" }, { 75, "The Jericho" }, { 76, "Soprano" },
		{ 33, "3 is a crowd" }, { 34, "Family Pot" }, { 35, "Flop Bluff" }, { 36, "Turn Bluff" }, { 37, "River Bluff" }, { 47, "A K full House" },
		{ 18, "Qs of full of Js" }, { 17, "Full House" }, { 81, "King Crab" }, { 80, "Ashtray" }, { 16, "Maverick" }, { 44, "The diamonds" },
		{ 45, "Big Hearted" }, { 46, "Clubs" }, { 38, "Bad Beat" }, { 39, "Super Bad Beat" }, { 50, "Broken Heart" }, { 49, "Broken Home" },
		{ 77, "Chevy" }, { 78, "Gold Rush" }, { 42, "My Three sons" }, { 14, "Catch a beast" }, { 40, "Crabs" }, { 64, "The rabbit" },
		{ 25, "Donkey" }, { 41, "Happy Meal" }, { 83, "Oldsmobile" }, { 71, "Any Two Pair" }, { 51, "Quads" }, { 55, "Any Sets" },
		{ 52, "Full House" }, { 53, "Flush" }, { 54, "Any Straight" }, { 61, "Any Sets" }, { 86, "Kings" }, { 85, "Aces" }, { 56, "Two Pairs" },
		{ 57, "Any Pockets" }, { 63, "Any Flush" }, { 62, "Full House" }, { 66, "Any Quads" }, { 72, "Any pockets" }, { 67, "Full House" }, { 84, "Pockets" },
		{ 68, "Any Straight" }, { 69, "Any Flush" }, { 70, "Any Sets" }
	};
	
	/// <summary>
	/// Keys match the SETTINGS_TYPE constants, and settingIcons uses the same keys, so one settings
	/// type selects both label and icon; type 5 shows "Log In" with the facebook icon.
	/// </summary>
	public static readonly IDictionary<int, string> settingLabels = new Dictionary<int, string>() {
		{0, "More Games"}, {1, "Feedback"}, {2, "Rate Us"}, {3, "Like Us"}, {4, "Sound"}, {5, "Log In"}, {6, "Vibrate"}
	};
	public static readonly IDictionary<int, string> settingIcons = new Dictionary<int, string>() {
		{0, "more-games-icon"}, {1, "feedback-icon"}, {2, "rate-us-icon"}, {3, "like-us-icon"}, {4, "sound-icon"}, {5, "facebook-icon"}, {6, "vibrate-icon"}
	};
	

// other game definitions
	public const string ICONS_HOST 		= "http://www.gifts-host.example/fb_graph_live/gifts/";

// settings items
	public const int SETTINGS_TYPE_GAMES	= 0;
	public const int SETTINGS_TYPE_FEEDBACK = 1;
	public const int SETTINGS_TYPE_RATE_US	= 2;
	public const int SETTINGS_TYPE_LIKE_US  = 3;
	public const int SETTINGS_TYPE_SOUND	= 4;
	public const int SETTINGS_TYPE_FACEBOOK = 5;
	public const int SETTINGS_TYPE_VIBRATE	= 6;
	
	public const string SUPPORT_EMAIL = "support@game-support.example";
	
	/// <summary>
	/// Returns the index in xpLevels of the highest threshold not above xpValue. For 600 the scan
	/// passes -1, 0 and 500 and stops at 1000 (index 3), returning 2, "Novice". A value equal to a
	/// threshold lands on that level, so 0 gives index 1, "Fish".
	/// </summary>
	public static int GetLevelIdxByXP(int xpValue) {
		for (int i = 0; i < xpLevels.Count; i++) {
			// Mathf.Max keeps the result at 0 when the first key already exceeds the value: -5
			// stops at -1 in index 0 and returns 0 rather than -1.
			if (xpLevels[i].Key > xpValue) return Mathf.Max(0, i - 1);
		}
		// Reached only when no key exceeds xpValue, which happens for int.MaxValue itself; that
		// value then gets index 0.
		return 0;
	}
}
