// Stand-in for the AdMob service, which is not here: no video is shown, and the rewarded video reports
// videoRewardResult (Finished unless a test sets another result).
using System;

namespace GameScripts {
    public enum ShowResult {
        Finished,
        Skipped,
        Failed,
    }

    public class AdmobAds : PersistentSingleton<AdmobAds> {
        public ShowResult videoRewardResult = ShowResult.Finished;

        public void ShowVideoReward(Action<ShowResult> onResult) {
            onResult(videoRewardResult);
        }
    }
}
