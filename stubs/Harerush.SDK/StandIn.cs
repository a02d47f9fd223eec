// Stand-in only (no such type in the publisher SDK): what a test sets as the SDK's next answer, in place of a
// person who binds an account, pays or watches an ad. Nothing in the game or the player calls it.
using Harerush.SDK.AdsManager;
using Harerush.SDK.BindManager;

namespace Harerush.SDK.Debug
{
    public static class StandIn
    {
        internal static BindType? NextBindType;
        internal static string NextBindThirdId;
        internal static string NextBindErrCode;
        internal static bool NextPurchasePaid;
        internal static MaxRewardAdsReturnState? NextAdState;

        // The next Bind, BindChange or BindQuery answers: bound to (type, thirdId), or, with an errCode
        // ("6001", "6002"...), a refused bind with that code.
        public static void SetNextBindAnswer(BindType type, string thirdId, string errCode = null)
        {
            NextBindType = type;
            NextBindThirdId = thirdId;
            NextBindErrCode = errCode;
        }

        // The next Purchase answers paid.
        public static void SetNextPurchaseAnswer(bool paid)
        {
            NextPurchasePaid = paid;
        }

        // A rewarded ad is ready, and the next PlayRewardAds answers this state.
        public static void SetNextAdAnswer(MaxRewardAdsReturnState state)
        {
            NextAdState = state;
        }

        // What the game last put on the clipboard.
        public static string Clipboard { get; internal set; }
    }
}
