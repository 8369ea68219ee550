/*
 * Moves a pooled boss projectile with a Rigidbody2D in one of three patterns chosen by moveType:
 * straight left, a straight shot aimed just above the player, or a homing shot that keeps turning
 * toward that point until it passes the player. OnEnable sets the starting velocity each time the
 * object is enabled again, and Update then re-steers homing shots and adds an optional sideways
 * sine wobble at right angles to the flight direction. A trigger contact spawns a hit effect from
 * the effect pool.
 */
using UnityEngine;

namespace GameScripts {
    [RequireComponent(typeof(DestroyOnRestartGame))]
    public class BossSkillProjectile : MonoBehaviour{
        public float startSpeed = 0;

        public bool pingPongMove = false;
        public float pingPongSpeed, pingPongDuration;

        public MoveType moveType;
        [Header("Auto target sensivity")]
        public float anglePerSecond = 5f;

        protected Rigidbody2D m_Rigidbody2D;
        protected Transform m_Transform;

        /// <summary>
        /// _currentVelocity is the base flight velocity; Update adds the wobble to it rather than
        /// to the rigidbody's current velocity, so the wobble never builds up from frame to frame.
        /// </summary>
        protected Vector2 _currentVelocity, _currentDirection, _newDirection;
        protected Transform target;
        public CustomPool.PoolKey poolKeyColEfx;

        private Vector2 _pingPongMoveDirection;
        private float _currentPingPongSpeed = 0f;
        private float _pingPongProgress = 0f;
        private int _pingPongDirect = 1;
        private Vector2 _currentPingPongVelocity;

        public float angularVelocity = 200f;

        protected virtual void Awake() {
            m_Rigidbody2D = GetComponent<Rigidbody2D>();
            m_Transform = transform;
        }

        protected virtual void Start() {
            // Runs once, so the projectile stays a child of the camera's parent across later
            // re-enables.
            m_Transform.parent = Camera.main.transform.parent;
            target = GameController.instance.player.transform;
        }

        /// <summary>
        /// Awake has already run, so m_Rigidbody2D is set; on the very first activation Start has
        /// not run yet, so the target is looked up here, and without a GameController the method
        /// returns before any velocity is set.
        /// </summary>
        protected virtual void OnEnable() {
            if (!target) {
                if (GameController.instance == null) return;
                target = GameController.instance.player.transform;
            }

            // A random start phase in 0..1 means projectiles spawned together do not wobble in
            // step.
            _pingPongProgress = UnityEngine.Random.Range(0f, 1f);

            switch (moveType) {
                case MoveType.Straight:
                    _currentVelocity = Vector3.left * startSpeed;
                    m_Rigidbody2D.velocity = _currentVelocity;

                    _pingPongMoveDirection = Vector2.up;

                    m_Rigidbody2D.angularVelocity = angularVelocity;
                    break;
                case MoveType.StraightTarget:
                    // Aims one unit above the target's pivot; the wobble axis is the normal of
                    // that direction from GetNormalVector.
                    _currentDirection = (target.position + Vector3.up - m_Transform.position).normalized;
                    _pingPongMoveDirection = ExtensionMethods.GetNormalVector(_currentDirection, true);

                    _currentVelocity = _currentDirection * startSpeed;
                    m_Rigidbody2D.velocity = _currentVelocity;

                    m_Rigidbody2D.angularVelocity = angularVelocity;
                    break;
                // The wobble axis is not set here because Update recomputes it from the turning
                // direction every frame.
                case MoveType.AutoTarget:
                    _currentDirection = (target.position + Vector3.up - m_Transform.position).normalized;

                    _currentVelocity = _currentDirection * startSpeed;
                    m_Rigidbody2D.velocity = _currentVelocity;

                    m_Rigidbody2D.angularVelocity = angularVelocity;
                    break;
            }

        }

        protected virtual void Update() {
            if (pingPongMove) {
                _pingPongProgress += Time.deltaTime;
                if (_pingPongProgress >= pingPongDuration) {
                    _pingPongProgress = 0;
                    _pingPongDirect *= -1;
                }
                // Half a sine period per pingPongDuration: the sideways speed rises from 0 to
                // pingPongSpeed and back, then the sign flips. With pingPongSpeed 2 and duration
                // 0.5, progress 0.25 gives about 2 * sin(1.57) ≈ 2.
                _currentPingPongSpeed = pingPongSpeed * _pingPongDirect * Mathf.Sin(3.14f * _pingPongProgress / pingPongDuration);
            }

            if (moveType == MoveType.AutoTarget) {
                // Homes only while still to the right of the target; once past it, the direction
                // turns back toward straight left.
                if (m_Transform.position.x > target.position.x) {
                    _newDirection = (target.position + Vector3.up - m_Transform.position).normalized;
                } else {
                    _newDirection = Vector2.left;
                }

                _currentDirection = _currentDirection.RotateTo(_newDirection, anglePerSecond);
                _currentVelocity = _currentDirection * startSpeed;

                if (pingPongMove) {
                    _pingPongMoveDirection = ExtensionMethods.GetNormalVector(_currentDirection, true);
                    _currentPingPongVelocity = _currentVelocity + _pingPongMoveDirection * _currentPingPongSpeed;
                    m_Rigidbody2D.velocity = _currentPingPongVelocity;
                } else {
                    m_Rigidbody2D.velocity = _currentVelocity;
                }
            } else if (pingPongMove) {
                // Straight and StraightTarget keep their launch velocity and only add the wobble
                // along the axis fixed in OnEnable.
                _currentPingPongVelocity = _currentVelocity + _pingPongMoveDirection * _currentPingPongSpeed;
                m_Rigidbody2D.velocity = _currentPingPongVelocity;
            }
        }

        protected virtual void OnTriggerEnter2D(Collider2D other) {
            // Only spawns the effect; the projectile itself is left active here.
            if (poolKeyColEfx != CustomPool.PoolKey.none) {
                CustomPool.PoolManager.GetPool(CustomPool.PoolName.PoolEfx).Spawn(poolKeyColEfx, m_Transform.position, true);
            }
        }

        public enum MoveType{
            None,
            Straight,
            StraightTarget,
            AutoTarget
        }
    }
}
