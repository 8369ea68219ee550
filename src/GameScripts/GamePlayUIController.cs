using UnityEngine;

namespace GameScripts {
    public class GamePlayUIController : MonoBehaviour {
        public static GamePlayUIController instance;

        public PanelGameOver pnlGameOver;
        public PanelTryCharacter pnlTryCharacter;

        void Awake() {
            instance = this;
        }

        // the game is over: a locked hero is offered to try, when there is one
        public void ShowGameOver() {
            pnlGameOver.Show();
            pnlTryCharacter.Show();
        }
    }
}
