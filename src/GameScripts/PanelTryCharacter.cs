/*
 * Offers a trial of a locked hero, paid for by watching a rewarded video, after a game ends. Show
 * gathers the heroes that are neither unlocked nor still in development and returns false when
 * there are none, so the caller can skip the panel. Otherwise OnShow picks one at random, fills in
 * its name, text and image, and slides the panel in from 800 units above. A finished video stores
 * the chosen hero on GameManager and starts a new game. Not Now restarts at once, and Exit or
 * Escape just slides the panel out.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameScripts {
    public class PanelTryCharacter : MonoBehaviour {
        public RectTransform m_AnimTransform;

        public Button btTry;
        public Button btNotNow;
        public Button btExit;

        public Text txtCharacterName;
        public Text txtDescription;

        [Header("Upgrade Info")]
        public PlayerUpgradeInfo[] listPlayerInfo;
        public GameObject[] listImgPlayer;

        /// <summary>
        /// Hero picked by OnShow and applied only when the reward video finishes.
        /// </summary>
        PlayerName tryCharacter;
        List<PlayerUpgradeInfo> listTry = new List<PlayerUpgradeInfo>();

        public bool isShowing { get; set; }

        void Awake() {
            btExit.onClick.AddListener(OnClickExit);
            btNotNow.onClick.AddListener(OnClickNotNow);
            btTry.onClick.AddListener(OnClickTry);
        }

        void Update() {
            if (isShowing) {
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    OnHide();
                }
            }
        }

        public bool Show() {
            listTry.Clear();
            // Hides every hero image so that only the one OnShow picks is visible.
            for (int i = 0; i < listImgPlayer.Length; i++) {
                listImgPlayer[i].SetActive(false);
            }
            for (int i = 0; i < listPlayerInfo.Length; i++) {
                if (listPlayerInfo[i].isDeveloping == true)
                    continue;
                if (listPlayerInfo[i].isUnlocked == false) {
                    listTry.Add(listPlayerInfo[i]);
                }
            }
            if (listTry.Count == 0) {
                // Returns before OnShow, which needs listTry to be non-empty.
                return false;
            }
            OnShow();
            return true;
        }

        public void OnShow() {
            isShowing = true;
            // The upper bound is exclusive, so with 3 candidates the index is 0, 1 or 2.
            int nextPlayer = Random.Range(0, listTry.Count);
            PlayerUpgradeInfo trialPlayer = listTry[nextPlayer];
            tryCharacter = trialPlayer.heroName;
            txtCharacterName.text = trialPlayer.heroName.ToString().ToUpper();
            txtDescription.text = trialPlayer.heroDescription;
            // Images are indexed by hero enum value minus one, so the hero with value 1 uses
            // element 0.
            listImgPlayer[(int)trialPlayer.heroName - 1].SetActive(true);
            
            m_AnimTransform.anchoredPosition = Vector3.up * 800;
            gameObject.SetActive(true);

            // Stops any slide still running, such as a hide in progress, so it does not fight this
            // one.
            m_AnimTransform.DOKill();
            m_AnimTransform.DOAnchorPos(Vector3.zero, .5f).SetEase(Ease.OutQuart);
        }

        public void OnHide() {
            isShowing = false;

            m_AnimTransform.DOKill();
            m_AnimTransform.DOAnchorPos(Vector3.up * 800, .5f).SetEase(Ease.OutQuart).OnComplete(() => {
                // The object is turned off only after the slide ends, so the exit animation stays
                // visible.
                gameObject.SetActive(false);
            });
        }

        void ImmediatelyHide() {
            m_AnimTransform.anchoredPosition = Vector3.up * 800;
            gameObject.SetActive(false);
        }

        void OnClickTry() {
            AudioController.SoundClickButton();
            PersistentSingleton<AdmobAds>.Instance.ShowVideoReward((result) => HandleShowRewardAdsResult(result));
        }

        void OnClickNotNow() {
            AudioController.SoundClickButton();
            ImmediatelyHide();
            // Also hides the game-over panel, because the game restarts straight from here.
            GamePlayUIController.instance.pnlGameOver.ImmediatelyHide();
            GameController.instance.RestartGame();
        }

        void OnClickExit() {
            AudioController.SoundClickButton();
            OnHide();
        }

        private void HandleShowRewardAdsResult(ShowResult result) {
            switch (result) {
                case ShowResult.Finished:
                    // Set before InitNewGame so the new game can start with the trial hero.
                    GameManager.instance.tryCharacter = tryCharacter;
                    GameController.instance.InitNewGame();
                    break;
                case ShowResult.Skipped:
                    PopupController.ShowPopup("Please wait video end to get your reward !");
                    break;
                case ShowResult.Failed:
                    PopupController.ShowPopup("No ads available !");
                    break;
            }
        }
    }
}
