/*
 * Drives the shop side of the shared running game through its views and checks currencies, owned
 * items, the save file, uploaded data versions and shelf scroll positions. MainViewWithShop adds
 * reputation until the shop and soda exchange unlock, then leaves only the main view open, and
 * most tests reach the shop from there by clicking. The Click helpers run two frames after each
 * click so a view opened or closed by it is registered before the assertions. Paid purchases and
 * ads succeed only after the matching StandIn answer is set for the next call. Tests undo item and
 * currency changes and close views back to the main view, because every test class in the
 * collection shares one game.
 */
using System.IO;
using System.Linq;
using AlkaidEngine;
using GameBase;
using GameConfig;
using Harerush.SDK.AdsManager;
using Harerush.SDK.Debug;
using ProtoBuf;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop, purchases, currency exchange, not-enough prompts and the ad-doubled reward, in the shared game.
    /// </summary>
    [Collection("Game")]
    public class ShopTests
    {
        /// <summary>
        /// Goods on a shelf are picked by child index under these paths, so index 0 is the first
        /// goods shown on that shelf.
        /// </summary>
        private const string DiamondShelf = "ShelvesView/Viewport/Content/DiamondShelf/ShelvesView";
        private const string MoneyShelf = "ShelvesView/Viewport/Content/MoneyShelf/ShelvesView";
        /// <summary>
        /// Supplies DataDir, the folder where the save file and the per-user uploaded version file
        /// are read back.
        /// </summary>
        private readonly GameFixture _game;

        public ShopTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// Resolves the view type by name from the assembly holding GameMainView. The tests below
        /// expect it to return null once that view has closed.
        /// </summary>
        private static UIView View(string name) => ModuleLocator.UI.GetView(typeof(GameMainView).Assembly.GetType(name));

        /// <summary>
        /// Joins every TextMeshPro label under the view with newlines. Contains on the result
        /// matches part of any label, while Split('\n') lets a check match one whole label.
        /// </summary>
        private static string Texts(UIBase view) =>
            string.Join("\n", view.transform.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));

        private static void Click(UIBase owner, string path)
        {
            // Looks up the Button at the path relative to the owner, then waits two frames so the
            // click's effect shows in the views.
            EngineLoop.Click(owner.FindChildComponent<Button>(path).gameObject);
            EngineLoop.RunFrames(2);
        }

        private static void ClickGoods(ShopView shop, string shelf, int index, string button)
        {
            // The index selects the goods under the shelf; the button path is relative to that
            // goods.
            var goods = shop.FindChild(shelf).GetChild(index);
            EngineLoop.Click(goods.Find(button).gameObject);
            EngineLoop.RunFrames(2);
        }

        /// <summary>The shop and the soda exchange come with hospital level 3; then only the main view is open.</summary>
        private static GameMainView MainViewWithShop()
        {
            var unlocks = GameSystemLocator.GameplayFeatureUnlockSystem;
            // Adds one reputation per step until both features report unlocked; the 10000 cap ends
            // the loop if they never unlock.
            for (var i = 0; i < 10000 && (!unlocks.IsUnlock(GameplayFeatureType.UnlockShop) || !unlocks.IsUnlock(GameplayFeatureType.ExchangeSoda)); i++)
                GameSystemLocator.PlayerSystem.AddItem((int)ItemID.Reputation, 1);
            // Lets the unlock reactions open their UI before everything but the main view is
            // closed.
            EngineLoop.RunFrames(2);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            return ModuleLocator.UI.GetView<GameMainView>();
        }

        private static ShopView OpenShop()
        {
            Click(MainViewWithShop(), "m_btnShopping");
            var shop = ModuleLocator.UI.GetView<ShopView>();
            Assert.True(shop.Visible);
            return shop;
        }

        private static void SetItem(int item, long count)
        {
            var player = GameSystemLocator.PlayerSystem;
            // Sets an absolute count by adding the difference and relies on AddItem taking a
            // negative amount to lower it. Example: holding 12 with a target of 5 adds -7.
            player.AddItem(item, (int)(count - player.GetItemCount(item)));
        }

        /// <summary>
        /// ScrollRect's vertical normalized position runs from 1 at the top to 0 at the bottom;
        /// tests use it to tell which shelf the shop scrolled to.
        /// </summary>
        private static float Scroll(ShopView shop) => shop.FindChildComponent<ScrollRect>("ShelvesView").normalizedPosition.y;

        [Fact]
        public void DiamondPackIsGrantedSavedAndUploadedOnlyWhenPaid()
        {
            var player = GameSystemLocator.PlayerSystem;
            // Leaves a few diamonds so the price label can be checked while the player holds some.
            SetItem((int)ItemID.Diamond, 5);
            var shop = OpenShop();
            long diamonds = player.Diamond;
            int version = PlayerPrefs.GetInt("GameDataVersion", 0);
            // The pack is sold for its price whatever diamonds the player holds.
            Assert.True(shop.FindChild(DiamondShelf).GetChild(0).Find("m_btnClick/m_textPrice").gameObject.activeSelf);

            // No purchase answer has been set, so this click must change nothing and open neither
            // the success nor the disabled-purchase view.
            ClickGoods(shop, DiamondShelf, 0, "m_btnClick");
            Assert.Equal(diamonds, player.Diamond);
            Assert.Null(ModuleLocator.UI.GetView<SuccessfulPurchaseView>());
            Assert.Null(ModuleLocator.UI.GetView<DisablePurchaseView>());

            // The next purchase call reports success, so this second click grants the pack.
            StandIn.SetNextPurchaseAnswer(true);
            ClickGoods(shop, DiamondShelf, 0, "m_btnClick");
            Assert.Equal(diamonds + 100, player.Diamond);
            var success = ModuleLocator.UI.GetView<SuccessfulPurchaseView>();
            Assert.Contains("+100", Texts(success));
            Assert.Null(ModuleLocator.UI.GetView<DisablePurchaseView>());
            // Reads the protobuf save back; its package entry 2 must already equal the new diamond
            // total, so the grant was saved straight away.
            using (var file = File.OpenRead(Path.Combine(_game.DataDir, "playerData.save")))
                Assert.Equal(diamonds + 100, Serializer.Deserialize<PlayerSaveData>(file).Packages[2]);
            // The saved data version goes up by exactly one, and the file named after the user ID
            // holds that same version as its upload.
            Assert.Equal(version + 1, PlayerPrefs.GetInt("GameDataVersion", 0));
            var upload = Path.Combine(_game.DataDir, "sdk", "gamedata", player.UserID + ".version");
            Assert.Equal((version + 1).ToString(), File.ReadAllText(upload));

            Click(success, "m_btnCloseBackground");
            // The check that follows expects the success view gone once a second of game time has
            // run.
            EngineLoop.RunSeconds(1);
            Assert.Null(ModuleLocator.UI.GetView<SuccessfulPurchaseView>());
            Click(shop, "ShopTitle/m_btnClose");
            Assert.Null(ModuleLocator.UI.GetView<ShopView>());
        }

        [Fact]
        public void PaidOfflinePackRaisesTheOfflineLimitAndIsOwned()
        {
            var player = GameSystemLocator.PlayerSystem;
            var shop = OpenShop();
            var limit = shop.FindChildComponent<TextMeshProUGUI>("ShelvesView/Viewport/Content/OffLineShelf/ShelfTitle/Image/m_textMaxOffLineTime");
            // Integer division turns the minute limit into whole hours, e.g. 480 minutes gives 8
            // h; the label shows the same whole number.
            int hours = GameSystemLocator.ShopSystem.CalculateMaxOffLineTime() / 60;
            Assert.Equal($"Max offline time: {hours} h", limit.text);
            Assert.Equal("Offline Time\nLonger offline earnings.", string.Join("\n", shop.FindChild("ShelvesView/Viewport/Content/OffLineShelf/P_OffLineGoodsWidget(Clone)/imgTextBg").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text)));

            StandIn.SetNextPurchaseAnswer(true);
            Click(shop, "ShelvesView/Viewport/Content/OffLineShelf/P_OffLineGoodsWidget(Clone)/BuyButton/m_btnBuy");
            Assert.Equal(1, player.GetItemCount(804));
            // The pack adds two hours to the shown limit, and its buy button turns
            // non-interactable once owned.
            Assert.Equal($"Max offline time: {hours + 2} h", limit.text);
            Assert.False(shop.FindChildComponent<Button>("ShelvesView/Viewport/Content/OffLineShelf/P_OffLineGoodsWidget(Clone)/BuyButton/m_btnBuy").interactable);
            Assert.Contains("Offline Limit <color=#C9FFA5>+2H</color>", Texts(ModuleLocator.UI.GetView<SuccessfulPurchaseView>()));

            // Removes the granted item so later tests in the shared game start without it.
            player.RemoveItem(804, 1);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }

        [Fact]
        public void PaidStudyQueuePackAddsAResearchQueueSlot()
        {
            var player = GameSystemLocator.PlayerSystem;
            var shop = OpenShop();

            StandIn.SetNextPurchaseAnswer(true);
            Click(shop, "ShelvesView/Viewport/Content/StudyQueueShelf/P_StudyQueueGoodsWidget/BuyButton/m_btnBuy");
            Assert.Equal(1, player.GetItemCount(803));
            // After buying, the whole study queue shelf is hidden rather than its button disabled.
            Assert.False(shop.FindChild("ShelvesView/Viewport/Content/StudyQueueShelf").gameObject.activeSelf);
            Assert.Contains("Researcher <color=#C9FFA5>+1</color>", Texts(ModuleLocator.UI.GetView<SuccessfulPurchaseView>()));

            player.RemoveItem(803, 1);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }

        [Fact]
        public void EachStudyQueuePackOwnedAddsAResearchSlot()
        {
            var research = GameSystemLocator.SkillResearchSystem;
            // Three skills are started while one item 803 is owned; all three must start and fill
            // the queue.
            var skills = new[] { 1101, 1102, 1301 }.Select(research.GetSkill).ToArray();
            SetItem(803, 1);

            Assert.All(skills, skill => Assert.True(research.ResearchSkill(skill)));
            Assert.True(research.TaskQueueFull());
            // Taking the item away does not shrink a queue already running, so it stays full until
            // tasks end.
            SetItem(803, 0);
            Assert.True(research.TaskQueueFull());

            // Finishing every task at once with cost 0 empties the queue, and with no item 803 the
            // queue is no longer full.
            Assert.All(skills, skill => Assert.True(research.TryToFinishTaskImmediately(skill.ID, 0)));
            Assert.False(research.TaskQueueFull());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CashPackCostsDiamondsOrSendsThePlayerToTheDiamondShelf(bool enough)
        {
            var player = GameSystemLocator.PlayerSystem;
            var shop = OpenShop();
            // Uses the first money-shelf row in the table. With enough, diamonds equal the price
            // exactly so the buy leaves zero; otherwise the player is one short.
            var pack = Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList.First(c => c.ShelfType == ShelfType.MoneyShelf);
            SetItem((int)ItemID.Diamond, enough ? pack.DiamondPrice : pack.DiamondPrice - 1);
            long gold = player.Gold;
            int reward = GameSystemLocator.ShopSystem.GetMoneyReward(pack.GoodsId);
            Assert.True(reward > 0);

            ClickGoods(shop, MoneyShelf, 0, "m_btnClick");
            var detail = ModuleLocator.UI.GetView<GoodsDetailPurchaseView>();
            // The detail view's price text is red exactly when the player is short of diamonds.
            Assert.Equal(!enough, detail.FindChildComponent<TextMeshProUGUI>("Bg/BuyGoods/m_btnBuy/m_textPrice").color.Equals(Color.red));
            Click(detail, "Bg/BuyGoods/m_btnBuy");
            EngineLoop.RunSeconds(1);

            Assert.Null(ModuleLocator.UI.GetView<GoodsDetailPurchaseView>());
            Assert.Equal(enough ? 0 : pack.DiamondPrice - 1, player.Diamond);
            Assert.Equal(enough ? gold + reward : gold, player.Gold);
            // After a buy the shop stays at the top; when short, it scrolls to the bottom,
            // position 0.
            Assert.Equal(enough ? 1f : 0f, Scroll(shop));
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }

        [Fact]
        public void OwnedCashPacksAreUsedForTheirCash()
        {
            var player = GameSystemLocator.PlayerSystem;
            var pack = Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList.First(c => c.ShelfType == ShelfType.MoneyShelf);
            // Two owned packs; the use panel starts at a quantity of one, and one Add click raises
            // it to two.
            SetItem(pack.GoodsId, 2);
            var shop = OpenShop();
            long gold = player.Gold, diamonds = player.Diamond;

            ClickGoods(shop, MoneyShelf, 0, "m_btnClick");
            var detail = ModuleLocator.UI.GetView<GoodsDetailPurchaseView>();
            // The label text is matched exactly as the view shows it, including the spelling
            // "haved".
            Assert.Contains("haved:<color=#0CA12C>2</color>", Texts(detail));
            Click(detail, "Bg/UseGoods/ControlQuantity/Add");
            Click(detail, "Bg/UseGoods/m_btnUse");
            EngineLoop.RunSeconds(1);

            Assert.Null(ModuleLocator.UI.GetView<GoodsDetailPurchaseView>());
            Assert.Equal(0, player.GetItemCount(pack.GoodsId));
            // Using two packs pays twice the pack's money reward and spends no diamonds.
            Assert.Equal(gold + 2 * GameSystemLocator.ShopSystem.GetMoneyReward(pack.GoodsId), player.Gold);
            Assert.Equal(diamonds, player.Diamond);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }

        [Fact]
        public void DiamondsAreExchangedForSodaWhileThereAreEnough()
        {
            var player = GameSystemLocator.PlayerSystem;
            var misc = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable;
            // Exactly the diamonds one exchange needs, so one purchase leaves zero and the button
            // then turns non-interactable.
            SetItem((int)ItemID.Diamond, misc.ExchangeSodaNeedDiamond);
            long soda = player.Soda;

            Click(MainViewWithShop(), "CurrencyTopWidget/Soda/m_btnClick");
            var exchange = View("ExchangeCurrencyView");
            Assert.Contains("Buy Soda", Texts(exchange));
            Click(exchange, "ViewContent/m_btnPurchase");

            Assert.Equal(0, player.Diamond);
            Assert.Equal(soda + misc.ExchangeSodaCount, player.Soda);
            Assert.False(exchange.FindChildComponent<Button>("ViewContent/m_btnPurchase").interactable);
            Click(exchange, "m_btnTaptoClose");
            Assert.Null(View("ExchangeCurrencyView"));
        }

        [Fact]
        public void TooLittleCashToBuildAZoneLeadsThroughTheShortfallPromptToTheCashShelf()
        {
            var player = GameSystemLocator.PlayerSystem;
            MainViewWithShop();
            long gold = player.Gold;
            // Gold is zeroed for the shortfall and restored at the end so later tests keep their
            // cash.
            SetItem((int)ItemID.Gold, 0);
            ModuleLocator.UI.ShowUI<BuildZoneView>(SimulateDirector.Instance.GetZoneById(301101));
            var build = ModuleLocator.UI.GetView<BuildZoneView>();
            string cost = build.FindChildComponent<TextMeshProUGUI>("BtnBuild/Horizontal/TextCost").text;

            Click(build, "BtnBuild");
            var shortfall = ModuleLocator.UI.GetView<ItemShortfallView>();
            Assert.Contains("Not enough Cash", Texts(shortfall));
            // The build cost label must appear as one whole line of the shortfall view.
            Assert.Contains(cost, Texts(shortfall).Split('\n'));
            Assert.Equal(0, player.Gold);

            Click(shortfall, "m_btnGO");
            Assert.Null(ModuleLocator.UI.GetView<ItemShortfallView>());
            // The cash shelf sits a third of the way up the scroll range; the check allows three
            // decimal places of error.
            Assert.Equal(1f / 3, Scroll(ModuleLocator.UI.GetView<ShopView>()), 3);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            SetItem((int)ItemID.Gold, gold);
        }

        [Fact]
        public void TooFewDiamondsOnceTheShopIsOpenLeadToTheDiamondShelf()
        {
            MainViewWithShop();
            // Asks for 50 more diamonds than the player holds, so the shortfall view shows 50 as a
            // line of its own.
            GameSystemUtils.OnNotEnoughItem((int)ItemID.Diamond, (int)GameSystemLocator.PlayerSystem.Diamond + 50);
            var shortfall = ModuleLocator.UI.GetView<ItemShortfallView>();
            Assert.Contains("Not enough Diamond", Texts(shortfall));
            Assert.Contains("50", Texts(shortfall).Split('\n'));

            Click(shortfall, "m_btnGO");
            Assert.Equal(0f, Scroll(ModuleLocator.UI.GetView<ShopView>()));
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }

        [Fact]
        public void ShortOfAnItemWithoutAShopGetsANotificationThatGoesAway()
        {
            // For research points no shortfall view opens; a popup notification is shown instead,
            // and three more seconds later it has gone.
            GameSystemUtils.OnNotEnoughItem((int)ItemID.ResearchPoint, 10);
            EngineLoop.RunSeconds(1.5f);
            // Collects the text of every notification widget under the UI root, so several popups
            // are all checked.
            string Notified() => string.Join("\n", ModuleLocator.UI.UIRoot.GetComponentsInChildren<PopupNotificationWidget>()
                .Select(w => w.transform.Find("m_textNotifyContent").GetComponent<TextMeshProUGUI>().text));

            Assert.Contains("Not enough Research Points!", Notified());
            Assert.Null(ModuleLocator.UI.GetView<ItemShortfallView>());
            EngineLoop.RunSeconds(3);
            Assert.DoesNotContain("Not enough Research Points!", Notified());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MissionDiamondsAreDoubledByACompletedAd(bool watchAd)
        {
            var player = GameSystemLocator.PlayerSystem;
            // Takes the first mission whose first reward is diamonds; its count is the base that
            // the ad doubles.
            var mission = Singleton<ConfigProvider>.Instance.Tables.MissionTable.DataList.First(m => m.Rewards[0].ItemID == (int)ItemID.Diamond);
            ModuleLocator.UI.ShowUI(typeof(GameMainView).Assembly.GetType("DoubleDiamondView"), mission);
            var view = View("DoubleDiamondView");
            long diamonds = player.Diamond;

            if (watchAd)
            {
                // With no ad answer set, the ad button shows a message box saying no ad is ready,
                // and confirming it grants nothing.
                Click(view, "m_btnAD");
                var box = View("MessageBoxView");
                Assert.Contains("No ad is ready. Try again later.", Texts(box));
                Click(box, "m_imgbackground/buttonContent/m_btnYes");
                Assert.Equal(diamonds, player.Diamond);
                // The next ad reports Complete, so the second ad click pays the doubled reward.
                StandIn.SetNextAdAnswer(MaxRewardAdsReturnState.Complete);
            }
            Click(view, watchAd ? "m_btnAD" : "m_btnRefuse");
            EngineLoop.RunSeconds(2);

            // Example: a reward of 10 diamonds adds 20 after a completed ad and 10 when refused.
            Assert.Equal(diamonds + mission.Rewards[0].Count * (watchAd ? 2 : 1), player.Diamond);
            Assert.Null(View("DoubleDiamondView"));
        }
    }
}
