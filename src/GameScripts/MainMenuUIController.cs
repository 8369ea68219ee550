/*
 * Switches the main menu scene between three screens, main menu, shop and top menu, by showing one
 * CanvasGroup and hiding the other two. Awake wires the four main buttons to their panels and
 * shows the main menu. Each Move method sets its showing flag, switches screens through MoveTo and
 * then runs the caller's callback at once, with no transition between screens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameScripts {
    public class MainMenuUIController : MonoBehaviour {
        public static MainMenuUIController instance;

        public PanelTutorial pnlTutorial;
        public PanelShop pnlShop;
        public PanelStartGameShop pnlStartGameShop;
        public PanelTopMenu pnlTopMenu;

        [Header("Screens")]
        public CanvasGroup cvgMainMenu;
        public CanvasGroup cvgShop;
        public CanvasGroup cvgTopMenu;

        [Header("Main menu")]
        public Button btShop;
        public Button btPlay;
        public Button btSetting;
        public Button btCredit;

        public bool isMainMenuShowing { get; private set; }
        public bool isShopShowing { get; private set; }
        public bool isUpgradeMenuShowing { get; private set; }
        public bool isTopMenuShowing { get; private set; }
        public bool isPopupStartShopShowing { get; set; }

        void Awake() {
            instance = this;

            btShop.onClick.AddListener(pnlShop.Show);
            btPlay.onClick.AddListener(pnlStartGameShop.Show);
            btSetting.onClick.AddListener(() => pnlTopMenu.OpenTopMenu(PanelTopMenu.TopMenu.Setting));
            btCredit.onClick.AddListener(() => pnlTopMenu.OpenTopMenu(PanelTopMenu.TopMenu.Credit));

            // Puts the screens in a known state at load, whatever alpha the scene gave them.
            MoveTo(cvgMainMenu, null);
        }

        // the shop has shown once its screen is in
        public void MoveToShop(Action callback) {
            // The flag is set before MoveTo, so the callback already sees the shop as showing.
            isShopShowing = true;
            MoveTo(cvgShop, callback);
            pnlShop.OnShowComplete();
        }

        public void MoveFromShopToMainMenu(Action callback) {
            isShopShowing = false;
            MoveTo(cvgMainMenu, callback);
        }

        public void MoveTopMenu(Action callback) {
            isTopMenuShowing = true;
            MoveTo(cvgTopMenu, callback);
        }

        public void MoveFromTopToMainMenu(Action callback) {
            isTopMenuShowing = false;
            MoveTo(cvgMainMenu, callback);
        }

        // shows one screen and hides the others
        void MoveTo(CanvasGroup screen, Action callback) {
            // Only this flag is worked out on every move; the shop and top menu flags change only
            // through their own Move methods.
            isMainMenuShowing = screen == cvgMainMenu;
            foreach (var cvg in new[] { cvgMainMenu, cvgShop, cvgTopMenu }) {
                cvg.alpha = cvg == screen ? 1 : 0;
                // A hidden screen also stops taking input and raycasts, so its buttons can't be
                // clicked. For example, MoveTo(cvgShop) gives the shop alpha 1 and input, and
                // gives the main and top menus alpha 0 and no input.
                cvg.interactable = cvg.blocksRaycasts = cvg == screen;
            }
            if (callback != null) callback();
        }
    }
}
