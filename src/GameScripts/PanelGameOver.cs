namespace GameScripts {
    public class PanelGameOver : BasePanelUI {
        public override void Show() {
            gameObject.SetActive(true);
            base.Show();
        }

        public void ImmediatelyHide() {
            gameObject.SetActive(false);
        }
    }
}
