/*
 * Holds the state machine pieces for the bosses: BossTypeA adds melee and ranged attack slots to
 * BaseBoss and forwards Spine animation events and completions to whichever state is current, and
 * each state class drives one phase through OnEnter, OnUpdate, OnExit and those callbacks. A
 * common cycle is idle, then moving forward to the player and a melee, or a ready state that moves
 * into position followed by a ranged attack. Attack states end by calling GetWaitNextAttackTime
 * and MakeAttack to choose the next one. Dying states slow time, return to a stored position, then
 * broadcast a GameStateChange message.
 */
using UnityEngine;

namespace GameScripts {
    /// <summary>
    /// Spine events reach the current state only through the overrides below, so each state reacts
    /// just to the events of its own phase.
    /// </summary>
    public class BossTypeA : BaseBoss {
        public enum AttackType{
            MeleAttack,
            RangeAttack
        }

        public ParticleSystem ptsSoulEscape;
        public GameObject gojMeleAttackCollider;

        /// <summary>
        /// Counters for subclasses that balance attack types, as BossSlender does in MakeAttack.
        /// </summary>
        protected int _currentMeleAttackCount, _currentRangeAttackCount;
        protected AttackType _currentAttackType = AttackType.MeleAttack;

        [Header("Inspector")]
        [Spine.Unity.SpineAnimation]
        public string meleAttackAnimationName = "meleAttack";
        [Spine.Unity.SpineAnimation]
        public string rangeAttackAnimationName = "rangeAttack";

        [HideInInspector]
        public float meleAttackDuration = 0.1f;

        /// <summary>
        /// The move states are built in Awake here; meleAttackState and rangeAttackState are left
        /// for subclasses to assign after base.Awake.
        /// </summary>
        public SpineBaseState moveForwardState { get; set; }
        public SpineBaseState moveBackwardState { get; set; }
        public SpineBaseState meleAttackState { get; set; }
        public SpineBaseState rangeAttackState { get; set; }

        protected override void Awake() {
            base.Awake();

            gojMeleAttackCollider.SetActive(false);

            moveForwardState = new BossMoveForward(this);
            moveBackwardState = new BossMoveBackward(this);
        }

        protected override void OnGameStateChange(GameState gameState) {
            base.OnGameStateChange(gameState);

            if (gameState != GameState.PlayerReborn) return;

            // When the player comes back, a living boss retreats to its idle position, and
            // BossMoveBackward then chooses the next attack.
            if (isBossAlive) {
                fsm.ChangeState(moveBackwardState);
            }
        }

        /// <summary>
        /// Called by BossMoveForward once the boss reaches its attack x position.
        /// </summary>
        public override void OnMoveForwardComplete() {
            fsm.ChangeState(meleAttackState);
            bossSound.MeleAttackSound();
        }

        public override void OnGonnaDieState() {
            base.OnGonnaDieState();
            ptsSoulEscape.Play();
        }

        public override void OnDieState() {
            base.OnDieState();
            ptsSoulEscape.Stop();
        }

        protected override void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e) {
            fsm.currentState.HandleEvent(trackEntry, e);
        }

        protected override void OnAnimationComplete(Spine.TrackEntry entry) {
            fsm.currentState.OnAnimationComplete(entry);
        }
    }

    /// <summary>
    /// Entrance: the boss slides left in its idle loop until its local x reaches the idle x, plays
    /// the appear animation once, and starts the battle when that finishes. Damage is ignored for
    /// the whole entrance.
    /// </summary>
    public class BossAppearState : SpineBaseState {
        BaseBoss controller;
        bool isAwake;

        public BossAppearState(BaseBoss _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            // Reset on every entry so a re-entered state walks in again.
            isAwake = false;
            controller.isImmuneDamage = true;
            controller.PlayAnimation(controller.idleAnimationName, true, 0);
            controller.GetIdlePos();
        }

        public override void OnUpdate() {
            if (isAwake) return;
            // Only x is checked and the boss moves only along its left axis, so its y is never
            // brought to the idle y.
            if (controller.m_Transform.localPosition.x <= controller.localIdlePos.x) {
                isAwake = true;
                controller.PlayAnimation(controller.appearAnimationName, false, 0);
            } else {
                // Transform.Translate defaults to the object's own space, and Time.deltaTime
                // follows timeScale.
                controller.m_Transform.Translate(Vector3.left * controller.moveSpeed.appear * Time.deltaTime);
            }
        }

        /// <summary>
        /// Immunity is lifted however the state is left, not only after the battle starts.
        /// </summary>
        public override void OnExit() {
            controller.isImmuneDamage = false;
        }

        public override void OnAnimationComplete(Spine.TrackEntry entry) {
            base.OnAnimationComplete(entry);
            // Completions of the looping idle animation arrive before the boss is in place and are
            // ignored.
            if (!isAwake) return;
            if (string.CompareOrdinal(entry.animation.name, controller.appearAnimationName) == 0)
                controller.StartBattle();
        }
    }

    public class BossDie : SpineBaseState {
        BaseBoss controller;

        public BossDie(BaseBoss _controller) {
            controller = _controller;
        }

        /// <summary>
        /// The death broadcast goes out at once, without waiting for the die animation; clearing
        /// the parent keeps the boss at its current world position.
        /// </summary>
        public override void OnEnter() {
            controller.isIdle = false;
            controller.PlayAnimation(controller.dieAnimationName, false, 0);
            controller.m_Transform.parent = null;

            controller.OnDieState();
            CustomMessage.MessageManager.Broadcast(CustomMessage.MessageName.GameStateChange, GameState.BossExplose);
        }
    }

    /// <summary>
    /// Escape ending: slows time, hides the health bar, glides back to the idle position, then
    /// broadcasts BossExplose and deactivates the boss without a death animation.
    /// </summary>
    public class BossEscape : SpineBaseState {
        BaseBoss controller;
        float _bulletTimeOnDeath;

        public BossEscape(BaseBoss _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            base.OnEnter();

            // 0.7 is counted in scaled time: at timeScale 0.35 it lasts 0.7 / 0.35 = 2 real
            // seconds.
            _bulletTimeOnDeath = 0.7f;
            controller.isIdle = true;
            Time.timeScale = 0.35f;

            controller.GetIdlePos();
            controller.healthBar.gameObject.SetActive(false);
        }

        public override void OnUpdate() {
            base.OnUpdate();

            if (_bulletTimeOnDeath > 0) {
                _bulletTimeOnDeath -= Time.deltaTime;
                if (_bulletTimeOnDeath <= 0) Time.timeScale = 1;
            }

            // Finishes only after bullet time has ended and the boss is within 0.1 of the idle
            // position; until then it keeps moving, also during the slow motion.
            if (_bulletTimeOnDeath <= 0 && Vector2.Distance(controller.m_Transform.localPosition, controller.localIdlePos) <= 0.1f) {
                controller.m_Transform.parent = null;
                CustomMessage.MessageManager.Broadcast(CustomMessage.MessageName.GameStateChange, GameState.BossExplose);
                controller.gameObject.SetActive(false);
            }
            else {
                controller.m_Transform.localPosition = Vector3.MoveTowards(controller.m_Transform.localPosition, controller.localIdlePos, controller.moveSpeed.gonnaDie * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Pre-death: 0.7 scaled seconds of slow motion, then the looping gonnaDie animation and
    /// OnGonnaDieState, then a 4 second countdown, while the boss drifts back to its idle position.
    /// It switches to dieState only when the countdown is over and the boss is in place.
    /// </summary>
    public class BossGonnaDie : SpineBaseState {
        BaseBoss controller;
        float _bulletTimeOnDeath;
        float _gonnaDieTime;

        public BossGonnaDie(BaseBoss _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            _gonnaDieTime = 4;
            _bulletTimeOnDeath = 0.7f;
            controller.isIdle = false;
            controller.GetIdlePos();
            Time.timeScale = 0.35f;
            
            controller.healthBar.gameObject.SetActive(false);
        }

        public override void OnUpdate() {
            if (_bulletTimeOnDeath > 0) {
                _bulletTimeOnDeath -= Time.deltaTime;
                if (_bulletTimeOnDeath <= 0) {
                    Time.timeScale = 1;
                    controller.PlayAnimation(controller.gonnaDieAnimation, true, 0);
                    controller.OnGonnaDieState();
                }
            } else {
                // The 4 seconds start only after bullet time, so death comes no sooner than 2 real
                // seconds plus 4 at normal speed.
                _gonnaDieTime -= Time.deltaTime;
            }

            if (Vector2.Distance(controller.m_Transform.localPosition, controller.localIdlePos) <= 0.1f) {
                if (_gonnaDieTime <= 0) {
                    controller.fsm.ChangeState(controller.dieState);
                }
            } else {
                controller.m_Transform.localPosition = Vector3.MoveTowards(controller.m_Transform.localPosition, controller.localIdlePos, controller.moveSpeed.gonnaDie * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Plays the ranged animation once, fires AttackSkill1 on each eventAttack event, and picks the
    /// next attack when that animation completes.
    /// </summary>
    public class BossHorseManRangeAttack : SpineBaseState {
        BossHorseMan controller;

        public BossHorseManRangeAttack(BossHorseMan _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            controller.isIdle = false;
            controller.PlayAnimation(controller.rangeAttackAnimationName, false, 0);
        }

        public override void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e) {
            base.HandleEvent(trackEntry, e);
            if (string.CompareOrdinal(e.data.name, controller.eventAttack) == 0) {
                controller.AttackSkill1();
            }
        }

        public override void OnAnimationComplete(Spine.TrackEntry entry) {
            // Completions of other animations are ignored, so only the ranged animation ends the
            // state.
            if (string.CompareOrdinal(entry.animation.name, controller.rangeAttackAnimationName) != 0) return;
            base.OnAnimationComplete(entry);
            controller.GetWaitNextAttackTime();
            controller.MakeAttack();
        }
    }

    /// <summary>
    /// Moves at backward speed toward localIdlePos after GetRangeAttackLocalPos, and starts the
    /// ranged attack once within 0.1 of it.
    /// </summary>
    public class BossHorseManReadyRangeAttack : SpineBaseState {
        BossHorseMan controller;

        public BossHorseManReadyRangeAttack(BossHorseMan _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            base.OnEnter();
            controller.isIdle = true;
            controller.PlayAnimation(controller.idleAnimationName, true, 0);
            controller.GetRangeAttackLocalPos();
        }

        public override void OnUpdate() {
            base.OnUpdate();
            if (Vector2.Distance(controller.m_Transform.localPosition, controller.localIdlePos) <= 0.1f) {
                controller.fsm.ChangeState(controller.rangeAttackState);
            } else {
                controller.m_Transform.localPosition = Vector3.MoveTowards(controller.m_Transform.localPosition, controller.localIdlePos, controller.moveSpeed.backward * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Waits in the idle loop for currentIdleTime seconds, then calls fsm.GoToNextState to leave;
    /// BossSlender passes this state to ChangeState together with the attack that should follow.
    /// </summary>
    public class BossIdleState : SpineBaseState {
        BaseBoss controller;
        float idleTime;

        public BossIdleState(BaseBoss _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            controller.isIdle = true;
            // A new idle time is drawn only when the stored one is 0 or less; the countdown works
            // on a copy, so a stored 1.5 gives 1.5 seconds on every entry until something else
            // changes it.
            if (controller.currentIdleTime <= 0) {
                controller.GetIdleTime();
            }
            idleTime = controller.currentIdleTime;
            controller.PlayAnimation(controller.idleAnimationName, true, 0);
        }

        public override void OnUpdate() {
            idleTime -= Time.deltaTime;
            if (idleTime <= 0)
                controller.fsm.GoToNextState();
        }

        public override void OnExit() {
            base.OnExit();
            controller.isIdle = false;
        }
    }

    /// <summary>
    /// Final death: after 5 seconds the boss heads back to its spawn position, and once within 0.1
    /// it plays the die animation a single time and broadcasts GameEnd.
    /// </summary>
    public class BossLilithDie : SpineBaseState {
        BossLilith controller;
        float delayTime;
        bool isEndState;

        public BossLilithDie(BossLilith _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            base.OnEnter();
            controller.isIdle = false;
            delayTime = 5f;
            isEndState = false;
        }

        public override void OnUpdate() {
            base.OnUpdate();
            delayTime -= Time.deltaTime;
            if (delayTime > 0) return;
            // isEndState stops further movement and keeps the die animation and broadcast from
            // repeating.
            if (isEndState) return;
            controller.m_Transform.localPosition = Vector3.MoveTowards(controller.m_Transform.localPosition, controller.localSpawnPos, controller.moveSpeed.backward * Time.deltaTime);
            if (Vector2.Distance(controller.m_Transform.localPosition, controller.localSpawnPos) <= 0.1f) {
                isEndState = true;
                controller.PlayAnimation(controller.dieAnimationName, false, 0);

                CustomMessage.MessageManager.Broadcast(CustomMessage.MessageName.GameStateChange, GameState.GameEnd);
            }
        }
    }

    /// <summary>
    /// Three-part volley: the _1 animation plays once, its completion loops _2 and enables firing,
    /// and when all numberProjectileRangeAttackType1 projectiles are out _3 plays, whose completion
    /// picks the next attack. While firing, the boss drifts to a fresh idle position each time it
    /// reaches the current one.
    /// </summary>
    public class BossLilithRangeAttackType1 : SpineBaseState {
        BossLilith controller;
        int attackCount;
        float delayAttack;
        bool isCanAttack;

        public BossLilithRangeAttackType1(BossLilith _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            base.OnEnter();
            controller.isIdle = false;
            isCanAttack = false;
            attackCount = controller.numberProjectileRangeAttackType1;
            controller.PlayAnimation(controller.rangeAttackType1_1Name, false, 0);
            controller.GetIdlePos();
            controller.bossSound.SkillSound(0, true);
        }

        public override void OnUpdate() {
            base.OnUpdate();
            // delayAttack is not set in OnEnter: on the first run it is 0, so the first volley
            // fires at once; later runs first wait out the 0.5 to 1.5 seconds drawn on the
            // previous run's last tick.
            if (isCanAttack) {
                delayAttack -= Time.deltaTime;
                if (delayAttack <= 0) {
                    delayAttack = Random.Range(0.5f, 1.5f);
                    if (attackCount > 0) {
                        // Integer Random.Range excludes its upper bound, so 1 to 3 shots, capped
                        // at what is left: with 5 projectiles, rolls of 3 and 3 fire 3, then 2,
                        // and the next tick plays _3.
                        int numberAttack = Random.Range(1, 4);
                        if (numberAttack > attackCount) numberAttack = attackCount;
                        attackCount -= numberAttack;
                        for (int i = 0; i < numberAttack; ++i) {
                            // The loop index is passed to AttackSkill1 for each shot of the
                            // volley.
                            controller.AttackSkill1(i);
                        }
                    }
                    else {
                        // Clearing isCanAttack also stops the drifting until the state is left.
                        isCanAttack = false;
                        controller.PlayAnimation(controller.rangeAttackType1_3Name, false, 0);
                    }
                }

                if (Vector2.Distance(controller.m_Transform.localPosition, controller.localIdlePos) <= 0.1f) {
                    controller.GetIdlePos();
                }
                else {
                    controller.m_Transform.localPosition = Vector3.MoveTowards(controller.m_Transform.localPosition, controller.localIdlePos, controller.moveSpeed.forward * Time.deltaTime);
                }
            }
        }

        public override void OnExit() {
            base.OnExit();
            controller.bossSound.StopSound();
        }

        public override void OnAnimationComplete(Spine.TrackEntry entry) {
            base.OnAnimationComplete(entry);
            if (string.CompareOrdinal(entry.animation.name, controller.rangeAttackType1_1Name) == 0) {
                isCanAttack = true;
                controller.PlayAnimation(controller.rangeAttackType1_2Name, true, 0);
            }
            else if (string.CompareOrdinal(entry.animation.name, controller.rangeAttackType1_3Name) == 0) {
                // Only the closing _3 animation ends the state; other completions fall through.
                controller.GetWaitNextAttackTime();
                controller.MakeAttack();
            }
        }
    }

    /// <summary>
    /// Single-animation attack: AttackSkill2 fires on each eventAttack Spine event, and the next
    /// attack is chosen when rangeAttackType2Name completes.
    /// </summary>
    public class BossLilithRangeAttackType2 : SpineBaseState {
        BossLilith controller;

        public BossLilithRangeAttackType2(BossLilith _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            base.OnEnter();
            controller.isIdle = false;
            controller.PlayAnimation(controller.rangeAttackType2Name, false, 0);
        }

        public override void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e) {
            base.HandleEvent(trackEntry, e);
            if (string.CompareOrdinal(e.data.name, controller.eventAttack) == 0) {
                controller.AttackSkill2();
            }
        }

        public override void OnAnimationComplete(Spine.TrackEntry entry) {
            if (string.CompareOrdinal(entry.animation.name, controller.rangeAttackType2Name) != 0) return;
            base.OnAnimationComplete(entry);
            controller.GetWaitNextAttackTime();
            controller.MakeAttack();
        }
    }

    /// <summary>
    /// Returns to the idle position, then branches on controller.currentAttackType into the first
    /// or second ranged attack state.
    /// </summary>
    public class BossLilithReadyRangeAttackType : SpineBaseState {
        BossLilith controller;

        public BossLilithReadyRangeAttackType(BossLilith _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            base.OnEnter();
            controller.isIdle = true;
            controller.PlayAnimation(controller.idleAnimationName, true, 0);
            controller.GetIdlePos();
        }

        public override void OnUpdate() {
            base.OnUpdate();
            if (Vector2.Distance(controller.m_Transform.localPosition, controller.localIdlePos) <= 0.1f) {
                if (controller.currentAttackType == BossLilith.AttackType.TypeOne) {
                    controller.fsm.ChangeState(controller.stateRangeAttack1);
                }
                else {
                    controller.fsm.ChangeState(controller.stateRangeAttack2);
                }
            } else {
                controller.m_Transform.localPosition = Vector3.MoveTowards(controller.m_Transform.localPosition, controller.localIdlePos, controller.moveSpeed.backward * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Unlike BossDie, detaching, OnDieState and the BossExplose broadcast wait for the die
    /// animation to complete.
    /// </summary>
    public class BossMedusaDie : SpineBaseState {
        BossMedusa controller;

        public BossMedusaDie(BossMedusa _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            base.OnEnter();
            controller.isIdle = false;
            controller.PlayAnimation(controller.dieAnimationName, false, 0);
        }

        public override void OnAnimationComplete(Spine.TrackEntry entry) {
            base.OnAnimationComplete(entry);
            if (string.CompareOrdinal(entry.animation.name, controller.dieAnimationName) == 0) {
                controller.m_Transform.parent = null;
                controller.OnDieState();
                CustomMessage.MessageManager.Broadcast(CustomMessage.MessageName.GameStateChange, GameState.BossExplose);
            }
        }
    }

    /// <summary>
    /// Laser attack lasting rangeAttackTime: every frame both line renderers start at their own
    /// transforms and a 2D raycast goes left from the first for up to detectRange with layer mask
    /// 1024. A hit shortens the beam to the hit distance, moves and plays the hit effect, and deals
    /// rangeAttackDmg on a timer.
    /// </summary>
    public class BossMedusaRangeAttack : SpineBaseState {
        BossMedusa controller;
        float attackTime;
        RaycastHit2D hit;
        float currentDelayDmg;
        float detectRange = 20;

        public BossMedusaRangeAttack(BossMedusa _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            base.OnEnter();
            controller.isIdle = false;
            attackTime = controller.rangeAttackTime;
            controller.PlayAnimation(controller.rangeAttackAnimationName, true, 0);
            currentDelayDmg = 0.15f;
            controller.bossSound.SkillSound(0, true);
            // The beams are shown by colour only: white here, clear in OnExit, with no renderer
            // enabled or disabled.
            controller.rangeAttackLazer1.startColor = Color.white;
            controller.rangeAttackLazer2.startColor = Color.white;
            controller.rangeAttackLazer1.endColor = Color.white;
            controller.rangeAttackLazer2.endColor = Color.white;
        }

        public override void OnUpdate() {
            base.OnUpdate();
            controller.rangeAttackLazer1.SetPosition(0, controller.rangeAttackLazer1.transform.position);
            controller.rangeAttackLazer2.SetPosition(0, controller.rangeAttackLazer2.transform.position);
            hit = Physics2D.Raycast(controller.rangeAttackLazer1.transform.position, Vector3.left, detectRange, 1024);
            controller.ChangeLazerSize();
            float progressDistance = detectRange;
            if (hit.transform != null) {
                // The first damage comes 0.15 seconds into contact, then every
                // rangeAttackDelayDmg; the timer is not reset when the beam loses the target, so
                // it resumes where it left off.
                currentDelayDmg -= Time.deltaTime;
                if (currentDelayDmg <= 0) {
                    hit.transform.GetComponent<BaseCharacterTakeDamage>().TakeDamage(controller.rangeAttackDmg);
                    currentDelayDmg = controller.rangeAttackDelayDmg;
                }
                controller.efxHitPlayer.transform.position = hit.point;
                if (!controller.efxHitPlayer.isPlaying)
                    controller.efxHitPlayer.Play();
                progressDistance = hit.distance;
            } else {
                controller.efxHitPlayer.Stop();
            }
            controller.rangeAttackLazer1.SetPosition(1, controller.rangeAttackLazer1.transform.position + Vector3.left * progressDistance);
            controller.rangeAttackLazer2.SetPosition(1, controller.rangeAttackLazer2.transform.position + Vector3.left * (progressDistance + 0.5f));

            // attackTime counts down whether or not anything is hit, so the laser lasts
            // rangeAttackTime before the next attack is chosen.
            attackTime -= Time.deltaTime;
            if (attackTime <= 0) {
                controller.GetWaitNextAttackTime();
                controller.MakeAttack();
            }
        }

        public override void OnExit() {
            base.OnExit();
            controller.efxHitPlayer.Stop();
            controller.rangeAttackLazer1.startColor = Color.clear;
            controller.rangeAttackLazer2.startColor = Color.clear;
            controller.rangeAttackLazer1.endColor = Color.clear;
            controller.rangeAttackLazer2.endColor = Color.clear;
            controller.bossSound.StopSound();
        }
    }

    /// <summary>
    /// Moves at backward speed to the position set by GetRangeAttackLocalPos, switches once to the
    /// ready animation on arrival, waits 0.5 seconds more, then enters the laser state; the sound
    /// started on entry stops on exit.
    /// </summary>
    public class BossMedusaReadyRangeAttack : SpineBaseState {
        BossMedusa controller;
        float readyTime;
        bool isReady;

        public BossMedusaReadyRangeAttack(BossMedusa _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            base.OnEnter();
            controller.isIdle = true;
            controller.PlayAnimation(controller.idleAnimationName, true, 0);
            controller.GetRangeAttackLocalPos();
            readyTime = 0.5f;
            isReady = false;
            controller.bossSound.Play(2, false);
        }

        public override void OnUpdate() {
            base.OnUpdate();
            if (Vector2.Distance(controller.m_Transform.localPosition, controller.localIdlePos) <= 0.1f) {
                if (!isReady) {
                    // isReady keeps the ready animation from being restarted every frame, and
                    // isIdle turns false on arrival.
                    isReady = true; controller.isIdle = false;
                    controller.PlayAnimation(controller.readyRangeAttackAnimationName, true, 0);
                }
                readyTime -= Time.deltaTime;
                if (readyTime <= 0) {
                    controller.fsm.ChangeState(controller.rangeAttackState);
                }
            } else {
                controller.m_Transform.localPosition = Vector3.MoveTowards(controller.m_Transform.localPosition, controller.localIdlePos, controller.moveSpeed.backward * Time.deltaTime);
            }
        }

        public override void OnExit() {
            base.OnExit();
            controller.bossSound.StopSound();
        }
    }

    /// <summary>
    /// Walks back to the idle position at backward speed and, on arrival, schedules and chooses the
    /// next attack.
    /// </summary>
    public class BossMoveBackward : SpineBaseState {
        BaseBoss controller;

        public BossMoveBackward(BaseBoss _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            controller.isIdle = true;
            controller.GetIdlePos();
            controller.PlayAnimation(controller.idleAnimationName, true, 0);
        }

        public override void OnUpdate() {
            // Moving before the distance check lets the arrival frame itself trigger MakeAttack.
            controller.m_Transform.localPosition = Vector3.MoveTowards(controller.m_Transform.localPosition, controller.localIdlePos, controller.moveSpeed.backward * Time.deltaTime);
            if (Vector2.Distance(controller.m_Transform.localPosition, controller.localIdlePos) <= 0.1f) {
                controller.GetWaitNextAttackTime();
                controller.MakeAttack();
            }
        }

        public override void OnExit() {
            controller.isIdle = false;
        }
    }

    /// <summary>
    /// Chases a point offset by meleAttackOffsetX and meleAttackOffsetY from the player's world
    /// position, recomputed every frame so it follows the player, and calls OnMoveForwardComplete
    /// once the boss's x is at or left of that point. With the player at x 3 and an offset of 2, a
    /// boss coming from the right triggers at x 5.
    /// </summary>
    public class BossMoveForward : SpineBaseState {
        BaseBoss controller;
        Transform target;
        Vector3 attackPos = Vector3.zero;

        public BossMoveForward(BaseBoss _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            // The player's transform is looked up on the first entry and reused afterwards.
            if (!target) {
                target = GameController.instance.player.transform;
            }
            controller.isIdle = true;
            controller.PlayAnimation(controller.idleAnimationName, true, 0);
        }

        public override void OnUpdate() {
            attackPos.Set(target.position.x + controller.meleAttackOffsetX, target.position.y + controller.meleAttackOffsetY, 0f);
            // Unlike the other states this moves by world position, because the target point comes
            // from the player's world position.
            controller.m_Transform.position = Vector3.MoveTowards(controller.m_Transform.position, attackPos, controller.moveSpeed.forward * Time.deltaTime);
            if (controller.m_Transform.position.x <= attackPos.x) {
                controller.OnMoveForwardComplete();
            }
        }

        public override void OnExit() {
            controller.isIdle = false;
        }
    }
}
