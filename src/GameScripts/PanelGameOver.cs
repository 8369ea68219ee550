/*
 * Shows the game-over panel, or hides it through ImmediatelyHide, by toggling its object.
 */
namespace GameScripts {
    public class PanelGameOver : BasePanelUI {
        public override void Show() {
            gameObject.SetActive(true);
        }

        public void ImmediatelyHide() {
            gameObject.SetActive(false);
        }
    }
}
