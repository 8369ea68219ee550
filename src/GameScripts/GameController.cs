/*
 * Starts a run and saves quest progress at its turning points. Start gives the player the hero
 * picked for a trial and broadcasts AwakeBoss. BossExplose and GameEnd broadcasts, a restart and a
 * new game each save quests. RestartGame refills the player's health and broadcasts PlayerReborn,
 * which DestroyOnRestartGame listens for.
 */
using CustomMessage;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameScripts {
    public enum GameState {
        AwakeBoss,
        PlayerReborn,
        BossExplose,
        GameEnd,
    }

    public class GameController : MonoBehaviour {
        public static GameController instance;

        public PlayerController player;

        void Awake() {
            instance = this;
            MessageManager.AddListener<GameState>(MessageName.GameStateChange, OnGameStateChange);
        }

        void Start() {
            // a tried hero plays this one game
            player.heroName = GameManager.instance.tryCharacter;
            // Reset right after use, so the next Start gives Default unless a new trial is set.
            GameManager.instance.tryCharacter = PlayerName.Default;
            MessageManager.Broadcast(MessageName.GameStateChange, GameState.AwakeBoss);
        }

        void OnDestroy() {
            MessageManager.RemoveListener<GameState>(MessageName.GameStateChange, OnGameStateChange);
        }

        void OnGameStateChange(GameState gameState) {
            if (gameState == GameState.BossExplose || gameState == GameState.GameEnd) QuestManager.instance.SaveData();
        }

        public void RestartGame() {
            QuestManager.instance.SaveData();
            // Health is refilled before the broadcast, so PlayerReborn listeners already see a
            // full-health player.
            player.health = player.maxHealth;
            MessageManager.Broadcast(MessageName.GameStateChange, GameState.PlayerReborn);
        }

        public void InitNewGame() {
            QuestManager.instance.SaveData();
            // Loads by build index 2, so the scene order in the build settings decides which scene
            // opens.
            SceneManager.LoadScene(2);
        }
    }
}
