using UnityEngine;

namespace GameScripts {
    public static class ExtensionMethods {
        // the vector turned a quarter turn, clockwise or not
        public static Vector2 GetNormalVector(Vector2 v, bool clockwise) {
            return clockwise ? new Vector2(v.y, -v.x) : new Vector2(-v.y, v.x);
        }

        // the vector turned towards the target direction by at most maxAngle degrees
        public static Vector2 RotateTo(this Vector2 from, Vector2 to, float maxAngle) {
            float angle = Mathf.Atan2(from.y, from.x);
            float delta = Mathf.Atan2(to.y, to.x) - angle;
            if (delta > Mathf.PI) delta -= 2 * Mathf.PI;
            if (delta < -Mathf.PI) delta += 2 * Mathf.PI;
            angle += Mathf.Clamp(delta, -maxAngle * Mathf.Deg2Rad, maxAngle * Mathf.Deg2Rad);
            return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * from.magnitude;
        }
    }
}
