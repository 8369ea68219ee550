// The scenes' objects, built in code as the scene files would hold them: each object is named after the field
// it fills (list elements get their index) and joined as the inspector would. Art is blank.
using System;
using System.Linq;
using System.Reflection;
using CustomPool;
using GameScripts;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes {
    /// <summary>
    /// Gameplay finds the boss class by the name "GameScripts.Boss" plus one of these entries, so a
    /// new boss needs both a class of that name and an entry here.
    /// </summary>
    static readonly string[] Bosses = { "Slender", "HorseMan", "Lilith", "Medusa" };

    public static void Register(string boss) {
        if (!Bosses.Contains(boss)) throw new ArgumentException("boss must be one of " + string.Join(", ", Bosses));
        // Builders are keyed by scene index. The lambda captures the boss, so scene 2 builds the
        // same boss every time it is loaded.
        UnityEngine.SceneManagement.SceneManager.sceneBuilders[1] = MainMenu;
        UnityEngine.SceneManagement.SceneManager.sceneBuilders[2] = () => Gameplay(boss);
    }

    static void MainMenu() {
        new GameObject("GameManager").AddComponent<GameManager>();
        Fill(new GameObject("InappController").AddComponent<InappController>());
        var canvas = new GameObject("Canvas").transform;
        var menu = Child<MainMenuUIController>(canvas, "MainMenuUIController");
        var startShop = Child<PanelStartGameShop>(menu.transform, "pnlStartGameShop");
        // The CanvasGroup sits on the panel itself, and m_cvg is set before Fill, so Fill skips
        // that field instead of adding a child named m_cvg.
        startShop.m_cvg = startShop.gameObject.AddComponent<CanvasGroup>();
        // The panel is filled and assigned first, so Fill(menu) finds pnlStartGameShop set and
        // does not make a second panel.
        menu.pnlStartGameShop = Fill(startShop);
        Fill(menu);
        // Fill puts every child directly under its owner. These buttons are moved under
        // cvgMainMenu so that a hidden CanvasGroup there also hides them in Program.Shown.
        foreach (var button in new[] { menu.btShop, menu.btPlay, menu.btSetting, menu.btCredit }) button.transform.parent = menu.cvgMainMenu.transform;
        menu.pnlTutorial.hand.gameObject.AddComponent<SpriteRenderer>();
        menu.pnlTutorial.gameObject.SetActive(false);

        var shop = menu.pnlShop;
        // The shop goes under cvgShop, while btAddMoney is moved out to the canvas so it stays
        // outside the shop's branch.
        shop.transform.parent = menu.cvgShop.transform;
        shop.btAddMoney.transform.parent = canvas;
        // The ToggleGroup makes the two tab toggles exclusive. Tab 0 starts on and tab 1's content
        // starts inactive, so the first view matches the selected tab.
        var tabs = shop.gameObject.AddComponent<ToggleGroup>();
        shop.arrTgShopTab = Many<Toggle>(shop, "arrTgShopTab", 2);
        shop.arrGojTab = Many<Transform>(shop, "arrGojTab", 2).Select(t => t.gameObject).ToArray();
        foreach (var tab in shop.arrTgShopTab) tab.group = tabs;
        shop.arrTgShopTab[0].isOn = true;
        shop.arrGojTab[1].SetActive(false);
        var gems = shop.arrGojTab[0].transform;
        var coins = shop.arrGojTab[1].transform;
        // The counts come from shopConfig, which the recursive Fill of pnlShop created as a new
        // instance. Each gem pack gets one buy button and two texts under the gems tab, and each
        // exchange entry gets the same under the coins tab.
        shop.listBtBuyGem = Many<Button>(gems, "listBtBuyGem", shop.shopConfig.listGemPack.Length);
        shop.listTextPricePurchaseGem = Many<Text>(gems, "listTextPricePurchaseGem", shop.shopConfig.listGemPack.Length);
        shop.listTextNumberGemPurchase = Many<Text>(gems, "listTextNumberGemPurchase", shop.shopConfig.listGemPack.Length);
        shop.listBtExCoin = Many<Button>(coins, "listBtExCoin", shop.shopConfig.listGemToCoinExchange.Length);
        shop.listTextPricePurchaseCoin = Many<Text>(coins, "listTextPricePurchaseCoin", shop.shopConfig.listGemToCoinExchange.Length);
        shop.listTextNumberCoinPurchase = Many<Text>(coins, "listTextNumberCoinPurchase", shop.shopConfig.listGemToCoinExchange.Length);

        // One toggle is made for each StartBonusItemType value, and toggle i is paired with the
        // i-th value in the order Enum.GetValues returns them.
        var items = (StartBonusItemType[])Enum.GetValues(typeof(StartBonusItemType));
        var toggles = Many<Toggle>(startShop, "arrItemToggle", items.Length);
        startShop.arrItemToggle = items.Select((type, i) => new PanelStartGameShop.ItemToggle { itemType = type, tgButton = toggles[i] }).ToArray();

        var top = menu.pnlTopMenu;
        top.transform.parent = menu.cvgTopMenu.transform;
        Child<Text>(top.cvgSetting.transform, "txtSetting").text = "Settings";
        Child<Text>(top.cvgCredit.transform, "txtCredit").text = "Credits";
        // The back button's listener is added here in code, so clicking btBack calls
        // MoveToMainMenu on the top menu.
        Child<Button>(top.transform, "btBack").onClick.AddListener(top.MoveToMainMenu);
        Popups(canvas);
    }

    static void Gameplay(string boss) {
        var world = new GameObject("World").transform;
        Child<Camera>(world, "Main Camera");
        // Filling the GameController creates its player child, which is then moved to the world
        // root at x = -4 with a sprite and a 1 by 2 box collider.
        var game = Fill(Child<GameController>(world, "GameController"));
        game.player.transform.parent = world;
        game.player.transform.position = new Vector3(-4, 0);
        game.player.gameObject.layer = 10;
        game.player.gameObject.AddComponent<SpriteRenderer>();
        game.player.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);

        var quests = Child<QuestManager>(world, "QuestManager");
        quests.listQuest = GameQuests.CreateQuests();
        quests.listTotalValueTracking = GameQuests.CreateTotals();

        // The effect pool holds two effect prefabs. The enemy pool holds one projectile per boss
        // skill, each with its own move type and speed; for example HorseManBossSkill1 moves
        // straight at speed 7 with ping-pong.
        Pool(PoolName.PoolEfx, (PoolKey.Efx_Slender_Die, Effect()), (PoolKey.Efx_BossSkill_Hit, Effect()));
        Pool(PoolName.PoolEnemy,
            (PoolKey.SlenderBossSkill1, Projectile(BossSkillProjectile.MoveType.StraightTarget, 6, false)),
            (PoolKey.HorseManBossSkill1, Projectile(BossSkillProjectile.MoveType.Straight, 7, true)),
            (PoolKey.LilithBossSkill1, Projectile(BossSkillProjectile.MoveType.AutoTarget, 5, false)),
            (PoolKey.LilithBossSkill2, Projectile(BossSkillProjectile.MoveType.Straight, 8, false)));

        var type = typeof(BaseBoss).Assembly.GetType("GameScripts.Boss" + boss);
        // The SkeletonAnimation is added when the object is created, before the boss component,
        // because BaseBoss requires one and its Awake reads it.
        var bossObject = new GameObject("Boss" + boss, typeof(SkeletonAnimation));
        var component = (BaseBoss)Fill(bossObject.AddComponent(type));
        bossObject.GetComponent<SkeletonAnimation>().skeletonData = Skeleton(component);
        bossObject.transform.parent = world;
        bossObject.transform.localPosition = new Vector3(12, 0);
        // Each of the two BossSound objects, created by Fill, gets three clips, so Play with index
        // 0 to 2 finds a clip.
        foreach (var sound in new[] { component.bossSound, component.soundPlay }) sound.listAudio = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        // Only type-A bosses have a melee collider object; it gets a trigger BoxCollider2D.
        if (component is BossTypeA typeA) typeA.gojMeleAttackCollider.AddComponent<BoxCollider2D>().isTrigger = true;

        var ui = Fill(Child<GamePlayUIController>(world, "GamePlayUIController"));
        Child<Text>(ui.pnlGameOver.transform, "txtGameOver").text = "GAME OVER";
        ui.pnlGameOver.gameObject.SetActive(false);
        var tryCharacter = ui.pnlTryCharacter;
        tryCharacter.listPlayerInfo = PlayerUpgradeInfo.CreateHeroes();
        // One image is made for each hero but the last; for example 4 heroes give listImgPlayer0
        // to listImgPlayer2.
        tryCharacter.listImgPlayer = Many<SpriteRenderer>(tryCharacter, "listImgPlayer", tryCharacter.listPlayerInfo.Length - 1).Select(s => s.gameObject).ToArray();
        tryCharacter.gameObject.SetActive(false);
        Popups(world);
    }

    static void Popups(Transform parent) {
        var popup = Fill(Child<PopupController>(parent, "PopupController"));
        // The message and both buttons are moved under gojPopup, and the OK label under the OK
        // button, so the popup parts share one branch.
        foreach (var part in new Component[] { popup.txtMessage, popup.btOk, popup.btCancel }) part.transform.parent = popup.gojPopup.transform;
        popup.txtOk.transform.parent = popup.btOk.transform;
    }

    static void Pool(PoolName name, params (PoolKey key, GameObject prefab)[] items) {
        var pool = new GameObject(name.ToString()).AddComponent<PoolManager>();
        pool.poolName = name;
        pool.listPoolItem = items.Select(i => new PoolManager.PoolItem { key = i.key, prefab = i.prefab }).ToArray();
        // Each prefab is renamed after its key, so show prints the key rather than "Effect" or
        // "Projectile".
        foreach (var item in items) item.prefab.name = item.key.ToString();
    }

    // A pooled effect: a sprite animation of blank frames, played once.
    static GameObject Effect() {
        var prefab = new GameObject("Effect", typeof(SpriteRenderer));
        // Prefabs stay inactive, so the templates themselves never appear in show or run; Spawn
        // activates the copies it makes.
        prefab.SetActive(false);
        // Four blank frames at 12 fps play once, which lasts a third of a second.
        prefab.AddComponent<SpriteAnimator>().allAnimation = new[] {
            new SpriteAnimator.SprAnimation { name = "play", frames = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() }, fps = 12, isLoop = false },
        };
        return prefab;
    }

    static GameObject Projectile(BossSkillProjectile.MoveType moveType, float speed, bool pingPong) {
        var prefab = new GameObject("Projectile", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(DestroyOnRestartGame));
        prefab.SetActive(false);
        var collider = prefab.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(0.5f, 0.5f);
        var projectile = prefab.AddComponent<BossSkillProjectile>();
        projectile.moveType = moveType;
        projectile.startSpeed = speed;
        projectile.pingPongMove = pingPong;
        projectile.pingPongSpeed = 3;
        projectile.pingPongDuration = 0.5f;
        // The collision effect key points at Efx_BossSkill_Hit, which Gameplay places in the
        // effect pool.
        projectile.poolKeyColEfx = PoolKey.Efx_BossSkill_Hit;
        return prefab;
    }

    // Placeholder Spine data: each animation the boss names lasts a second; attack animations carry its
    // attack event half way.
    static SkeletonData Skeleton(BaseBoss boss) {
        var data = new SkeletonData();
        // Every public field marked SpineAnimation, including inherited ones, becomes a one-second
        // animation named by the field's value. The "Attack" test is on the field's name, not its
        // value: BossLilith's rangeAttackType1_1Name gets the event at 0.5 seconds, while its
        // appearAnimationName does not.
        foreach (var field in boss.GetType().GetFields().Where(f => f.IsDefined(typeof(SpineAnimation)))) {
            var animation = new Spine.Animation { name = (string)field.GetValue(boss), duration = 1 };
            if (field.Name.Contains("Attack")) animation.events.Add(new Spine.Event { data = new EventData { name = boss.eventAttack }, time = 0.5f });
            data.animations.Add(animation);
        }
        return data;
    }

    static T Child<T>(Transform parent, string name) where T : Component => (T)Child(typeof(T), parent, name);

    static Component Child(Type type, Transform parent, string name) {
        // A RectTransform is passed to the constructor so it stands in for the plain Transform;
        // every other type gets a bare object first.
        var g = new GameObject(name, type == typeof(RectTransform) ? new[] { type } : Type.EmptyTypes);
        g.transform.parent = parent;
        // For Transform types the object's own transform is returned, because a second transform
        // component cannot be added.
        return typeof(Transform).IsAssignableFrom(type) ? g.transform : g.AddComponent(type);
    }

    /// <summary>
    /// Children are named with the index appended, so a count of 2 under "arrTgShopTab" gives
    /// arrTgShopTab0 and arrTgShopTab1.
    /// </summary>
    static T[] Many<T>(Component owner, string name, int count) where T : Component =>
        Enumerable.Range(0, count).Select(i => Child<T>(owner.transform, name + i)).ToArray();

    // Fills a component's empty public fields: objects and components with new children named after the
    // field (the game's own components filled in turn), serializable classes with new instances.
    static T Fill<T>(T component) where T : Component {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            var type = field.FieldType;
            // A field is skipped when it already holds a value. A Unity object that tests false
            // counts as empty and is refilled. Value-type fields box to a non-null object, so they
            // are always skipped.
            if (field.GetValue(component) is object set && !(set is Object o && !o)) continue;
            if (type == typeof(GameObject)) field.SetValue(component, Child<Transform>(component.transform, field.Name).gameObject);
            else if (typeof(Component).IsAssignableFrom(type)) {
                var child = Child(type, component.transform, field.Name);
                // Only components from the game's own assembly are filled in turn; Unity and Spine
                // components such as Image, Text or AudioSource are left empty.
                if (type.Assembly == typeof(BaseBoss).Assembly) Fill(child);
                field.SetValue(component, child);
            } else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute)) && !type.IsArray && type != typeof(string)) field.SetValue(component, Activator.CreateInstance(type));
        }
        return component;
    }
}
