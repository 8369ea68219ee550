using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CustomMessage;
using CustomPool;
using GameScripts;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static GameScripts.GameState;
using static GameScripts.PlayerName;
using static ModifyType;
using static QuestName;
using static TrackingPropertyName;
using static Xunit.Assert;

// Gameplay (scene 2): quests, effects, the four bosses and trying a hero, then the rules they rest on.
public class GameplayTests : GameTest, IDisposable {
    readonly List<GameState> states = new List<GameState>();

    public GameplayTests() => MessageManager.AddListener<GameState>(MessageName.GameStateChange, states.Add);

    void IDisposable.Dispose() {
        MessageManager.RemoveListener<GameState>(MessageName.GameStateChange, states.Add);
        Dispose();
    }

    static PlayerController Player => GameController.instance.player;
    static T[] Live<T>() where T : class => UnityEngine.Object.FindObjectsOfType<T>();
    static bool Until<T>(BaseBoss boss, float seconds = 30) => WaitUntil(() => boss.fsm.currentState is T, seconds);
    static string Playing(BaseBoss boss) => boss.GetComponent<SkeletonAnimation>().state.GetCurrent(0).animation.name;

    static void Kill(BaseBoss boss) {
        for (var i = 0; i < 4; i++) boss.TakeDamage(30);
    }

    // The frames an animator shows, each once in a row.
    static List<int> Shown(SpriteAnimator animator, int frames) {
        var shown = new List<int> { animator.currentFrame };
        for (var i = 0; i < frames; i++) {
            Engine.Frame(Program.Step);
            if (animator.currentFrame != shown.Last()) shown.Add(animator.currentFrame);
        }
        return shown;
    }

    [Fact]
    public void SlenderWakingMovesTheQuestsRunAfterRun() {
        Load(2);
        foreach (var (name, value) in new[] { (Quest1, 1), (Quest2, 1), (Quest2, 2), (Quest2, 3), (Quest1, 1), (Quest2, 1) }) {
            var quest = QuestManager.instance.currentTrackingQuest;
            Equal(name, quest.questName);
            Equal(value, quest.listSubQuest[0].currentValue);
            Equal(value == quest.listSubQuest[0].targetValue, quest.isComplete);
            GameController.instance.InitNewGame();
            Engine.Frame(Program.Step);
        }
        Contains("totalWakeUpBossSlenderCount\t6", File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")));
    }

    [Fact]
    public void AProjectileHitEffectPlaysItsFramesOnce() {
        Load(2);
        True(WaitUntil(() => Find<SpriteAnimator>() != null, 30));
        var efx = Find<SpriteAnimator>();
        StartsWith("Efx_BossSkill_Hit", efx.name);
        InRange(efx.transform.position.x, -5, -3);
        Equal(new[] { 0, 1, 2, 3, 0 }, Shown(efx, 60));
        False(efx.isPlaying);
    }

    [Fact]
    public void SlenderWakesAttacksMovesBackOnRebornAndDies() {
        Load(2);
        var boss = (BossSlender)Find<BaseBoss>();
        IsType<BossAppearState>(boss.fsm.currentState);
        True(QuestManager.instance.currentTrackingQuest.isComplete);
        True(Until<BossTypeAMeleAttack>(boss));
        InRange(boss.transform.position.x, -2.6f, -2.4f);
        True(WaitUntil(() => boss.gojMeleAttackCollider.activeSelf, 1));
        True(Until<BossMoveBackward>(boss, 1));
        True(Until<BossSlenderRangeAttack>(boss));
        GameController.instance.RestartGame();
        IsType<BossMoveBackward>(boss.fsm.currentState);
        PlayerPrefs.DeleteAll(); // RestartGame saved: the death must save again
        Kill(boss);
        IsType<BossGonnaDie>(boss.fsm.currentState);
        Equal(0.35f, Time.timeScale);
        True(WaitUntil(() => Time.timeScale == 1, 3));
        True(boss.ptsSoulEscape.isPlaying);
        True(Until<BossDie>(boss, 10));
        False(boss.ptsSoulEscape.isPlaying);
        Equal(BossExplose, states.Last());
        Contains(Live<SpriteAnimator>(), e => e.name.StartsWith("Efx_Slender_Die") && e.isPlaying);
        Equal(1, PlayerPrefs.GetInt("questQuest1_0"));
    }

    [Fact]
    public void HorseManProjectileHitsAndIsClearedOnRestart() {
        Load(2, "HorseMan");
        True(WaitUntil(() => Find<BossSkillProjectile>() != null, 30));
        var shot = Find<BossSkillProjectile>();
        True(WaitUntil(() => Find<SpriteAnimator>() != null, 3));
        InRange(Find<SpriteAnimator>().transform.position.x, -5, -3);
        GameController.instance.RestartGame();
        False(shot.gameObject.activeSelf);
    }

    [Fact]
    public void HorseManMovesToItsRangePlaceAndItsEventSpawnsTheSkill() {
        Load(2, "HorseMan");
        var boss = (BossHorseMan)Find<BaseBoss>();
        True(Until<BossHorseManReadyRangeAttack>(boss));
        var from = boss.transform.position;
        True(Until<BossHorseManRangeAttack>(boss, 2));
        NotEqual(from, boss.transform.position);
        InRange(boss.transform.localPosition.x, 4.9f, 6.1f);
        Wait(0.45f);
        Null(Find<BossSkillProjectile>());
        True(WaitUntil(() => Find<BossSkillProjectile>() != null, 0.1f));
        True(Vector2.Distance(Find<BossSkillProjectile>().transform.position, boss.damageObjectSpawnPoint.position) < 0.3f);
    }

    [Fact]
    public void LilithShootsBurstsThenByEventAndEndsTheGameOnDeath() {
        Load(2, "Lilith");
        var boss = (BossLilith)Find<BaseBoss>();
        True(Until<BossLilithReadyRangeAttackType>(boss));
        True(Until<BossLilithRangeAttackType1>(boss, 2));
        var place = boss.transform.position;
        int bursts = 0, shots = 0;
        True(WaitUntil(() => {
            var n = Live<BossSkillProjectile>().Length;
            if (n != shots) (bursts, shots) = (bursts + 1, n);
            return boss.fsm.currentState is BossIdleState;
        }, 10));
        Equal(6, shots);
        True(bursts > 1);
        NotEqual(place, boss.transform.position);
        True(Until<BossLilithRangeAttackType2>(boss));
        shots = Live<BossSkillProjectile>().Length;
        True(WaitUntil(() => Live<BossSkillProjectile>().Length == shots + 1, 0.6f));
        Kill(boss);
        True(WaitUntil(() => states.Contains(GameEnd), 20));
        True(Vector2.Distance(boss.transform.localPosition, boss.localSpawnPos) <= 0.1f);
        Equal(boss.dieAnimationName, Playing(boss));
    }

    [Fact]
    public void MedusaLasersHurtThePlayerAtIntervalsAndHerDeathEndsInBossExplose() {
        Load(2, "Medusa");
        var boss = (BossMedusa)Find<BaseBoss>();
        True(Until<BossMedusaReadyRangeAttack>(boss));
        True(WaitUntil(() => Playing(boss) == boss.readyRangeAttackAnimationName, 1));
        True(Until<BossMedusaRangeAttack>(boss, 1));
        var hits = new List<int>();
        for (var frame = 0; frame < 200 && boss.fsm.currentState is BossMedusaRangeAttack; frame++) {
            var health = Player.health;
            Engine.Frame(Program.Step);
            if (Player.health < health) hits.Add(frame);
            if (frame == 60) True(boss.efxHitPlayer.isPlaying && boss.rangeAttackLazer1.GetPosition(1).x < -3.49f);
        }
        Equal(6, hits.Count);
        All(hits.Skip(1).Zip(hits, (b, a) => b - a), gap => InRange(gap, 29, 31));
        False(boss.efxHitPlayer.isPlaying);
        Equal(0, boss.rangeAttackLazer1.startColor.a);
        Kill(boss);
        True(Until<BossMedusaDie>(boss, 10));
        DoesNotContain(BossExplose, states);
        True(WaitUntil(() => states.Contains(BossExplose), 1.1f));
    }

    [Fact]
    public void AnEscapingBossGoesBackAndLeaves() {
        Load(2);
        var boss = Find<BaseBoss>();
        boss.isEscape = true;
        True(Until<BossTypeAMeleAttack>(boss));
        Kill(boss);
        IsType<BossEscape>(boss.fsm.currentState);
        Equal(0.35f, Time.timeScale);
        True(WaitUntil(() => !boss.gameObject.activeSelf, 10));
        Equal(1, Time.timeScale);
        InRange(boss.transform.position.x, 3.9f, 6.1f);
        Equal(new[] { AwakeBoss, BossExplose }, states);

        // Killed where it idles, it still leaves only after the bullet time.
        Load(2);
        boss = Find<BaseBoss>();
        boss.isEscape = true;
        True(Until<BossIdleState>(boss));
        boss.idlePosX = new Vector2(boss.transform.localPosition.x, boss.transform.localPosition.x);
        boss.idlePosY = new Vector2(boss.transform.localPosition.y, boss.transform.localPosition.y);
        Kill(boss);
        True(WaitUntil(() => !boss.gameObject.activeSelf, 10));
        Equal(1, Time.timeScale);
    }

    [Fact]
    public void AtGameOverTryingTheOfferedHeroStartsANewGameWithIt() {
        Load(2, "Medusa");
        var panel = GamePlayUIController.instance.pnlTryCharacter;
        True(WaitUntil(() => panel.isShowing, 30));
        Contains("txtGameOver: GAME OVER", Screen());
        var hero = Enum.Parse<PlayerName>(panel.txtCharacterName.text, true);
        Click("btTry");
        NotEqual(panel, GamePlayUIController.instance.pnlTryCharacter);
        Equal(hero, Player.heroName);
    }

    [Fact]
    public void ModifyTypesMoveTrackersAndAQuestNeedsAllItsSubQuestsAcrossRuns() {
        QuestManager Run() {
            var holder = new GameObject("QuestManager");
            holder.SetActive(false);
            var manager = holder.AddComponent<QuestManager>();
            manager.listTotalValueTracking.Add(new PropertyTotalValueTracking { name = Jump });
            manager.listQuest.Add(new Quest { listSubQuest = new[] { new SubQuest { propertyName = Jump, targetValue = 10 }, new SubQuest { propertyName = Flower, targetValue = 2 } } });
            holder.SetActive(true);
            return manager;
        }
        var quests = Run();
        var jump = quests.currentTrackingQuest.listSubQuest[0];
        foreach (var (type, value, expected) in new[] { (ADD, 5, 5), (SET, 3, 3), (HIGHEST, 2, 3), (HIGHEST, 7, 7), (LOWEST, 9, 7), (LOWEST, 4, 4) }) {
            QuestManager.modifyPropertyValue(Jump, type, value);
            quests.SaveData();
            Equal(expected, jump.currentValue);
            Equal(expected, PlayerPrefs.GetInt("totalJump"));
        }
        QuestManager.modifyPropertyValue(Jump, ADD, 6);
        True(jump.isComplete);
        False(quests.currentTrackingQuest.isComplete);
        quests.SaveData();
        UnityEngine.Object.Destroy(quests);
        quests = Run();
        True(quests.currentTrackingQuest.listSubQuest[0].isComplete);
        False(quests.currentTrackingQuest.isComplete);
        QuestManager.modifyPropertyValue(Flower, ADD, 2);
        True(quests.currentTrackingQuest.isComplete);
    }

    [Fact]
    public void SpriteAnimationsLoopOrPlayOnceFromAStartFrameAndStopOnUnknownNames() {
        var holder = new GameObject("Animator", typeof(SpriteRenderer));
        holder.SetActive(false);
        var animator = holder.AddComponent<SpriteAnimator>();
        SpriteAnimator.SprAnimation Clip(string name, bool loop) =>
            new SpriteAnimator.SprAnimation { name = name, fps = 12, isLoop = loop, frames = new Sprite[4] };
        animator.allAnimation = new[] { Clip("run", true), Clip("hit", false) };
        holder.SetActive(true);
        Equal(new[] { 0, 1, 2, 3, 0, 1, 2 }, Shown(animator, 33));
        var renderer = animator.GetComponent<SpriteRenderer>();
        animator.Play("hit", 2, true, true);
        True(renderer.flipX && renderer.flipY);
        Equal(new[] { 2, 3, 0, 1, 2 }, Shown(animator, 60));
        False(animator.isPlaying);
        animator.Play(0, true);
        True(animator.IsPlaying("run") && animator.isPlaying && renderer.flipX && !renderer.flipY);
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        animator.Play("jump");
        Console.SetOut(console);
        Contains("could not find animation: jump", log.ToString());
        Equal(new[] { 0 }, Shown(animator, 30));
    }

    [Fact]
    public void SlenderNeverAttacksThreeTimesAlikeAndShootsTwicePerRangeRound() {
        Load(2);
        var boss = (BossSlender)Find<BaseBoss>();
        var kinds = "";
        for (var i = 0; i < 200; i++) {
            boss.MakeAttack();
            boss.fsm.GoToNextState();
            kinds += boss.fsm.currentState is BossMoveForward ? "M" : "R";
        }
        DoesNotContain("MMM", kinds);
        DoesNotContain("RRR", kinds);
        Contains("MRRM", kinds);
        Contains("RMMR", kinds);
        boss.fsm.ChangeState(boss.rangeAttackState);
        True(Until<BossIdleState>(boss, 2.1f));
        Equal(2, Live<BossSkillProjectile>().Length);
    }

    [Fact]
    public void ABossTakesNoDamageWhileAppearing() {
        Load(2, "Lilith");
        var boss = Find<BaseBoss>();
        boss.TakeDamage(30);
        Equal(boss.maxHealth, boss.health);
        True(Until<BossIdleState>(boss, 5));
        boss.TakeDamage(30);
        Equal(0.7f, boss.healthBar.fillAmount, 3);
    }

    [Fact]
    public void ProjectilesFlyStraightAimedOrHomingAndCanWobble() {
        Load(2);
        Rigidbody2D Shoot(PoolKey key) => PoolManager.GetPool(PoolName.PoolEnemy).Spawn(key, new Vector3(6, 5), true).GetComponent<Rigidbody2D>();
        var straight = Shoot(PoolKey.LilithBossSkill2);
        var aimed = Shoot(PoolKey.SlenderBossSkill1);
        var homing = Shoot(PoolKey.LilithBossSkill1);
        var wobbling = Shoot(PoolKey.HorseManBossSkill1);
        var aim = aimed.velocity;
        True(Vector2.Distance(aim, (new Vector2(-4, 1) - new Vector2(6, 5)).normalized * 6) < 0.01f);
        Player.transform.position = new Vector3(-4, 10);
        var ys = new List<float>();
        for (var i = 0; i < 60; i++) {
            Engine.Frame(Program.Step);
            ys.Add(wobbling.transform.position.y);
        }
        Equal(new Vector2(-8, 0), straight.velocity);
        Equal(aim, aimed.velocity);
        True(homing.velocity.y > 0);
        InRange(ys.Max() - ys.Min(), 0.5f, 2);
    }

    [Fact]
    public void MedusaLaserDamagesOnlyWhatItHits() {
        Load(2, "Medusa");
        var boss = (BossMedusa)Find<BaseBoss>();
        True(Until<BossMedusaRangeAttack>(boss));
        new GameObject("Wall", typeof(BoxCollider2D)).transform.position = new Vector3(2, 0);
        var guard = new GameObject("Guard", typeof(BoxCollider2D), typeof(BaseCharacterTakeDamage));
        guard.layer = 10;
        Wait(0.7f);
        True(guard.GetComponent<BaseCharacterTakeDamage>().health < 100);
        Equal(100, Player.health);
        Equal(0.5f, boss.rangeAttackLazer1.GetPosition(1).x, 3);
        guard.transform.position = new Vector3(0, 5);
        Wait(0.7f);
        True(Player.health < 100);
    }

    [Fact]
    public void TryAHeroOffersOnlyLockedHeroesOutOfDevelopment() {
        PlayerPrefManager.SetUnlockedPlayer(Edger, true);
        PlayerPrefManager.SetUnlockedPlayer(Thor, true);
        Load(2);
        for (var i = 0; i < 5; i++) {
            Player.TakeDamage(Player.maxHealth);
            Contains("txtCharacterName: KENSHIN", Screen());
            Click("btNotNow");
        }
        PlayerPrefManager.SetUnlockedPlayer(Kenshin, true);
        Player.TakeDamage(Player.maxHealth);
        Contains("txtGameOver", Screen());
        DoesNotContain("[btTry]", Screen());
    }

    [Fact]
    public void TryAHeroAdResultsExitEscapeAndNotNow() {
        Load(2);
        True(WaitUntil(() => Find<BossSkillProjectile>() != null, 30));
        var shot = Find<BossSkillProjectile>();
        var ui = GamePlayUIController.instance;
        Player.TakeDamage(Player.maxHealth);
        foreach (var (result, message) in new[] { (ShowResult.Skipped, "Please wait video end to get your reward !"), (ShowResult.Failed, "No ads available !") }) {
            PersistentSingleton<AdmobAds>.Instance.videoRewardResult = result;
            Click("btTry");
            Contains("txtMessage: " + message, Screen());
            Click("btOk");
        }
        Key(KeyCode.Escape);
        Wait(0.6f);
        DoesNotContain("[btTry]", Screen());
        ui.ShowGameOver();
        Click("btExit");
        Wait(0.6f);
        DoesNotContain("[btTry]", Screen());
        ui.ShowGameOver();
        Click("btNotNow");
        DoesNotContain("txtGameOver", Screen());
        Equal(Player.maxHealth, Player.health);
        False(shot.gameObject.activeSelf);
    }
}
