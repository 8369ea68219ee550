using UnityEngine;

namespace GameScripts {
    // one instance that lives across scene loads, made on first use when no scene holds one
    public class PersistentSingleton<T> : MonoBehaviour where T : Component {
        static T _instance;

        public static T Instance {
            get {
                if (!_instance) new GameObject(typeof(T).Name).AddComponent<T>();
                return _instance;
            }
        }

        protected virtual void Awake() {
            if (_instance && _instance != this) {
                Destroy(gameObject);
                return;
            }
            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}
