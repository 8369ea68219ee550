/*
 * Common base for bosses: a Spine-animated character with health whose behaviour runs through a
 * state machine. Awake builds the machine and the appear, idle, gonna-die, die and escape states.
 * It routes Spine's event and completion callbacks to whichever state is current and listens for
 * game-state messages. Subclasses replace or add states in their own Awake after base.Awake and
 * choose attacks in MakeAttack, while the helper methods draw random times and positions from the
 * min–max ranges.
 */
using System;
using CustomMessage;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GameScripts {
    [RequireComponent(typeof(SkeletonAnimation))]
    public class BaseBoss : BaseCharacterTakeDamage {
        [Serializable]
        public class MoveSpeed {
            public float appear = 3f;
            public float forward = 10f;
            public float backward = 6f;
            public float gonnaDie = 2f;
        }

        public Image healthBar;
        public BossSound bossSound;
        public BossSound soundPlay;
        public MoveSpeed moveSpeed = new MoveSpeed();
        [Header("Escapes instead of dying")]
        public bool isEscape;

        [Header("Ranges (min, max)")]
        public Vector2 idleTime = new Vector2(1f, 2f);
        public Vector2 waitNextAttackTime = new Vector2(0.5f, 1.5f);
        public Vector2 idlePosX = new Vector2(4f, 6f), idlePosY = new Vector2(-0.5f, 0.5f);
        public Vector2 rangeAttackPosX = new Vector2(5f, 6f), rangeAttackPosY = new Vector2(0f, 0f);
        public float meleAttackOffsetX = 1.5f, meleAttackOffsetY = 0f;

        [SpineAnimation]
        public string idleAnimationName = "idle";
        [SpineAnimation]
        public string appearAnimationName = "appear";
        [SpineAnimation]
        public string dieAnimationName = "die";
        [SpineAnimation]
        public string gonnaDieAnimation = "gonnaDie";
        /// <summary>
        /// Attack states compare incoming Spine event names with this value; BossTypeAMeleAttack,
        /// for example, opens the melee collider when it matches.
        /// </summary>
        public string eventAttack = "attack";

        public Transform m_Transform { get; private set; }
        public StateMachine fsm { get; private set; }
        public SpineBaseState appearState { get; set; }
        public SpineBaseState idleState { get; set; }
        public SpineBaseState gonnaDieState { get; set; }
        public SpineBaseState dieState { get; set; }
        public SpineBaseState escapeState { get; set; }

        public bool isIdle { get; set; }
        public bool isImmuneDamage { get; set; }
        public bool isBossAlive { get { return health > 0; } }
        public Vector3 localIdlePos { get; private set; }
        public Vector3 localSpawnPos { get; private set; }
        public float currentIdleTime { get; private set; }

        SkeletonAnimation m_SkeletonAnimation;

        protected override void Awake() {
            base.Awake();
            m_Transform = transform;
            // The spawn position is recorded at wake, so it is the local position at that moment
            // and not after later moves.
            localSpawnPos = m_Transform.localPosition;
            m_SkeletonAnimation = GetComponent<SkeletonAnimation>();
            m_SkeletonAnimation.state.Event += HandleEvent;
            m_SkeletonAnimation.state.Complete += OnAnimationComplete;

            fsm = new StateMachine();
            appearState = new BossAppearState(this);
            idleState = new BossIdleState(this);
            gonnaDieState = new BossGonnaDie(this);
            dieState = new BossDie(this);
            escapeState = new BossEscape(this);

            // This listener is removed again in OnDestroy.
            MessageManager.AddListener<GameState>(MessageName.GameStateChange, OnGameStateChange);
        }

        protected virtual void OnDestroy() {
            MessageManager.RemoveListener<GameState>(MessageName.GameStateChange, OnGameStateChange);
        }

        protected virtual void Update() {
            fsm.OnUpdate();
        }

        protected virtual void OnGameStateChange(GameState gameState) {
            // Only AwakeBoss is acted on here; every other game state is ignored unless a subclass
            // overrides this method.
            if (gameState == GameState.AwakeBoss) fsm.ChangeState(appearState);
        }

        public void PlayAnimation(string animationName, bool loop, int track) {
            m_SkeletonAnimation.state.SetAnimation(track, animationName, loop);
        }

        public void StartBattle() {
            MakeAttack();
        }

        public virtual void MakeAttack() { }

        public virtual void OnMoveForwardComplete() { }

        public virtual void OnGonnaDieState() { }

        public virtual void OnDieState() { }

        public void GetIdleTime() {
            // Both this and GetWaitNextAttackTime write currentIdleTime, so whichever ran last
            // sets it; with idleTime (1, 2) the value lies between 1 and 2.
            currentIdleTime = Random.Range(idleTime.x, idleTime.y);
        }

        public void GetWaitNextAttackTime() {
            currentIdleTime = Random.Range(waitNextAttackTime.x, waitNextAttackTime.y);
        }

        public void GetIdlePos() {
            localIdlePos = new Vector3(Random.Range(idlePosX.x, idlePosX.y), Random.Range(idlePosY.x, idlePosY.y), 0);
        }

        public void GetRangeAttackLocalPos() {
            // This writes localIdlePos too, replacing the idle position. With rangeAttackPosY at
            // (0, 0), y is always 0.
            localIdlePos = new Vector3(Random.Range(rangeAttackPosX.x, rangeAttackPosX.y), Random.Range(rangeAttackPosY.x, rangeAttackPosY.y), 0);
        }

        public override void TakeDamage(float damage) {
            // While immune, a hit changes neither health nor the health bar.
            if (isImmuneDamage) return;

            base.TakeDamage(damage);
            // The bar shows the fraction of health left; 100 maximum health after 30 damage gives
            // 70 / 100 = 0.7.
            healthBar.fillAmount = health / maxHealth;
        }

        protected override void OnDie() {
            // isEscape chooses escaping over the gonna-die state.
            fsm.ChangeState(isEscape ? escapeState : gonnaDieState);
        }

        protected virtual void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e) {
            fsm.currentState.HandleEvent(trackEntry, e);
        }

        protected virtual void OnAnimationComplete(Spine.TrackEntry entry) {
            fsm.currentState.OnAnimationComplete(entry);
        }
    }
}
