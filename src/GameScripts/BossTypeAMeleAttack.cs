/*
 * Melee state for type-A bosses: on entry it plays the melee animation once. The boss's attack
 * event opens the melee collider for meleAttackDuration seconds, counted down in each update.
 * Completion of the melee animation switches the boss to its move-backward state.
 */
using UnityEngine;

namespace GameScripts {
    public class BossTypeAMeleAttack : SpineBaseState {
        BossTypeA controller;
        float colliderTime;

        public BossTypeAMeleAttack(BossTypeA _controller) {
            controller = _controller;
        }

        public override void OnEnter() {
            controller.isIdle = false;
            controller.PlayAnimation(controller.meleAttackAnimationName, false, 0);
        }

        public override void OnUpdate() {
            // A timer of zero or below means no countdown is running; a duration of 0.2 at 60 fps
            // closes the collider after about 12 frames.
            if (colliderTime <= 0) return;
            colliderTime -= Time.deltaTime;
            if (colliderTime <= 0) controller.gojMeleAttackCollider.SetActive(false);
        }

        public override void OnExit() {
            // Leaving the state mid-swing resets the timer and closes the collider, so it is never
            // left open for the next state.
            colliderTime = 0;
            controller.gojMeleAttackCollider.SetActive(false);
        }

        public override void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e) {
            if (string.CompareOrdinal(e.data.name, controller.eventAttack) != 0) return;
            controller.gojMeleAttackCollider.SetActive(true);
            colliderTime = controller.meleAttackDuration;
        }

        public override void OnAnimationComplete(Spine.TrackEntry entry) {
            // Completion of any other animation is ignored, so only the melee animation moves the
            // boss backward.
            if (string.CompareOrdinal(entry.animation.name, controller.meleAttackAnimationName) != 0) return;
            controller.fsm.ChangeState(controller.moveBackwardState);
        }
    }
}
