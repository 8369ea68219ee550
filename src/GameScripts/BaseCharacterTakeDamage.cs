/*
 * Sets health to maxHealth when the object wakes. Once health reaches zero, further damage is
 * ignored, and OnDie runs only on the hit that first brings health to zero or below; with 100
 * health, two hits of 60 call it once, at -20.
 */
using UnityEngine;

namespace GameScripts {
    public class BaseCharacterTakeDamage : MonoBehaviour {
        public float maxHealth = 100;

        public float health { get; set; }

        protected virtual void Awake() {
            health = maxHealth;
        }

        public virtual void TakeDamage(float damage) {
            if (health <= 0) return;

            health -= damage;
            if (health <= 0) OnDie();
        }

        protected virtual void OnDie() { }
    }
}
