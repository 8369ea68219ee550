/*
 * Holds the shop's data: gem packs with their store ids, gem-to-coin exchange rates and the free
 * gems given for each watched ad. Non-consumable store ids aren't listed here but are built from
 * inAppIdPrefix and a NonComsumableItemName.
 */
using System;

namespace GameScripts {
    public enum NonComsumableItemName {
        remove_ads,
        x2reward,
        char1,
        char2,
        char3,
        char4,
        char1combo,
        char3combo,
        allchar,
    }

    [Serializable]
    public class ShopConfig {
        [Serializable]
        public class GemPack {
            public string inAppId;
            public int gemNumber;
        }

        [Serializable]
        public class GemToCoinExchange {
            public int gemPay;
            public int coinReceive;
        }

        /// <summary>
        /// Only non-consumable ids use the prefix; gem pack ids are written out in full and don't
        /// follow a change to it.
        /// </summary>
        public string inAppIdPrefix = "com.runner.";

        public GemPack[] listGemPack = {
            new GemPack { inAppId = "com.runner.gempack_a", gemNumber = 100 },
            new GemPack { inAppId = "com.runner.gempack_b", gemNumber = 250 },
            new GemPack { inAppId = "com.runner.gempack_c", gemNumber = 600 },
            new GemPack { inAppId = "com.runner.gempack_d", gemNumber = 1300 },
            new GemPack { inAppId = "com.runner.gempack_e", gemNumber = 2800 },
            new GemPack { inAppId = "com.runner.gempack_f", gemNumber = 7500 },
        };

        /// <summary>
        /// Larger exchanges pay more per gem: 10 gems give 100 coins each, while 100 gems give 120
        /// each.
        /// </summary>
        public GemToCoinExchange[] listGemToCoinExchange = {
            new GemToCoinExchange { gemPay = 10, coinReceive = 1000 },
            new GemToCoinExchange { gemPay = 50, coinReceive = 5500 },
            new GemToCoinExchange { gemPay = 100, coinReceive = 12000 },
        };

        public int valueFreeGemWatchAds = 5;

        /// <summary>
        /// char1combo, for example, gives com.runner.char1combo with the default prefix.
        /// </summary>
        public string GetNonComsumableInAppId(NonComsumableItemName item) {
            return inAppIdPrefix + item;
        }
    }
}
