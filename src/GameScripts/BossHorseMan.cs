/*
 * Type-A boss that installs its own melee and range attack states and adds a ready-range state.
 * MakeAttack picks one attack and passes idle plus the matching follow-on state to the machine.
 * AttackSkill1 spawns the HorseMan projectile from the enemy pool at the spawn point.
 */
using CustomPool;
using UnityEngine;

namespace GameScripts {
    public class BossHorseMan : BossTypeA {
        public Transform damageObjectSpawnPoint;

        public SpineBaseState readyRangeAttackState { get; set; }

        protected override void Awake() {
            base.Awake();

            meleAttackState = new BossTypeAMeleAttack(this);
            rangeAttackState = new BossHorseManRangeAttack(this);
            readyRangeAttackState = new BossHorseManReadyRangeAttack(this);
        }

        // melee or range at random, never three of a kind in a row
        public override void MakeAttack() {
            base.MakeAttack();

            // After melee and melee the melee count is 2, so the third attack is forced to range,
            // the melee count resets to 0 and the range count rises by one.
            if (_currentMeleAttackCount >= 2) {
                _currentMeleAttackCount = 0;
                _currentAttackType = AttackType.RangeAttack;
            } else if (_currentRangeAttackCount >= 2) {
                _currentRangeAttackCount = 0;
                _currentAttackType = AttackType.MeleAttack;
            } else {
                _currentAttackType = (AttackType)Random.Range(0, 2);
            }

            if (_currentAttackType == AttackType.MeleAttack) {
                _currentMeleAttackCount++;
                fsm.ChangeState(idleState, moveForwardState);
            } else {
                _currentRangeAttackCount++;
                fsm.ChangeState(idleState, readyRangeAttackState);
            }
        }

        public void AttackSkill1() {
            // The enemy pool must already be registered, or GetPool throws.
            PoolManager.GetPool(PoolName.PoolEnemy).Spawn(PoolKey.HorseManBossSkill1, damageObjectSpawnPoint.position, true);
        }
    }
}
