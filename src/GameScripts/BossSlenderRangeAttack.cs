/*
 * Plays the range attack animation, fires BossSlender.AttackSkill1 on each eventAttack Spine
 * event, and repeats the animation numberRangeAttack times before asking the boss for its next
 * attack.
 */
using UnityEngine;

namespace GameScripts {
    public class BossSlenderRangeAttack : SpineBaseState {
        BossSlender controller;
        int numberAttack;

        public BossSlenderRangeAttack(BossSlender _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            controller.isIdle = false;
            numberAttack++;
            controller.PlayAnimation(controller.rangeAttackAnimationName, false, 0);
            controller.bossSound.SkillSound(0, false);
        }

        public override void OnExit() {
            numberAttack = 0;
        }

        public override void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e) {
            base.HandleEvent(trackEntry, e);
            if (string.CompareOrdinal(e.data.name, controller.eventAttack) == 0) {
                controller.AttackSkill1();
            }
        }

        public override void OnAnimationComplete(Spine.TrackEntry entry) {
            if (string.CompareOrdinal(entry.animation.name, controller.rangeAttackAnimationName) != 0) return;
            base.OnAnimationComplete(entry);

            // numberAttack counts entries since the last OnExit; with the default of 2, the first
            // completion sees 1 and re-enters, the second sees 2 and moves on.
            if (numberAttack < controller.numberRangeAttack) {
                controller.fsm.EnterState(controller.rangeAttackState);
            }
            else {
                controller.GetWaitNextAttackTime();
                controller.MakeAttack();
            }
        }
    }
}
