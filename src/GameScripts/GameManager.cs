/*
 * Holds game state on the persistent singleton, which lasts across scenes: the start bonus
 * choices, a hero to try for one game, and the tutorial step, which is read and written straight
 * through PlayerPrefs. At Start it pushes the stored coin and gem counts to whoever has already
 * subscribed to onCoinChange and onGemChange.
 */
using System;
using UnityEngine;

namespace GameScripts {
    public enum TutorialStep {
        Completed,
        OpenShop,
        UpgradeCharacter,
        StartShop,
        GamePlay,
    }

    public enum PlayerName {
        Default,
        Edger,
        Thor,
        Kenshin,
        Worgen,
    }

    public enum StartBonusItemType {
        Health,
        Magnet,
        Shield,
        SkipZone1,
    }

    [Serializable]
    public class BonusItem {
        public bool isHealth, isMagnet, isShield, isSkipZone1;
    }

    public class GameManager : PersistentSingleton<GameManager> {
        public static Action<int> onCoinChange;
        public static Action<int> onGemChange;

        /// <summary>
        /// Goes through Instance, which creates a GameManager object when none exists yet.
        /// </summary>
        public static GameManager instance { get { return Instance; } }

        public BonusItem bonusItem = new BonusItem();
        public PlayerName tryCharacter;

        // a new player starts the tutorial at the shop
        public TutorialStep tutorialStep {
            // A stored 0 reads as Completed, the enum's first value.
            get { return (TutorialStep)PlayerPrefs.GetInt("tutorialStep", (int)TutorialStep.OpenShop); }
            set { PlayerPrefs.SetInt("tutorialStep", (int)value); }
        }

        void Start() {
            // Only listeners added before Start get this first value.
            if (onCoinChange != null) onCoinChange(PlayerPrefManager.GetCoin());
            if (onGemChange != null) onGemChange(PlayerPrefManager.GetGem());
        }
    }
}
