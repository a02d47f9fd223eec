using System;
using AlkaidEngine;
using GameConfig;
using Harerush.SDK.Debug;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    [Collection("Game")]
    public class ShopTests
    {
        private readonly ITestOutputHelper _out;
        public ShopTests(GameFixture fixture, ITestOutputHelper output) { _out = output; }

        private static void Click(UIBase view, string path)
        {
            view.FindChildComponent<Button>(path).onClick.Invoke();
            EngineLoop.RunFrames(2);
        }

        [Fact]
        public void Explore()
        {
            while (!GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.UnlockShop))
                GameSystemLocator.PlayerSystem.AddItem(3, 1);
            EngineLoop.RunSeconds(1);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            var main = ModuleLocator.UI.GetView<GameMainView>();
            Click(main, "m_btnShopping");
            var shop = ModuleLocator.UI.GetView<ShopView>();
            Dump(shop.transform, "");
            long d0 = GameSystemLocator.PlayerSystem.Diamond;
            Click(shop, "ShelvesView/Viewport/Content/DiamondShelf/ShelvesView/P_DiamondGoodsWidget(Clone)/m_btnClick");
            _out.WriteLine("diamonds " + d0 + " -> " + GameSystemLocator.PlayerSystem.Diamond + " top " + ModuleLocator.UI.GetTopWindow());
            StandIn.SetNextPurchaseAnswer(true);
            Click(shop, "ShelvesView/Viewport/Content/DiamondShelf/ShelvesView/P_DiamondGoodsWidget(Clone)/m_btnClick");
            _out.WriteLine("diamonds " + d0 + " -> " + GameSystemLocator.PlayerSystem.Diamond + " top " + ModuleLocator.UI.GetTopWindow());
        }

        private void Dump(Transform t, string indent)
        {
            _out.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)"));
            for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), indent + "  ");
        }
    }
}
