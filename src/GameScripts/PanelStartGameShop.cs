/*
 * Runs the pre-match shop where the player toggles bonus items, each at a flat price, before
 * starting a fight. Awake restores saved toggle choices and wires the buttons; every toggle change
 * recomputes the total, and the fight handler charges that total, sets matching flags on
 * GameManager's bonus item, and loads the game scene. While the tutorial is at its StartShop or
 * GamePlay step, the panel instead guides the player from an item toggle to the fight button and
 * starts the match without charging. A rewarded-ad button grants coins at most once per five
 * minutes.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameScripts {
    public class PanelStartGameShop : BasePanelUI {
        public CanvasGroup m_cvg;
        public Text txtCostPerItem;
        public Text txtTotalCost;

        [Space(20)]
        public Button btBack;
        public Button btFight;
        public Button btWatchAdsGetCoin;

        [Space(20)]
        public ItemToggle[] arrItemToggle;

        /// <summary>
        /// Coins granted for one finished reward video.
        /// </summary>
        int coinWatchAds = 500;
        int totalCost;
        /// <summary>
        /// Flat price of every item; the total is this times the number of toggles that are on.
        /// </summary>
        int costPerItem = 500;

        void Awake() {
            btBack.onClick.AddListener(OnClickBack);
            btFight.onClick.AddListener(OnClickFight);
            btWatchAdsGetCoin.onClick.AddListener(OnClickWatchAdsGetCoin);
            for (int i = 0; i < arrItemToggle.Length; i++) {
                if (GameManager.instance.tutorialStep == TutorialStep.Completed) {
                    // This runs before the listener below is added, so restoring a saved choice
                    // does not fire OnStartItemChange or write it back to prefs.
                    arrItemToggle[i].tgButton.isOn = PlayerPrefManager.GetLastBonusItemChoosed(arrItemToggle[i].itemType);
                }
                // Copied into a local because the for-loop's i is shared by all iterations; a
                // lambda that read arrItemToggle[i] would see i equal to Length when it ran.
                StartBonusItemType itemType = arrItemToggle[i].itemType;
                arrItemToggle[i].tgButton.onValueChanged.AddListener((v) => OnStartItemChange(itemType, v));
            }
            // Prices any toggles restored above, since their change events were not heard.
            CalTotalCost();
            m_cvg.alpha = 0;
            m_cvg.interactable = false;
            m_cvg.blocksRaycasts = false;
            txtCostPerItem.text = costPerItem.ToString();
        }

        void Update() {
            // Escape closes the panel only when neither the shop nor a popup is open on top of it.
            if (MainMenuUIController.instance.isShopShowing == false &&
                PopupController.isShowing == false &&
                Input.GetKeyDown(KeyCode.Escape)) {
                Hide();
            }
        }

        public override void Show() {
            base.Show();
            OnShow();
        }

        public override void Hide() {
            base.Hide();
            OnHide();
        }        

        public override void OnShow() {
            base.OnShow();
            MainMenuUIController.instance.isPopupStartShopShowing = true;
            m_cvg.alpha = 1;
            m_cvg.interactable = true;
            m_cvg.blocksRaycasts = true;

            DateTime timeLastWatchAds = PlayerPrefManager.GetLastWatchAdsGetCoin();
            TimeSpan span = UnbiasedTime.Instance.Now().Subtract(timeLastWatchAds);
            // The ad button appears only if at least five minutes have passed since the last
            // rewarded video, measured with UnbiasedTime rather than the device clock.
            btWatchAdsGetCoin.gameObject.SetActive(span.TotalMinutes >= 5);

            if (GameManager.instance.tutorialStep == TutorialStep.StartShop || GameManager.instance.tutorialStep == TutorialStep.GamePlay) {
                // During the tutorial, the pointer starts on the first item toggle;
                // OnStartItemChange moves it to the fight button.
                MainMenuUIController.instance.pnlTutorial.ShowTut(arrItemToggle[0].tgButton.transform, Vector2.up * 27);
            }
        }

        public override void OnHide() {
            base.OnHide();
            m_cvg.alpha = 0;
            m_cvg.interactable = false;
            m_cvg.blocksRaycasts = false;
            m_cvg.DOFade(0, .1f).OnComplete(() => {
                // The shown flag is cleared only after the 0.1 s fade ends.
                MainMenuUIController.instance.isPopupStartShopShowing = false;
            });
        }

        void OnStartItemChange(StartBonusItemType itemType, bool v) {
            CalTotalCost();
            // Tutorial choices are not saved, so only choices made after the tutorial are restored
            // by Awake.
            if (GameManager.instance.tutorialStep == TutorialStep.StartShop || GameManager.instance.tutorialStep == TutorialStep.GamePlay){
                if (v) {
                    MainMenuUIController.instance.pnlTutorial.Completed();
                    MainMenuUIController.instance.pnlTutorial.ShowTut(btFight.transform, new Vector2(0, 18));
                }
            } else {
                PlayerPrefManager.SetLastBonusItemChoosed(itemType, v);
            }            
        }

        /// <summary>
        /// With three toggles on, the total is 3 × 500 = 1500.
        /// </summary>
        void CalTotalCost() {
            totalCost = 0;
            for (int i = 0; i < arrItemToggle.Length; i++) {
                if (arrItemToggle[i].tgButton.isOn == false)
                    continue;
                totalCost += costPerItem;
            }
            txtTotalCost.text = totalCost.ToString();
        }

        void OnClickFight() {
            AudioController.SoundClickButton();
            if (GameManager.instance.tutorialStep == TutorialStep.StartShop || GameManager.instance.tutorialStep == TutorialStep.GamePlay) {
                // The tutorial match is free and advances the step, so the coin check below is
                // skipped.
                GameManager.instance.tutorialStep = TutorialStep.GamePlay;
            } else {
                //Check coin first
                int coin = PlayerPrefManager.GetCoin();
                if (coin < totalCost) {
                    // Offers the shortfall, for example 1500 − 800 = 700 when the player holds 800
                    // coins, and stays in the shop without loading the scene.
                    PopupController.ShowBuyCoinPopup(totalCost - coin);
                    return;
                } else {
                    PlayerPrefManager.SetCoin(coin - totalCost);
                }
            }
            for (int i = 0; i < arrItemToggle.Length; i++) {
                if (arrItemToggle[i].tgButton.isOn == false)
                    continue;
                switch (arrItemToggle[i].itemType) {
                    case StartBonusItemType.Health:
                        GameManager.instance.bonusItem.isHealth = true;
                        break;
                    case StartBonusItemType.Magnet:
                        GameManager.instance.bonusItem.isMagnet = true;
                        break;
                    case StartBonusItemType.Shield:
                        GameManager.instance.bonusItem.isShield = true;
                        break;
                    case StartBonusItemType.SkipZone1:
                        GameManager.instance.bonusItem.isSkipZone1 = true;
                        break;
                }
            }
            // Loads the scene with build index 2 once the bonus flags are set on GameManager.
            SceneManager.LoadScene(2);
        }

        void OnClickBack() {
            AudioController.SoundClickButton();
            Hide();
        }

        void OnClickWatchAdsGetCoin() {
            AudioController.SoundClickButton();
            PersistentSingleton<AdmobAds>.Instance.ShowVideoReward((result) => HandleShowRewardAdsResult(result));
        }

        private void HandleShowRewardAdsResult(ShowResult result) {
            switch (result) {
                case ShowResult.Finished:
                    int coin = PlayerPrefManager.GetCoin();
                    PlayerPrefManager.SetCoin(coin + coinWatchAds);
                    // Stores the time of this reward, which OnShow uses for its five-minute check.
                    PlayerPrefManager.SetLastWatchAdsGetCoin();

                    btWatchAdsGetCoin.gameObject.SetActive(false);
                    PopupController.ShowToast("+" + coinWatchAds + " 硬币", ToastPost.Top);
                    if (GameManager.onCoinChange != null)
                        GameManager.onCoinChange(coin + coinWatchAds);
                    break;
                case ShowResult.Skipped:
                    // A skipped video gives no coins; this only tells the player to watch to the
                    // end.
                    PopupController.ShowPopup("请等待视频结束获得您的奖励 !");
                    break;
                case ShowResult.Failed:
                    PopupController.ShowPopup("没有广告 !");
                    break;
            }
        }

        [Serializable]
        public class ItemToggle {
            public StartBonusItemType itemType;
            public Toggle tgButton;
        }
    }
}
