/*
 * Keeps a remove-ads flag for the running session; only SetRemoveAds changes it.
 */
namespace GameScripts {
    public static class DataManager {
        public static bool isRemoveAds { get; private set; }

        public static void SetRemoveAds(bool removeAds) {
            isRemoveAds = removeAds;
        }
    }
}
