/*
 * A boss that mixes melee and ranged attacks: Awake plugs the melee state and
 * BossSlenderRangeAttack into the shared BossTypeA slots, Update ticks the state machine, and
 * MakeAttack picks the next attack and hands it to ChangeState together with the idle state.
 * AttackSkill1 is the ranged payload, fired from the range attack state on a Spine event.
 */
using UnityEngine;

namespace GameScripts {
    public class BossSlender : BossTypeA {
        public Transform damageObjectSpawnPoint;

        [HideInInspector]
        public int numberRangeAttack = 2;

        protected override void Awake() {
            base.Awake();

            meleAttackState = new BossTypeAMeleAttack(this);
            rangeAttackState = new BossSlenderRangeAttack(this);
        }

        void Update() {
            fsm.OnUpdate();
        }

        protected override void OnGameStateChange(GameState gameState) {
            base.OnGameStateChange(gameState);

            if (gameState != GameState.AwakeBoss) return;

            QuestManager.modifyPropertyValue(TrackingPropertyName.WakeUpBossSlenderCount, ModifyType.ADD, 1);
        }

        public override void MakeAttack() {
            base.MakeAttack();

            // A counter at 2 forces the other attack and is reset; otherwise the choice is random.
            // Counts are not reset on random picks, so from 1 melee and 1 range, a melee pick
            // makes 2 and 1, and the next call forces a range attack.
            if (_currentMeleAttackCount >= 2) {
                _currentMeleAttackCount = 0;
                _currentAttackType = AttackType.RangeAttack;
            } else if (_currentRangeAttackCount >= 2) {
                _currentRangeAttackCount = 0;
                _currentAttackType = AttackType.MeleAttack;
            }
            else {
                _currentAttackType = (AttackType)Random.Range(0, 2);
            }

            if (_currentAttackType == AttackType.MeleAttack) {
                _currentMeleAttackCount++;
                fsm.ChangeState(idleState, moveForwardState);
            } else if (_currentAttackType == AttackType.RangeAttack) {
                _currentRangeAttackCount++;
                fsm.ChangeState(idleState, rangeAttackState);
            }
        }

        public override void OnDieState() {
            base.OnDieState();

            CustomPool.PoolManager.GetPool(CustomPool.PoolName.PoolEfx).Spawn(CustomPool.PoolKey.Efx_Slender_Die, m_Transform.position, true);
        }

        public void AttackSkill1() {
            soundPlay.PlayOneShot(soundPlay.listAudio[1]);
            CustomPool.PoolManager.GetPool(CustomPool.PoolName.PoolEnemy).Spawn(CustomPool.PoolKey.SlenderBossSkill1, damageObjectSpawnPoint.position, true);
        }
    }
}
