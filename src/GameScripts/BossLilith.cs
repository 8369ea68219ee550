/*
 * Range-only boss: Awake swaps in its own die state and adds a ready state and two range-attack
 * states. MakeAttack stores a random attack type in currentAttackType and passes idle plus the
 * ready state to the machine. The two skills spawn different projectiles from the enemy pool.
 */
using CustomPool;
using Spine.Unity;
using UnityEngine;

namespace GameScripts {
    public class BossLilith : BaseBoss {
        public enum AttackType {
            TypeOne,
            TypeTwo
        }

        public Transform damageObjectSpawnPoint;
        public int numberProjectileRangeAttackType1 = 6;

        [SpineAnimation]
        public string rangeAttackType1_1Name = "rangeAttack1_start";
        [SpineAnimation]
        public string rangeAttackType1_2Name = "rangeAttack1_loop";
        [SpineAnimation]
        public string rangeAttackType1_3Name = "rangeAttack1_end";
        [SpineAnimation]
        public string rangeAttackType2Name = "rangeAttack2";

        public AttackType currentAttackType { get; private set; }
        public SpineBaseState stateReadyRangeAttack { get; set; }
        public SpineBaseState stateRangeAttack1 { get; set; }
        public SpineBaseState stateRangeAttack2 { get; set; }

        protected override void Awake() {
            base.Awake();

            dieState = new BossLilithDie(this);
            stateReadyRangeAttack = new BossLilithReadyRangeAttackType(this);
            stateRangeAttack1 = new BossLilithRangeAttackType1(this);
            stateRangeAttack2 = new BossLilithRangeAttackType2(this);
        }

        public override void MakeAttack() {
            base.MakeAttack();

            // The integer Random.Range excludes its upper bound, so this gives 0 or 1, TypeOne or
            // TypeTwo.
            currentAttackType = (AttackType)Random.Range(0, 2);
            fsm.ChangeState(idleState, stateReadyRangeAttack);
        }

        // the index-th projectile of a burst, one above the other
        public void AttackSkill1(int index) {
            // Index 0 spawns at the spawn point and each further index one unit higher; index 5
            // spawns 5 units up.
            PoolManager.GetPool(PoolName.PoolEnemy).Spawn(PoolKey.LilithBossSkill1, damageObjectSpawnPoint.position + Vector3.up * index, true);
        }

        public void AttackSkill2() {
            PoolManager.GetPool(PoolName.PoolEnemy).Spawn(PoolKey.LilithBossSkill2, damageObjectSpawnPoint.position, true);
        }
    }
}
