// Stand-in for the publisher SDK's PlatformManager (sign-in, game-data server, billing, ads, tracking), done
// locally: one user id kept under the data folder, the game-data store in files there, nothing paid, bound or
// watched unless a test's own StandIn call sets the next answer. Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Harerush.SDK.AdsManager;
using Harerush.SDK.BindManager;
using Harerush.SDK.Debug;
using Harerush.SDK.GameDataManager;
using Harerush.SDK.LoginManager;
using Harerush.SDK.PayManager;
using Harerush.SDK.RedeemCodeManager;

namespace Harerush.SDK
{
    public class PlatformManager
    {
        public static PlatformManager GetInstance { get; } = new PlatformManager();

        private static string SdkFolder => Path.Combine(UnityEngine.Application.persistentDataPath, "sdk");

        public void InitSDK(Action<bool, string> callback, bool debug)
        {
            callback(true, "");
        }

        public bool IsNotchScreen()
        {
            return false;
        }

        public int GetNotchScreenHeight()
        {
            return 0;
        }

        public void Login(LoginType loginType, Action<LoginResult> callback)
        {
            string file = Path.Combine(SdkFolder, "user.txt");
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(SdkFolder);
                File.WriteAllText(file, Guid.NewGuid().ToString("N"));
            }
            callback(new LoginResult { IsSuccess = true, UserId = File.ReadAllText(file) });
        }

        public void Bind(BindType bindType, Action<BindResult> callback)
        {
            bool bound = TakeBindAnswer(out BindType type, out string thirdId, out string errCode);
            callback(new BindResult { IsSuccess = bound, Type = type, ThirdId = thirdId, ErrCode = errCode, ErrMsg = bound ? "" : "not bound" });
        }

        public void BindChange(Action<BindChangeResult> callback)
        {
            bool bound = TakeBindAnswer(out BindType type, out string thirdId, out string errCode);
            callback(new BindChangeResult { IsSuccess = bound, Type = type, ThirdId = thirdId, ErrCode = errCode, ErrMsg = bound ? "" : "not bound" });
        }

        public void BindQuery(Action<BindQueryResult> callback)
        {
            bool bound = TakeBindAnswer(out BindType type, out string thirdId, out string errCode);
            callback(new BindQueryResult { IsSuccess = true, IsBind = bound, Type = type, ThirdId = thirdId });
        }

        // True when a test set a bind answer without an error code; the answer is used once.
        private static bool TakeBindAnswer(out BindType type, out string thirdId, out string errCode)
        {
            type = StandIn.NextBindType ?? BindType.Query;
            thirdId = StandIn.NextBindThirdId ?? "";
            errCode = StandIn.NextBindErrCode ?? "";
            bool bound = StandIn.NextBindType.HasValue && StandIn.NextBindErrCode == null;
            StandIn.NextBindType = null;
            StandIn.NextBindThirdId = null;
            StandIn.NextBindErrCode = null;
            return bound;
        }

        // The store keeps one save (data and version) per user; the third id and data type name the same user.
        public void UploadGameData(string gameData, string userId, string version, Action<UploadGameDataResult> callback)
        {
            Directory.CreateDirectory(Path.Combine(SdkFolder, "gamedata"));
            File.WriteAllText(GameDataFile(userId, ".data"), gameData);
            File.WriteAllText(GameDataFile(userId, ".version"), version);
            callback(new UploadGameDataResult { IsSuccess = true });
        }

        public void RequestGameData(string userId, string thirdId, int type, Action<RequestGameDataResult> callback)
        {
            string file = GameDataFile(userId, ".data");
            callback(new RequestGameDataResult { IsSuccess = true, Data = File.Exists(file) ? File.ReadAllText(file) : "" });
        }

        public void RequestGameDataVersion(string userId, string thirdId, int type, Action<RequestGameDataVersionResult> callback)
        {
            string file = GameDataFile(userId, ".version");
            callback(new RequestGameDataVersionResult { IsSuccess = true, Version = File.Exists(file) ? File.ReadAllText(file) : "0" });
        }

        public void DeleteGameData(string userId, Action<DeleteGameDataResult> callback)
        {
            File.Delete(GameDataFile(userId, ".data"));
            File.Delete(GameDataFile(userId, ".version"));
            callback(new DeleteGameDataResult { IsSuccess = true });
        }

        private static string GameDataFile(string userId, string extension)
        {
            return Path.Combine(SdkFolder, "gamedata", userId + extension);
        }

        public void InitPurchase(Action<bool, string> callback)
        {
            callback(true, "");
        }

        // productIds is a JSON object whose values are the product ids. The price in US dollars is
        // (sum of the id's chars mod 10) + 0.99, e.g. "4.99".
        public void GetProductList(string productIds, Action<PurchaseProductListResult> callback)
        {
            var data = new Dictionary<string, ProductDetails>();
            foreach (JsonProperty property in JsonDocument.Parse(productIds).RootElement.EnumerateObject())
            {
                string id = property.Value.GetString();
                int sum = 0;
                foreach (char c in id)
                {
                    sum += c;
                }
                string price = (sum % 10 + 0.99).ToString("0.00", CultureInfo.InvariantCulture);
                data[id] = new ProductDetails { CurrencyCode = "USD", FormattedPrice = "$" + price, ProductTitle = id, NumberPrice = price };
            }
            callback(new PurchaseProductListResult { IsSuccess = true, Data = data });
        }

        // purchaseInfo is { productId, price }.
        public void Purchase(string[] purchaseInfo, Action<PurchasePayResult> callback)
        {
            bool paid = StandIn.NextPurchasePaid;
            StandIn.NextPurchasePaid = false;
            callback(new PurchasePayResult { IsSuccess = paid, ProductId = purchaseInfo[0], ErrMsg = paid ? "" : "purchase cancelled" });
        }

        // No order is ever left pending.
        public void QueryOrder(Action<PurchaseQueryOrderResult> callback)
        {
            callback(new PurchaseQueryOrderResult { IsSuccess = true, ProductId = "" });
        }

        public bool IsRewardAdsReady()
        {
            return StandIn.NextAdState.HasValue;
        }

        public void PlayRewardAds(string reason, Action<MaxRewardAdsResult> callback)
        {
            MaxRewardAdsReturnState state = StandIn.NextAdState ?? MaxRewardAdsReturnState.NoFill;
            StandIn.NextAdState = null;
            callback(new MaxRewardAdsResult { State = state, Revenue = "0" });
        }

        public void Track(string eventName, string eventParam)
        {
            UnityEngine.Debug.Log("SDK track " + eventName + " " + eventParam);
        }

        public void SetUserProperties(string json, string operation)
        {
            UnityEngine.Debug.Log("SDK user properties " + operation + " " + json);
        }

        public void ShowRatingView(bool isShowRealPopup, string title, string content, string filledColor)
        {
            UnityEngine.Debug.Log("SDK rating view " + title);
        }

        public void UseRedeemCode(string userId, string code, Action<UseRedeemCodeResult> callback)
        {
            callback(new UseRedeemCodeResult { IsSuccess = false, ErrMsg = "redeem code refused" });
        }

        public void SetClipboard(string text)
        {
            StandIn.Clipboard = text;
        }
    }
}
