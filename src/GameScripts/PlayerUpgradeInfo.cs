/*
 * Describes each playable hero and whether it is unlocked. CreateHeroes builds one entry per
 * PlayerName, in enum order, with Worgen marked as in development. isUnlocked reads the unlock
 * flag from PlayerPrefs on every call.
 */
using System;

namespace GameScripts {
    [Serializable]
    public class PlayerUpgradeInfo {
        public PlayerName heroName;
        public string heroDescription;
        public bool isDeveloping;

        // the starting hero is always unlocked
        public bool isUnlocked {
            // Thor, for example, counts as unlocked once unlocked_Thor holds 1.
            get { return heroName == PlayerName.Default || PlayerPrefManager.IsUnlockedPlayer(heroName); }
        }

        /// <summary>
        /// Returns a new array on each call, so changes made to one list don't reach another.
        /// </summary>
        public static PlayerUpgradeInfo[] CreateHeroes() {
            return new[] {
                new PlayerUpgradeInfo { heroName = PlayerName.Default, heroDescription = "The runner every journey starts with." },
                new PlayerUpgradeInfo { heroName = PlayerName.Edger, heroDescription = "Swift blade, quick on his feet." },
                new PlayerUpgradeInfo { heroName = PlayerName.Thor, heroDescription = "Calls the storm down on his foes." },
                new PlayerUpgradeInfo { heroName = PlayerName.Kenshin, heroDescription = "A wandering swordsman who never misses." },
                new PlayerUpgradeInfo { heroName = PlayerName.Worgen, heroDescription = "Half wolf, all fury.", isDeveloping = true },
            };
        }
    }
}
