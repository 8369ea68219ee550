/*
 * Reads and writes saved player data through PlayerPrefs under fixed keys. Flags are stored as 1
 * or 0, and a key that was never written reads 0, so every flag starts false. Keys for items,
 * heroes and bonus items end in the enum member's name, so renaming a member loses its saved
 * value.
 */
using System;
using UnityEngine;

namespace GameScripts {
    public static class PlayerPrefManager {
        public static int GetCoin() { return PlayerPrefs.GetInt("coin"); }

        public static void SetCoin(int coin) { PlayerPrefs.SetInt("coin", coin); }

        public static int GetGem() { return PlayerPrefs.GetInt("gem"); }

        public static void SetGem(int gem) { PlayerPrefs.SetInt("gem", gem); }

        public static bool GetRemoveAds() { return PlayerPrefs.GetInt("removeAds") == 1; }

        /// <summary>
        /// Only ever sets the flag; nothing here clears it.
        /// </summary>
        public static void SetRemoveAds() { PlayerPrefs.SetInt("removeAds", 1); }

        public static void SetDoubleCoin() { PlayerPrefs.SetInt("doubleCoin", 1); }

        /// <summary>
        /// The item x2reward, for example, is kept under item_x2reward.
        /// </summary>
        public static bool CheckNonComsumableItem(NonComsumableItemName item) { return PlayerPrefs.GetInt("item_" + item) == 1; }

        public static void SetNonComsumableItem(NonComsumableItemName item) { PlayerPrefs.SetInt("item_" + item, 1); }

        public static bool IsUnlockedPlayer(PlayerName hero) { return PlayerPrefs.GetInt("unlocked_" + hero) == 1; }

        public static void SetUnlockedPlayer(PlayerName hero, bool isUnlocked) { PlayerPrefs.SetInt("unlocked_" + hero, isUnlocked ? 1 : 0); }

        public static bool GetLastBonusItemChoosed(StartBonusItemType item) { return PlayerPrefs.GetInt("lastBonusItem_" + item) == 1; }

        public static void SetLastBonusItemChoosed(StartBonusItemType item, bool isChoosed) { PlayerPrefs.SetInt("lastBonusItem_" + item, isChoosed ? 1 : 0); }

        /// <summary>
        /// With no saved value this parses 0 ticks, which is DateTime.MinValue; a non-numeric
        /// string makes long.Parse throw.
        /// </summary>
        public static DateTime GetLastWatchAdsGetCoin() { return new DateTime(long.Parse(PlayerPrefs.GetString("lastWatchAdsGetCoin", "0"))); }

        /// <summary>
        /// Stored as a tick count, so GetLastWatchAdsGetCoin can rebuild the exact DateTime.
        /// </summary>
        public static void SetLastWatchAdsGetCoin() { PlayerPrefs.SetString("lastWatchAdsGetCoin", UnbiasedTime.Instance.Now().Ticks.ToString()); }
    }
}
