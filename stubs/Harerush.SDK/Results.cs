// Stand-in for the publisher SDK's (Harerush.SDK) result types and enums, one namespace per SDK manager
// as the game names them.
using System.Collections.Generic;

namespace Harerush.SDK.Generic
{
    public class SdkResult
    {
        public bool IsSuccess { get; set; }
        public string ErrMsg { get; set; }
        public string ErrCode { get; set; }
    }
}

namespace Harerush.SDK.LoginManager
{
    public enum LoginType
    {
        NotBinding,
        BindMobile,
        BindAli,
        BindWx
    }

    public class LoginResult : Generic.SdkResult
    {
        public string UserId { get; set; }
    }
}

namespace Harerush.SDK.BindManager
{
    // The game keeps these values in PlayerPrefs as numbers.
    public enum BindType
    {
        Query = 0,
        Play = 1,
        Phone = 2,
        Alipay = 3,
        Wx = 4,
        Google = 5,
        Facebook = 6
    }

    public class BindResult : Generic.SdkResult
    {
        public BindType Type { get; set; }
        public string ThirdId { get; set; }
    }

    public class BindChangeResult : Generic.SdkResult
    {
        public BindType Type { get; set; }
        public string ThirdId { get; set; }
    }

    public class BindQueryResult : BindResult
    {
        public bool IsBind { get; set; }
    }
}

namespace Harerush.SDK.GameDataManager
{
    public class UploadGameDataResult : Generic.SdkResult
    {
    }

    public class RequestGameDataResult : Generic.SdkResult
    {
        public string Data { get; set; }
    }

    public class RequestGameDataVersionResult : Generic.SdkResult
    {
        public string Version { get; set; }
    }

    public class DeleteGameDataResult : Generic.SdkResult
    {
    }
}

namespace Harerush.SDK.PayManager
{
    public class ProductDetails
    {
        public string CurrencyCode { get; set; }
        public string FormattedPrice { get; set; }
        public string ProductTitle { get; set; }
        public string NumberPrice { get; set; }
    }

    public class PurchaseProductListResult : Generic.SdkResult
    {
        public Dictionary<string, ProductDetails> Data { get; set; }
    }

    public class PurchasePayResult : Generic.SdkResult
    {
        public string ProductId { get; set; }
    }

    public class PurchaseQueryOrderResult : PurchasePayResult
    {
    }
}

namespace Harerush.SDK.AdsManager
{
    public enum MaxRewardAdsReturnState
    {
        Start,
        Click,
        Complete,
        CancelPlay,
        NoFill,
        Error
    }

    public class MaxRewardAdsResult
    {
        public MaxRewardAdsReturnState State { get; set; }
        public string Revenue { get; set; }
    }
}

namespace Harerush.SDK.RedeemCodeManager
{
    public class UseRedeemCodeResult : Generic.SdkResult
    {
    }
}
