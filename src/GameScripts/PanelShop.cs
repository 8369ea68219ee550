/*
 * Runs the in-game shop panel: it wires shop buttons and tabs, shows coin and gem balances and
 * store prices, and turns purchases into saved rewards. Buy clicks only start a purchase through
 * InappController, and rewards are applied later when its static onBuySuccess event calls back
 * into OnBuySuccess. OnShopInit runs once the store is ready and grants anything the store reports
 * as owned. One-time gem bonuses are guarded by non-consumable flags in PlayerPrefManager. The
 * panel also finishes the OpenShop tutorial step, pays watched-ad rewards and trades gems for
 * coins after a confirmation popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;

namespace GameScripts
{
    public class PanelShop : BasePanelUI
    {
        /// <summary>
        /// Holds the purchase ids, the gem packs, the gem-to-coin exchange rows and the free-gem
        /// amount for ads. Every list below is matched to it by position.
        /// </summary>
        public ShopConfig shopConfig;
        /// <summary>
        /// Paired by index with arrGojTab: toggle i shows or hides tab object i.
        /// </summary>
        public Toggle[] arrTgShopTab;
        public GameObject[] arrGojTab;
        [Space(20)]
        public Text txtCoin;
        public Text txtGem;
        [Space(10)]
        public Button btRestore;
        public Button btBack;
        public Button btAddMoney;
        [Space(10)]
        public Button btWatchAds;
        public Button btRemoveAds;
        [Space(10)]
        public Text txtPriceComboChar3;
        public Button btBuyComboChar3;
        public Text txtPriceComboChar1;
        public Button btBuyComboChar1;
        public Text txtPriceComboAllChar;
        public Button btBuyComboAllChar;
        [Space(10)]
        public Button[] listBtBuyGem;
        /// <summary>
        /// Button i runs exchange row shopConfig.listGemToCoinExchange[i].
        /// </summary>
        public Button[] listBtExCoin;

        [Space(10)] 
        public Text txtPriceRemoveAds;
        /// <summary>
        /// Each text array is filled by position from the matching shopConfig list, so a config
        /// list must have at least as many entries as its text array.
        /// </summary>
        public Text[] listTextPricePurchaseGem;
        public Text[] listTextNumberGemPurchase;
        public Text[] listTextPricePurchaseCoin;
        public Text[] listTextNumberCoinPurchase;

        
        private void Awake()
        {
            // Listeners are added here rather than in Start so the buttons work as soon as the
            // object is active.
            btBuyComboChar3.onClick.AddListener(OnClickBuyComboChar3);
            btBuyComboChar1.onClick.AddListener(OnClickBuyComboChar1);
            btBuyComboAllChar.onClick.AddListener(OnClickBuyComboAllChar);
            btRemoveAds.onClick.AddListener(OnClickRemoveAds);
            btWatchAds.onClick.AddListener(OnClickWatchAds);
            btBack.onClick.AddListener(OnClickBack);
            btAddMoney.onClick.AddListener(Show);
            btRestore.onClick.AddListener(OnClickRestore);

            // Hides buttons for items the saved flags already mark as bought, so a one-time item
            // can't be offered again after a restart.
            if (PlayerPrefManager.GetRemoveAds())
                btRemoveAds.gameObject.SetActive(false);

            if (PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.char3combo))
                btBuyComboChar3.gameObject.SetActive(false);
                
            if (PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.char1combo))
                btBuyComboChar1.gameObject.SetActive(false);
                
            if (PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.allchar))
                btBuyComboAllChar.gameObject.SetActive(false);

            
            for (int i = 0; i < listBtBuyGem.Length; i++)
            {
                // Copies the loop counter because a C# for loop shares one variable across its
                // iterations. Without the copy, every lambda would see the final value, Length,
                // and index past the arrays.
                var index = i;
                listBtBuyGem[i].onClick.AddListener(() => OnClickBuyGem(index));
            }


            for (int i = 0; i < listBtExCoin.Length; i++)
            {
                var index = i;
                listBtExCoin[i].onClick.AddListener(() => OnClickExCoin(index));
            }

            // These events are static, so this instance stays subscribed until OnDestroy removes
            // it.
            InappController.onBuyFailed += OnBuyFailed;
            
            InappController.onBuySuccess += OnBuySuccess;

            InappController.onInitSuccess += OnShopInit;

            GameManager.onCoinChange += OnCoinChange;
            
            GameManager.onGemChange += OnGemChange;
        }

        private void Start()
        {
            // On the OpenShop tutorial step, the pointer is put on the add-money button, which
            // opens this panel through Show.
            if (GameManager.instance.tutorialStep == TutorialStep.OpenShop)
            {
                MainMenuUIController.instance.pnlTutorial.ShowTut(btAddMoney.transform, Vector2.zero, 1);

            }
            
            
            // Covers a store that finished starting up before this panel subscribed, since
            // onInitSuccess would then never fire for it. If the store is not ready yet, the event
            // calls OnShopInit later instead.
            if(InappController.Instance.IsInitialized())
                OnShopInit();


            // Fills the gem-pack amounts and the exchange rows, giving gems paid and coins
            // received. Store prices are not set here; they come from OnShopInit.
            for (int i = 0; i < listTextNumberGemPurchase.Length; i++)
            {
                listTextNumberGemPurchase[i].text = shopConfig.listGemPack[i].gemNumber.ToString();
            }
            
            for (int i = 0; i < listTextPricePurchaseCoin.Length; i++)
            {
                listTextPricePurchaseCoin[i].text = shopConfig.listGemToCoinExchange[i].gemPay.ToString();
            }
            
            for (int i = 0; i < listTextNumberCoinPurchase.Length; i++)
            {
                listTextNumberCoinPurchase[i].text = shopConfig.listGemToCoinExchange[i].coinReceive.ToString();
            }


            // Tab listeners are wired here, after Awake. Toggle state changes made before this
            // point do not switch tabs.
            for (int i = 0; i < arrTgShopTab.Length; i++)
            {
                var index = i;
                arrTgShopTab[i].onValueChanged.AddListener((bool v) => OnShopTabChange(index, v));
            }
        }

        private void OnDestroy()
        {
            // Removing the handlers keeps the static events from calling into a destroyed panel
            // whose Text fields are gone.
            InappController.onBuyFailed -= OnBuyFailed;
            InappController.onBuySuccess -= OnBuySuccess;
            InappController.onInitSuccess -= OnShopInit;
            GameManager.onCoinChange -= OnCoinChange;
            GameManager.onGemChange -= OnGemChange;
        }

        private void Update()
        {
            // Escape closes the shop only when the shop is the visible screen and no popup is
            // open, so Escape does not close the shop from behind a popup.
            if (MainMenuUIController.instance.isMainMenuShowing == false && MainMenuUIController.instance.isShopShowing && !PopupController.isShowing && Input.GetKeyDown(KeyCode.Escape))
            {
                Hide();
            }
        }

        /// <summary>
        /// Each toggle drives only its own tab object: turning a toggle off hides its tab and
        /// turning it on shows it.
        /// </summary>
        private void OnShopTabChange(int tabIndex, bool value)
        {
            arrGojTab[tabIndex].SetActive(value);
        }

        /// <summary>
        /// Called through GameManager.onCoinChange. Changes made directly through PlayerPrefManager
        /// in this file update txtCoin themselves instead.
        /// </summary>
        private void OnCoinChange(int newCoin)
        {
            txtCoin.text = newCoin.ToString();
        }

        private void OnGemChange(int newGem)
        {
            txtGem.text = newGem.ToString();
        }

        private void OnClickBack()
        {
            Hide();
        }

        #region SHOW- HIDE

        public override void Hide()
        {
            // Runs the base hide first, then plays the click sound and moves the menu back.
            // Leaving the shop ends either of the two tutorial steps that involve it.
            base.Hide();
            AudioController.SoundClickButton();
            MainMenuUIController.instance.MoveFromShopToMainMenu(null);
            
            
            if (GameManager.instance.tutorialStep == TutorialStep.OpenShop || GameManager.instance.tutorialStep == TutorialStep.UpgradeCharacter)
            {
                MainMenuUIController.instance.pnlTutorial.Completed();
            }
        }

        /// <summary>
        /// Runs when the show transition completes, not when Show is called.
        /// </summary>
        public override void OnShowComplete()
        {
            base.OnShowComplete();

            // Moving the step to UpgradeCharacter here stops the 200-coin gift from repeating,
            // because the gift only runs while the step is still OpenShop. Example: 50 saved coins
            // becomes 250, the label shows 250 and a toast is shown. The tutorial pointer then
            // moves to the back button.
            if (GameManager.instance.tutorialStep == TutorialStep.OpenShop)
            {
                GameManager.instance.tutorialStep = TutorialStep.UpgradeCharacter;
      
                MainMenuUIController.instance.pnlTutorial.Completed();
                MainMenuUIController.instance.pnlTutorial.ShowTut(btBack.transform, Vector2.zero, 3);

                var current_coin = PlayerPrefManager.GetCoin();
                current_coin += 200;
                txtCoin.text = current_coin.ToString();
                PlayerPrefManager.SetCoin(current_coin);
                
                PopupController.ShowToast("+ 200硬币.您可以在这儿买些东西!", ToastPost.Top);
            }
        }
        
        
        public override void Show()
        {
            // base.Show runs before the check, so the panel's own show still happens even when the
            // menu move is skipped. The move to the shop only runs from the main menu or the
            // upgrade menu.
            base.Show();
            if (MainMenuUIController.instance.isMainMenuShowing == false && MainMenuUIController.instance.isUpgradeMenuShowing == false)
                return;
            AudioController.SoundClickButton();
            MainMenuUIController.instance.MoveToShop(null);
        }

        #endregion


        private void OnClickRestore()
        {
            // Restoring is left entirely to InappController; nothing on the panel is updated here.
            InappController.Instance.RestorePurchases();
        }

        #region NONCOMSUMABLEITEM

        private void OnClickWatchAds()
        {
            AudioController.SoundClickButton();
            // HandleShowAdsResult is passed as the callback, and the reward is decided there from
            // the ad result.
            PersistentSingleton<AdmobAds>.Instance.ShowVideoReward(HandleShowAdsResult);
            
            Analytics.LogVideoShop();
        }

        /// <summary>
        /// Only a finished video pays. Example: 30 gems plus a valueFreeGemWatchAds of 10 saves 40
        /// and shows 40. Skipped and failed results just show a popup and change no balance.
        /// </summary>
        void HandleShowAdsResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    var walletGem = PlayerPrefManager.GetGem();
                    var gemAdd = shopConfig.valueFreeGemWatchAds;
                    walletGem += gemAdd;
                    PlayerPrefManager.SetGem(walletGem);
                    txtGem.text = walletGem.ToString();
                    
                    PopupController.ShowToast("收集 " + gemAdd + " 宝石 !", ToastPost.Center);
                    break;
                case ShowResult.Skipped:
                    PopupController.ShowPopup("Please wait video end !",null,null, false);
                    break;
                case ShowResult.Failed:
                    PopupController.ShowPopup("No ads available !",null,null, false);
                    break;
            }
        }
        
        private void OnClickRemoveAds()
        {
            AudioController.SoundClickButton();
            // Starts the store purchase only. Ads are removed and the 400-gem bonus is paid later
            // in OnBuySuccess.
            InappController.Instance.BuyProduct(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.remove_ads));
        }
        
        private void OnClickBuyComboChar3()
        {
            AudioController.SoundClickButton();
            InappController.Instance.BuyProduct(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char3combo));
        }
        
        private void OnClickBuyComboChar1()
        {
            AudioController.SoundClickButton();
            InappController.Instance.BuyProduct(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char1combo));
        }
        
        private void OnClickBuyComboAllChar()
        {
            AudioController.SoundClickButton();
            InappController.Instance.BuyProduct(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.allchar));
        }

        private void OnClickBuyGem(int index)
        {
            AudioController.SoundClickButton();
            // The button index picks both the pack and its store id, so button order must match
            // listGemPack order.
            InappController.Instance.BuyProduct(shopConfig.listGemPack[index].inAppId);
        }
        
        /// <summary>
        /// Sets the store price labels, then re-applies every item the store reports as owned.
        /// Unlocks and flags are written again on each call. Gem bonuses are paid only while their
        /// non-comsumable flag is unset, and the flag is set in the same step, so a later init does
        /// not pay again. Example: owning allchar with no flag unlocks four players, adds 4000 gems
        /// and sets the flag.
        /// </summary>
        private void OnShopInit()
        {
            txtPriceRemoveAds.text = InappController.Instance.GetPrice(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.remove_ads));
            
            txtPriceComboChar3.text = InappController.Instance.GetPrice(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char3combo));
            
            txtPriceComboChar1.text = InappController.Instance.GetPrice(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char1combo));
            
            txtPriceComboAllChar.text = InappController.Instance.GetPrice(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.allchar));


            for (int i = 0; i < listTextPricePurchaseGem.Length; i++)
            {
                // The price text comes from the store using the pack's inAppId, one label per pack
                // in the same order.
                listTextPricePurchaseGem[i].text = InappController.Instance.GetPrice(shopConfig.listGemPack[i].inAppId);
            }
            


            
            if(InappController.Instance.IsOwned(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.remove_ads)))
            {
                Debug.Log("da mua remove ads");
                
                // Ads are turned off both in DataManager and in the saved prefs, and the button is
                // hidden, each time ownership is confirmed.
                DataManager.SetRemoveAds(true);
                PlayerPrefManager.SetRemoveAds();
                btRemoveAds.gameObject.SetActive(false);
                

                // The 400-gem bonus for removing ads is tied to the remove_ads flag, so it is paid
                // once per saved profile.
                if (!PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.remove_ads))
                {
                    PlayerPrefManager.SetNonComsumableItem(NonComsumableItemName.remove_ads);
                    var walletGem = PlayerPrefManager.GetGem();
                    walletGem += 400;
                    PlayerPrefManager.SetGem(walletGem);
                    txtGem.text = walletGem.ToString();
                }
            }
            
            // Single-character items and x2reward carry no gem bonus and need no flag. Setting
            // them again on every init has the same result as setting them once.
            if (InappController.Instance.IsOwned(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.x2reward)))
            {
                Debug.Log("da mua double reward");
                PlayerPrefManager.SetDoubleCoin();
            }
            
            if (InappController.Instance.IsOwned(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char4)))
            {
                Debug.Log("da mua char4");
                PlayerPrefManager.SetUnlockedPlayer(PlayerName.Worgen, true);
            }
            
            if(InappController.Instance.IsOwned(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char3)))
            {
                Debug.Log("da mua char3");
                PlayerPrefManager.SetUnlockedPlayer(PlayerName.Kenshin, true);
            }
            
            if(InappController.Instance.IsOwned(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char1)))
            {
                Debug.Log("da mua char1");
                PlayerPrefManager.SetUnlockedPlayer(PlayerName.Edger, true);
            }
            
            if(InappController.Instance.IsOwned(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char2)))
            {
                Debug.Log("da mua char2");
                PlayerPrefManager.SetUnlockedPlayer(PlayerName.Thor, true);
            }

            if (InappController.Instance.IsOwned(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char3combo)))
            {
                Debug.Log("da mua char3combo");
                
                if (!PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.char3combo))
                {
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Kenshin, true);
                    PlayerPrefManager.SetNonComsumableItem(NonComsumableItemName.char3combo);
                    var walletGem = PlayerPrefManager.GetGem();
                    walletGem += 1500;
                    PlayerPrefManager.SetGem(walletGem);
                    txtGem.text = walletGem.ToString();
                }
            }
            
            if (InappController.Instance.IsOwned(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char1combo)))
            {
                Debug.Log("da mua char1combo");
                
                if (!PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.char1combo))
                {
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Edger, true);
                    PlayerPrefManager.SetNonComsumableItem(NonComsumableItemName.char1combo);
                    var walletGem = PlayerPrefManager.GetGem();
                    walletGem += 500;
                    PlayerPrefManager.SetGem(walletGem);
                    txtGem.text = walletGem.ToString();
                }
            }
            

            if (InappController.Instance.IsOwned(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.allchar)))
            {
                Debug.Log("da mua allchar");
                
                if (!PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.allchar))
                {
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Edger, true);
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Thor, true);
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Kenshin, true);
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Worgen, true);
                    
                    PlayerPrefManager.SetNonComsumableItem(NonComsumableItemName.allchar);
                    var walletGem = PlayerPrefManager.GetGem();
                    walletGem += 4000;
                    PlayerPrefManager.SetGem(walletGem);
                    txtGem.text = walletGem.ToString();
                }
            }
            
        }
        
        /// <summary>
        /// Each check compares the product id with Contains and is a separate if, so one product
        /// runs through every block it matches. Reward blocks use the same flags as OnShopInit, so
        /// a bonus paid in one is not paid again by the other. Unlike OnShopInit, paid bonuses also
        /// show a toast.
        /// </summary>
        private void OnBuySuccess(Product e)
        {
            Debug.Log("shop OnBuySuccess " + e.definition.id);
            if (e.definition.id.Contains(shopConfig.GetNonComsumableInAppId(NonComsumableItemName.remove_ads)))
            {
                DataManager.SetRemoveAds(true);
                PlayerPrefManager.SetRemoveAds();
                btRemoveAds.gameObject.SetActive(false);

                if (!PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.remove_ads))
                {
                    
                    PlayerPrefManager.SetNonComsumableItem(NonComsumableItemName.remove_ads);
                    var walletGem = PlayerPrefManager.GetGem();
                    walletGem += 400;
                    PlayerPrefManager.SetGem(walletGem);
                    txtGem.text = walletGem.ToString();
                    PopupController.ShowToast("+400 宝石", ToastPost.Top);
                }
                
            }

            // Purchases without a bonus are written straight to prefs and show no toast of their
            // own.
            if (e.definition.id.Contains(InappController.Instance.shopConfig.GetNonComsumableInAppId(NonComsumableItemName.x2reward)))
            {
                PlayerPrefManager.SetDoubleCoin();
            }

            if (e.definition.id.Contains(InappController.Instance.shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char4)))
            {
                PlayerPrefManager.SetUnlockedPlayer(PlayerName.Worgen, true);
            }
            
            if (e.definition.id.Contains(InappController.Instance.shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char3)))
            {
                PlayerPrefManager.SetUnlockedPlayer(PlayerName.Kenshin, true);
            }
            
            if (e.definition.id.Contains(InappController.Instance.shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char1)))
            {
                PlayerPrefManager.SetUnlockedPlayer(PlayerName.Edger, true);
            }
            
            if (e.definition.id.Contains(InappController.Instance.shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char2)))
            {
                PlayerPrefManager.SetUnlockedPlayer(PlayerName.Thor, true);
            }

            
            if (e.definition.id.Contains(InappController.Instance.shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char3combo)))
            {
                if (!PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.char3combo))
                {
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Kenshin, true);
                    PlayerPrefManager.SetNonComsumableItem(NonComsumableItemName.char3combo);
                    var walletGem = PlayerPrefManager.GetGem();
                    walletGem += 1500;
                    PlayerPrefManager.SetGem(walletGem);
                    txtGem.text = walletGem.ToString();
                    PopupController.ShowToast("+1500 gem", ToastPost.Top);
                }
                
            }
            
            
            if (e.definition.id.Contains(InappController.Instance.shopConfig.GetNonComsumableInAppId(NonComsumableItemName.char1combo)))
            {
                if (!PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.char1combo))
                {
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Edger, true);
                    PlayerPrefManager.SetNonComsumableItem(NonComsumableItemName.char1combo);
                    var walletGem = PlayerPrefManager.GetGem();
                    walletGem += 500;
                    PlayerPrefManager.SetGem(walletGem);
                    txtGem.text = walletGem.ToString();
                    PopupController.ShowToast("+500 gem", ToastPost.Top);
                }
            }
            
            // The allchar bundle unlocks all four named players and pays 4000 gems once.
            if (e.definition.id.Contains(InappController.Instance.shopConfig.GetNonComsumableInAppId(NonComsumableItemName.allchar)))
            {
                if (!PlayerPrefManager.CheckNonComsumableItem(NonComsumableItemName.allchar))
                {
                    PlayerPrefManager.SetNonComsumableItem(NonComsumableItemName.allchar);
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Edger, true);
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Thor, true);
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Kenshin, true);
                    PlayerPrefManager.SetUnlockedPlayer(PlayerName.Worgen, true);
                    var walletGem = PlayerPrefManager.GetGem();
                    walletGem += 4000;
                    PlayerPrefManager.SetGem(walletGem);
                    txtGem.text = walletGem.ToString();
                    PopupController.ShowToast("+4000 gem", ToastPost.Top);
                }
                
            }



            // Gem packs are consumables with no flag, so every successful event for a pack adds
            // its gems again. The else-if chain credits at most one pack per event: the first
            // listed pack whose id matches. Reaching the branch for index n reads listGemPack[n].
            if (e.definition.id.Contains(shopConfig.listGemPack[0].inAppId))
            {
                var gem = PlayerPrefManager.GetGem();
                gem += shopConfig.listGemPack[0].gemNumber;
                txtGem.text = gem.ToString();
                PlayerPrefManager.SetGem(gem);
                PopupController.ShowToast("+" + shopConfig.listGemPack[0].gemNumber + " gem", ToastPost.Top);
            }
            else if (e.definition.id.Contains(shopConfig.listGemPack[1].inAppId))
            {
                var gem = PlayerPrefManager.GetGem();
                gem += shopConfig.listGemPack[1].gemNumber;
                txtGem.text = gem.ToString();
                PlayerPrefManager.SetGem(gem);
                PopupController.ShowToast("+" + shopConfig.listGemPack[1].gemNumber + " gem", ToastPost.Top);
            }
            else if (e.definition.id.Contains(shopConfig.listGemPack[2].inAppId))
            {
                var gem = PlayerPrefManager.GetGem();
                gem += shopConfig.listGemPack[2].gemNumber;
                txtGem.text = gem.ToString();
                PlayerPrefManager.SetGem(gem);
                PopupController.ShowToast("+" + shopConfig.listGemPack[2].gemNumber + " gem", ToastPost.Top);
            }
            else if (e.definition.id.Contains(shopConfig.listGemPack[3].inAppId))
            {
                var gem = PlayerPrefManager.GetGem();
                gem += shopConfig.listGemPack[3].gemNumber;
                txtGem.text = gem.ToString();
                PlayerPrefManager.SetGem(gem);
                PopupController.ShowToast("+" + shopConfig.listGemPack[3].gemNumber + " gem", ToastPost.Top);
            }
            else if (e.definition.id.Contains(shopConfig.listGemPack[4].inAppId))
            {
                var gem = PlayerPrefManager.GetGem();
                gem += shopConfig.listGemPack[4].gemNumber;
                txtGem.text = gem.ToString();
                PlayerPrefManager.SetGem(gem);
                PopupController.ShowToast("+" + shopConfig.listGemPack[4].gemNumber + " gem", ToastPost.Top);
            }
            else if (e.definition.id.Contains(shopConfig.listGemPack[5].inAppId))
            {
                var gem = PlayerPrefManager.GetGem();
                gem += shopConfig.listGemPack[5].gemNumber;
                txtGem.text = gem.ToString();
                PlayerPrefManager.SetGem(gem);
                PopupController.ShowToast("+" + shopConfig.listGemPack[5].gemNumber + " gem", ToastPost.Top);
            }
            
            // Shown after every successful purchase event, whichever block, if any, matched.
            PopupController.ShowPopup("Purchase success!", null, null, false);
        }

        private void OnBuyFailed(Product e, PurchaseFailureReason r)
        {
                
        }

        #endregion

        #region EXCHANGECOIN

        /// <summary>
        /// Checks the balance before asking for confirmation, so an exchange can only be offered
        /// when the gems cover it. If they do not, only the popup in the else branch is shown.
        /// </summary>
        private void OnClickExCoin(int index)
        {
            AudioController.SoundClickButton();

            var currentGem = PlayerPrefManager.GetGem();
            
            if (currentGem >= shopConfig.listGemToCoinExchange[index].gemPay)
            {
                
                // The confirm callback runs the whole exchange. Example: 120 gems, a row costing
                // 100 gems for 1000 coins, and 300 coins leave 20 gems and 1300 coins, both saved
                // and shown. Cancelling leaves both balances unchanged.
                PopupController.ShowPopup("你想怎样?", () =>
                {
                    // The spend is logged before the balances change, using the row's gemPay.
                    Analytics.LogSpentCredit("buyCoin", shopConfig.listGemToCoinExchange[index].gemPay);
                    currentGem -= shopConfig.listGemToCoinExchange[index].gemPay;
                    txtGem.text = currentGem.ToString();
                    PlayerPrefManager.SetGem(currentGem);
                    
                    var current_coin = PlayerPrefManager.GetCoin();
                    current_coin += shopConfig.listGemToCoinExchange[index].coinReceive;
                    txtCoin.text = current_coin.ToString();
                    PlayerPrefManager.SetCoin(current_coin);
                    
                    PopupController.ShowToast("+" + shopConfig.listGemToCoinExchange[index].coinReceive + " 硬币" ,ToastPost.Center);
                    
                },null,"BUY COIN");
                
            }
            else
            {
                // No exchange happens on this path and no balance is read again.
                PopupController.ShowPopup("你需要买更多的宝石 !",null,null, false);
            }
        }
        #endregion
    }
}
