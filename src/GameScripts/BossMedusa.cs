/*
 * Laser boss: Awake swaps in its own die state and adds ready and range-attack states. MakeAttack
 * always passes idle plus the ready state to the machine. ChangeLazerSize varies both laser
 * widths.
 */
using Spine.Unity;
using UnityEngine;

namespace GameScripts {
    public class BossMedusa : BaseBoss {
        public LineRenderer rangeAttackLazer1;
        public LineRenderer rangeAttackLazer2;
        public ParticleSystem efxHitPlayer;

        public float rangeAttackTime = 3f;
        public float rangeAttackDmg = 10f;
        public float rangeAttackDelayDmg = 0.5f;

        [SpineAnimation]
        public string readyRangeAttackAnimationName = "readyRangeAttack";
        [SpineAnimation]
        public string rangeAttackAnimationName = "rangeAttack";

        public SpineBaseState readyRangeAttackState { get; set; }
        public SpineBaseState rangeAttackState { get; set; }

        protected override void Awake() {
            base.Awake();

            dieState = new BossMedusaDie(this);
            readyRangeAttackState = new BossMedusaReadyRangeAttack(this);
            rangeAttackState = new BossMedusaRangeAttack(this);
        }

        public override void MakeAttack() {
            base.MakeAttack();

            fsm.ChangeState(idleState, readyRangeAttackState);
        }

        // the lasers flicker while they fire
        public void ChangeLazerSize() {
            // Each laser gets its own random width multiplier between 0.8 and 1.2 on every call.
            rangeAttackLazer1.widthMultiplier = Random.Range(0.8f, 1.2f);
            rangeAttackLazer2.widthMultiplier = Random.Range(0.8f, 1.2f);
        }
    }
}
