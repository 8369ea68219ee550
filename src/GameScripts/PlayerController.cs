/*
 * A player character whose death opens the game-over screen through GamePlayUIController.
 */
namespace GameScripts {
    public class PlayerController : BaseCharacterTakeDamage {
        public PlayerName heroName;

        protected override void OnDie() {
            GamePlayUIController.instance.ShowGameOver();
        }
    }
}
