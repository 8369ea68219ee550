// Stand-in for Unity's built-in components. A renderer, particles, lines and audio are not rebuilt: they only
// keep the state the scripts set. Rigidbody2D velocity moves its body (Engine.Frame); box colliders give
// trigger contacts and Physics2D.Raycast hits, with the layer mask.
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        /// <summary>
        /// Returns whichever Camera is found first; Unity's Camera.main is the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component {
        public Sprite sprite;
        public bool flipX, flipY;
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class LineRenderer : Component {
        readonly Vector3[] positions = new Vector3[2];
        public Color startColor, endColor;
        public float widthMultiplier = 1;
        /// <summary>
        /// Holds exactly two points, with no positionCount to change that, unlike Unity's
        /// LineRenderer.
        /// </summary>
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class CanvasGroup : Component {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip oneShot) { }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity;
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        Vector2 min => (Vector2)transform.position - size / 2;
        Vector2 max => (Vector2)transform.position + size / 2;

        internal bool Overlaps(BoxCollider2D o) => min.x <= o.max.x && o.min.x <= max.x && min.y <= o.max.y && o.min.y <= max.y;

        // Distance along the ray to the box (slab test), or -1 when it misses within maxDistance.
        internal float Cast(Vector2 origin, Vector2 direction, float maxDistance) {
            float near = 0, far = maxDistance;
            for (var axis = 0; axis < 2; axis++) {
                float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (System.Math.Abs(d) < 1e-6f) {
                    if (o < lo || o > hi) return -1;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }

    public struct RaycastHit2D {
        public Transform transform;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            direction = direction.normalized;
            var hits = Object.FindObjectsOfType<BoxCollider2D>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => (c, at: c.Cast(origin, direction, distance)))
                .Where(h => h.at >= 0).OrderBy(h => h.at).ToList();
            if (hits.Count == 0) return new RaycastHit2D();
            var (collider, at) = hits[0];
            return new RaycastHit2D { transform = collider.transform, point = origin + direction * at, distance = at };
        }
    }
}
