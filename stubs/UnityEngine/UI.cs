// Stand-in for UnityEngine.Events and UnityEngine.UI: events with listeners, buttons, toggles in a group,
// texts and images. Nothing is drawn; the host prints them.
using System;
using System.Linq;

namespace UnityEngine.Events {
    public class UnityEvent {
        Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0> {
        Action<T0> listeners;
        public void AddListener(Action<T0> call) => listeners += call;
        public void Invoke(T0 arg) => listeners?.Invoke(arg);
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour {
        public bool interactable = true;
    }

    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable {
        bool _isOn;
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // In a group the last toggle on stays on; turning one on turns the others off.
        public bool isOn {
            get => _isOn;
            set {
                if (_isOn == value || (!value && group && !group.Members().Any(t => t != this && t.isOn))) return;
                _isOn = value;
                if (value && group) foreach (var other in group.Members().Where(t => t != this)) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour {
        internal Toggle[] Members() => FindObjectsOfType<Toggle>().Where(t => t.group == this).ToArray();
    }

    public class Text : MonoBehaviour {
        public string text = "";
    }

    public class Image : MonoBehaviour {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        internal static int pendingScene = -1;

        // Host-facing (not Unity API): what builds each scene's objects, by build index.
        public static readonly System.Collections.Generic.Dictionary<int, Action> sceneBuilders = new System.Collections.Generic.Dictionary<int, Action>();

        // As in Unity, the scene is loaded at the start of the next frame.
        public static void LoadScene(int sceneBuildIndex) => pendingScene = sceneBuildIndex;
    }
}
