using UnityEngine;

namespace GameScripts {
    // the tutorial's hint: a hand pointing at what to press next
    public class PanelTutorial : MonoBehaviour {
        public Transform hand;

        public void ShowTut(Transform target, Vector2 offset, int handDirection = 0) {
            hand.position = target.position + (Vector3)offset;
            gameObject.SetActive(true);
        }

        public void Completed() {
            gameObject.SetActive(false);
        }
    }
}
