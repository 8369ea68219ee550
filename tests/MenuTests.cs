/*
 * Drives the scene 1 menus end to end through the GameTest helpers. Each test loads the scene,
 * clicks named controls or presses keys, then checks the rendered screen text, the balances kept
 * by PlayerPrefManager, or objects found in the scene. Store purchases succeed only for products
 * flagged beforehand with StubStore.MarkPaid. Ad outcomes are set on the AdmobAds singleton's
 * videoRewardResult before the matching button is clicked. Gems, coins and unlocks carry over
 * across Load calls, so a test can reload the scene and check that a grant was not paid twice.
 */
using System;
using System.Linq;
using GameScripts;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The menus of scene 1, played through the host's scene builder.
public class MenuTests : GameTest {
    /// <summary>
    /// Prefix joined to each product name passed to StubStore.MarkPaid, as in Id + "gempack_b".
    /// </summary>
    const string Id = "com.runner.";

    /// <summary>
    /// Reads the stored balance on each access, so an assertion made after a click sees that
    /// click's effect.
    /// </summary>
    static int Coins => PlayerPrefManager.GetCoin();
    static int Gems => PlayerPrefManager.GetGem();

    // The screen holds this line: "[button]", "[toggle] on", "text: value", ...
    static bool Shows(string line) => Screen().Split(Environment.NewLine).Contains(line);

    /// <summary>
    /// A substring search, unlike Shows, so it matches a hint line whatever text follows "hand at".
    /// </summary>
    static bool Hint() => Screen().Contains("hand at");

    /// <summary>
    /// Reloads scene 1 on every call, so each call starts from a fresh menu. Tab 0 needs no click
    /// because the shop opens on it, and tab 1 holds the gem-to-coin exchange buttons.
    /// </summary>
    static void OpenShopTab(int tab) {
        Load(1);
        Click("btShop");
        if (tab > 0) Click("arrTgShopTab" + tab);
    }

    // Shop purchases
    [Fact]
    public void ShopShowsStorePricesAndAPaidGemPackGrantsItsGems() {
        OpenShopTab(0);
        Assert.True(Shows("txtPriceRemoveAds: $0.99") && Shows("listTextPricePurchaseGem5: $49.99"));
        Assert.True(Shows("listTextNumberGemPurchase1: 250"));
        // Only a marked product completes, and gempack_b is bought here through listBtBuyGem1,
        // whose listed count of 250 is the grant checked below.
        StubStore.MarkPaid(Id + "gempack_b");
        Click("listBtBuyGem1");
        Assert.Equal(250, Gems);
        Assert.True(Shows("txtGem: 250") && Shows("txtMessage: Purchase success!"));
    }

    [Fact]
    public void PaidComboGrantsGemsAndHeroOnceEvenWhenRestored() {
        OpenShopTab(0);
        StubStore.MarkPaid(Id + "char3combo");
        Click("btBuyComboChar3");
        Assert.Equal(1500, Gems);
        Assert.True(PlayerPrefManager.IsUnlockedPlayer(PlayerName.Kenshin));
        Click("btOk");
        // Restore reports success again, but the count stays at 1500, so the combo is not granted
        // a second time.
        Click("btRestore");
        Assert.True(Shows("txtMessage: Purchase success!"));
        Assert.Equal(1500, Gems);
        // A freshly opened shop hides the combo button once the combo is owned.
        OpenShopTab(0);
        Assert.False(Shows("[btBuyComboChar3]"));
    }

    [Fact]
    public void OwnedItemsAreGrantedOnceAtTheStoresStart() {
        // All three products are owned before the scene loads, so the grants come from the store
        // starting up and not from any click.
        foreach (var item in new[] { "remove_ads", "x2reward", "allchar" }) StubStore.MarkPaid(Id + item);
        Load(1);
        Assert.Equal(4400, Gems);
        Assert.True(PlayerPrefManager.GetRemoveAds() && PlayerPrefs.GetInt("doubleCoin") == 1);
        Assert.True(new[] { PlayerName.Edger, PlayerName.Thor, PlayerName.Kenshin, PlayerName.Worgen }.All(PlayerPrefManager.IsUnlockedPlayer));
        Click("btShop");
        Assert.False(Shows("[btRemoveAds]"));
        // Reopening the shop in a reloaded scene leaves gems at 4400, so the start-up grant is not
        // repeated.
        OpenShopTab(0);
        Assert.Equal(4400, Gems);
        Assert.False(Shows("[btBuyComboAllChar]"));
    }

    [Fact]
    public void UnpaidPurchasesGrantNothing() {
        OpenShopTab(0);
        foreach (var button in new[] { "listBtBuyGem0", "btRemoveAds", "btBuyComboChar1" }) Click(button);
        Assert.Equal(0, Gems);
        Assert.False(PlayerPrefManager.GetRemoveAds() || PlayerPrefManager.IsUnlockedPlayer(PlayerName.Edger));
        Assert.True(Shows("[btRemoveAds]") && Shows("[btBuyComboChar1]"));
        // There is no txtMessage at all, so an unpaid click shows neither a success nor an error
        // message.
        Assert.DoesNotContain("txtMessage", Screen());
    }

    // Gems to coins
    [Fact]
    public void ExchangeAsksToConfirmThenMovesGemsToCoins() {
        PlayerPrefManager.SetGem(60);
        OpenShopTab(1);
        // The first click only asks for confirmation, and gems stay at 60 until btOk is clicked.
        Click("listBtExCoin1");
        Assert.True(Shows("txtOk: BUY COIN"));
        Assert.Equal(60, Gems);
        Click("btOk");
        // Exchange 1 costs 50 gems, so 60 gems leave 10, and coins reach 5700.
        Assert.Equal((10, 5700), (Gems, Coins));
        Assert.True(Shows("txtGem: 10") && Shows("txtCoin: 5700"));
    }

    [Fact]
    public void CancelledOrUnaffordableExchangeMovesNothing() {
        PlayerPrefManager.SetGem(60);
        OpenShopTab(1);
        Click("listBtExCoin0");
        Click("btCancel");
        // The gems held cannot pay for exchange 2, so a message appears in place of the confirm
        // dialog, which is why btCancel is gone.
        Click("listBtExCoin2");
        Assert.True(Shows("txtMessage: 你需要买更多的宝石 !"));
        Assert.False(Shows("[btCancel]"));
        // Escape closes only the message and leaves the shop open.
        Key(KeyCode.Escape);
        Assert.True(Shows("[btRestore]"));
        Assert.Equal((60, 200), (Gems, Coins));
    }

    // Free gems for an ad
    [Fact]
    public void FinishedAdGivesTheFreeGems() {
        OpenShopTab(0);
        Click("btWatchAds");
        Assert.Equal(5, Gems);
        Assert.True(Shows("txtGem: 5") && Shows("txtToast: 收集 5 宝石 !"));
    }

    [Fact]
    public void SkippedOrFailedAdSaysSoAndGivesNothing() {
        OpenShopTab(0);
        var ads = PersistentSingleton<AdmobAds>.Instance;
        // Skipped and Failed results each bring up their own message and grant nothing.
        ads.videoRewardResult = ShowResult.Skipped;
        Click("btWatchAds");
        Assert.True(Shows("txtMessage: Please wait video end !"));
        Click("btOk");
        ads.videoRewardResult = ShowResult.Failed;
        Click("btWatchAds");
        Assert.True(Shows("txtMessage: No ads available !"));
        Assert.Equal(0, Gems);
    }

    // Shop screen
    [Fact]
    public void ShopOpensFromMenuOrAddMoneyAndBackOrEscapeReturns() {
        PlayerPrefManager.SetGem(7);
        Load(1);
        Click("btSetting");
        // Opened from settings, btAddMoney does not bring up the shop and coins stay 0. Later,
        // from the main menu, the same button opens the shop.
        Click("btAddMoney");
        Assert.False(Shows("[btRestore]"));
        Assert.Equal(0, Coins);
        Click("btBack");
        Click("btShop");
        Assert.True(Shows("[btRestore]") && Shows("txtGem: 7") && Shows("txtCoin: 200") && Hint());
        Click("arrTgShopTab1");
        Assert.True(Shows("[listBtExCoin0]"));
        Assert.False(Shows("[listBtBuyGem0]"));
        Click("btBack");
        Assert.True(Shows("[btPlay]"));
        Assert.False(Shows("[btRestore]") || Hint());
        Click("btAddMoney");
        Assert.True(Shows("[btRestore]"));
        Assert.Equal(200, Coins);
        Key(KeyCode.Escape);
        Assert.True(Shows("[btShop]"));
        Assert.False(Shows("[btRestore]"));
    }

    // Start-game shop
    [Fact]
    public void FightPaysTheBonusItemsAndLoadsTheGameplay() {
        PlayerPrefManager.SetCoin(1200);
        Load(1);
        Click("btPlay");
        Click("arrItemToggle0");
        Click("arrItemToggle2");
        // Toggles 0 and 2 together cost 1000, so fighting takes the 1200 coins down to 200.
        Assert.True(Shows("txtTotalCost: 1000"));
        Click("btFight");
        Assert.Equal(200, Coins);
        var bonus = GameManager.instance.bonusItem;
        // The two chosen toggles set isHealth and isShield, and the flags of the toggles not
        // chosen stay false.
        Assert.True(bonus.isHealth && bonus.isShield && !bonus.isMagnet && !bonus.isSkipZone1);
        Assert.NotNull(Find<GameController>());
    }

    [Fact]
    public void ShortOfCoinsOffersTheShopAndEscapeClosesOnlyTheTopScreen() {
        Load(1);
        Click("btPlay");
        Click("arrItemToggle1");
        Click("btFight");
        // No coins were set, so the whole 500 price of item 1 is the shortfall.
        Assert.True(Shows("txtMessage: You need 500 more coins !") && Shows("txtOk: BUY COIN"));
        // Each Escape closes only the topmost screen: first the message, then the shop opened by
        // BUY COIN, then the start shop, all without starting gameplay.
        Key(KeyCode.Escape);
        Assert.True(Shows("[btFight]"));
        Click("btOk");
        Assert.True(Shows("[btRestore]") && Shows("[btFight]"));
        Key(KeyCode.Escape);
        Assert.True(Shows("[btFight]"));
        Assert.False(Shows("[btRestore]"));
        Key(KeyCode.Escape);
        Assert.False(Shows("[btFight]"));
        Assert.Null(Find<GameController>());
    }

    [Fact]
    public void LastChoiceIsRememberedOnceTheTutorialIsCompleted() {
        Load(1);
        Click("btPlay");
        Click("arrItemToggle1");
        // While the tutorial is unfinished, the chosen toggle is not kept across a reload.
        Load(1);
        Click("btPlay");
        Assert.True(Shows("[arrItemToggle1] off"));
        GameManager.instance.tutorialStep = TutorialStep.Completed;
        Load(1);
        Click("btPlay");
        Assert.True(Shows("[arrItemToggle1] on") && Shows("txtTotalCost: 500"));
    }

    [Fact]
    public void AdGivesCoinsAtMostEveryFiveMinutes() {
        Load(1);
        Click("btPlay");
        // A skipped ad pays nothing and keeps the button available for another try.
        PersistentSingleton<AdmobAds>.Instance.videoRewardResult = ShowResult.Skipped;
        Click("btWatchAdsGetCoin");
        Click("btOk");
        Assert.Equal(0, Coins);
        PersistentSingleton<AdmobAds>.Instance.videoRewardResult = ShowResult.Finished;
        Click("btWatchAdsGetCoin");
        Assert.Equal(500, Coins);
        Assert.Equal("500", Find<PanelShop>().txtCoin.text);
        // A finished ad pays 500, updates the panel's coin text and hides the button.
        Assert.False(Shows("[btWatchAdsGetCoin]"));
        Click("btBack");
        Wait(0.2f);
        Click("btPlay");
        Assert.False(Shows("[btWatchAdsGetCoin]"));
        // Backdating the stored time to six minutes ago clears the five-minute limit. It has to be
        // written before the start shop reopens, because the button only reappears when the shop
        // is opened again.
        PlayerPrefs.SetString("lastWatchAdsGetCoin", DateTime.Now.AddMinutes(-6).Ticks.ToString());
        Click("btBack");
        Wait(0.2f);
        Click("btPlay");
        Assert.True(Shows("[btWatchAdsGetCoin]"));
    }

    [Fact]
    public void TutorialFightIsFreeAndHintsGuide() {
        // At the tutorial's StartShop step the main menu shows no hint, while the start shop does.
        GameManager.instance.tutorialStep = TutorialStep.StartShop;
        Load(1);
        Assert.False(Hint());
        Click("btPlay");
        Assert.True(Hint());
        Click("arrItemToggle3");
        Click("btFight");
        Assert.Equal(TutorialStep.GamePlay, GameManager.instance.tutorialStep);
        Assert.True(GameManager.instance.bonusItem.isSkipZone1);
        // Item 3 was chosen, yet coins stay at 0, and the tutorial moves on to GamePlay.
        Assert.Equal(0, Coins);
        Assert.NotNull(Find<GameController>());
    }

    // Top menu
    [Fact]
    public void TopMenuShowsOnePanelAndBackOrEscapeReturns() {
        Load(1);
        // Settings and credits each replace the main menu, so only one of these panels is visible
        // at a time.
        Click("btSetting");
        Assert.True(Shows("txtSetting: Settings"));
        Assert.False(Shows("txtCredit: Credits") || Shows("[btPlay]"));
        Click("btBack");
        Click("btCredit");
        Assert.True(Shows("txtCredit: Credits"));
        Assert.False(Shows("txtSetting: Settings"));
        Key(KeyCode.Escape);
        Assert.True(Shows("[btPlay]"));
        Assert.False(Shows("txtCredit: Credits"));
    }
}
