/*
 * Switches the top menu between its Setting and Credit canvas groups, keeping only one visible and
 * clickable at a time. OpenTopMenu picks a panel and then asks MainMenuUIController to slide to
 * the top menu, while Escape slides back to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameScripts {
    public class PanelTopMenu : BasePanelUI {
        public enum TopMenu {
            Credit,
            Setting,
        }

        public CanvasGroup cvgSetting;
        public CanvasGroup cvgCredit;

        void Update() {
            if (MainMenuUIController.instance.isMainMenuShowing == false && 
                MainMenuUIController.instance.isTopMenuShowing &&
                PopupController.isShowing == false &&
                Input.GetKeyDown(KeyCode.Escape)) {
                MoveToMainMenu();
            }
        }

        public void OpenSettingImediate() {
            // Hides both panels first so that only the chosen one is left visible and clickable.
            HideAllPanel();
            cvgSetting.alpha = 1;
            cvgSetting.interactable = true;
            cvgSetting.blocksRaycasts = true;
        }

        public void OpenTopMenu(TopMenu topMenu) {
            switch (topMenu) {
                case TopMenu.Credit:
                    OpenCreditImediate();
                    break;
                case TopMenu.Setting:
                    OpenSettingImediate();
                    break;
            }
            // The panel content is set before the slide, so it does not change on screen during
            // the move.
            MainMenuUIController.instance.MoveTopMenu(null);
        }

        public void OpenCreditImediate() {
            HideAllPanel();
            cvgCredit.alpha = 1;
            cvgCredit.interactable = true;
            cvgCredit.blocksRaycasts = true;
        }

        public void HideAllPanel() {
            cvgSetting.alpha = 0;
            cvgSetting.interactable = false;
            cvgSetting.blocksRaycasts = false;
            cvgCredit.alpha = 0;
            cvgCredit.interactable = false;
            cvgCredit.blocksRaycasts = false;
        }

        public void MoveToMainMenu() {
            AudioController.SoundClickButton();
            MainMenuUIController.instance.MoveFromTopToMainMenu(null);
        }
    }
}
