/*
 * Keeps a static registry of pools by PoolName, filled as each PoolManager wakes. Spawn makes
 * copies of prefabs by PoolKey and reuses an earlier copy of that key once it has been
 * deactivated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CustomPool {
    public enum PoolName {
        PoolEnemy,
        PoolEfx,
    }

    public enum PoolKey {
        none,
        Efx_Slender_Die,
        Efx_BossSkill_Hit,
        SlenderBossSkill1,
        HorseManBossSkill1,
        LilithBossSkill1,
        LilithBossSkill2,
    }

    public class PoolManager : MonoBehaviour {
        [Serializable]
        public class PoolItem {
            public PoolKey key;
            public GameObject prefab;
        }

        static readonly Dictionary<PoolName, PoolManager> _pools = new Dictionary<PoolName, PoolManager>();

        public PoolName poolName;
        public PoolItem[] listPoolItem;

        readonly List<PoolItem> _spawned = new List<PoolItem>();

        void Awake() {
            // A second pool with the same name replaces the first in the registry.
            _pools[poolName] = this;
        }

        public static PoolManager GetPool(PoolName poolName) {
            // The dictionary indexer throws KeyNotFoundException when no pool of that name has
            // woken yet.
            return _pools[poolName];
        }

        // reuses an inactive instance of the key, or makes one from its prefab
        public GameObject Spawn(PoolKey key, Vector3 position, bool isActive) {
            // A copy is reused only if it still exists and is itself inactive, so deactivating an
            // instance is how it goes back to the pool.
            var item = _spawned.Find(i => i.key == key && i.prefab && !i.prefab.activeSelf);
            if (item == null) {
                // The template is looked up in listPoolItem by key. A key with no entry there
                // makes Array.Find return null, and reading .prefab then throws.
                item = new PoolItem { key = key, prefab = Instantiate(Array.Find(listPoolItem, i => i.key == key).prefab) };
                item.prefab.transform.parent = transform;
                _spawned.Add(item);
            }
            item.prefab.transform.position = position;
            // With isActive false the copy stays inactive, so the next Spawn of that key may hand
            // it out again.
            item.prefab.SetActive(isActive);
            return item.prefab;
        }
    }
}
