// Stand-in for the analytics service, which is not here: each event goes to Debug.Log.
using UnityEngine;

namespace GameScripts {
    public static class Analytics {
        public static void LogVideoShop() {
            Debug.Log("analytics: video_shop");
        }

        public static void LogSpentCredit(string itemName, int amount) {
            Debug.Log("analytics: spent_credit " + itemName + " " + amount);
        }
    }
}
