/*
 * Listens for game-state broadcasts from Awake until OnDestroy and deactivates its object, without
 * destroying it, when PlayerReborn arrives, the state GameController.RestartGame broadcasts.
 */
using CustomMessage;
using UnityEngine;

namespace GameScripts {
    // takes its (pooled) object out of play when the run restarts
    public class DestroyOnRestartGame : MonoBehaviour {
        void Awake() {
            MessageManager.AddListener<GameState>(MessageName.GameStateChange, OnGameStateChange);
        }

        void OnDestroy() {
            MessageManager.RemoveListener<GameState>(MessageName.GameStateChange, OnGameStateChange);
        }

        void OnGameStateChange(GameState gameState) {
            // Any other state leaves the object as it is.
            if (gameState == GameState.PlayerReborn) gameObject.SetActive(false);
        }
    }
}
