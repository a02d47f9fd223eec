using System.Reflection;
using AlkaidEngine;
using Harerush.SDK.AdsManager;
using Harerush.SDK.Debug;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The time rewards whose claim needs a completed ad, in the shared game.
    /// </summary>
    [Collection("Game")]
    public class TimeRewardGameTests
    {
        private static Transform Find<T>(string path) where T : UIView
        {
            return ModuleLocator.UI.GetView<T>().transform.Find(path);
        }

        private static void Click<T>(string path) where T : UIView
        {
            Find<T>(path).GetComponent<Button>().onClick.Invoke();
        }

        private static long Item(int id)
        {
            return GameSystemLocator.PlayerSystem.GetItemCount(id);
        }

        private static Button PopButton(string icon)
        {
            foreach (var button in Find<GameMainView>("CycleEventPopButtonWidget").GetComponentsInChildren<Button>())
            {
                if (button.image.sprite?.name == icon)
                    return button;
            }
            return null;
        }

        [Fact]
        public void OfflineEarningsAreDoubledByACompletedAd()
        {
            // The offer waits for any running guide; this test's player is past it while coming back.
            var active = typeof(GuideSystem).GetField("_curActiveStrongGuideModule", BindingFlags.NonPublic | BindingFlags.Instance);
            var guide = active.GetValue(GameSystemLocator.GuideSystem);
            active.SetValue(GameSystemLocator.GuideSystem, null);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            EngineLoop.SendApplicationPause(true);
            GameSystemLocator.SaveDataSystem.CurData.GameLastSaveTime -= 30;
            EngineLoop.SendApplicationPause(false);
            var shown = EngineLoop.RunUntil(() => ModuleLocator.UI.GetView<OfflineEarningView>() != null, 5f);
            active.SetValue(GameSystemLocator.GuideSystem, guide);
            Assert.True(shown);
            var offered = long.Parse(Find<OfflineEarningView>("ResearchContent/m_textAccumulatedPoint").GetComponent<TextMeshProUGUI>().text.TrimStart('+'));
            var gold = Item(1);

            StandIn.SetNextAdAnswer(MaxRewardAdsReturnState.Complete);
            Click<OfflineEarningView>("Operate/m_btnDouble");
            EngineLoop.RunSeconds(5);

            Assert.True(offered > 0);
            Assert.Equal(gold + 2 * offered, Item(1));
            Assert.Null(ModuleLocator.UI.GetView<OfflineEarningView>());
            Assert.Equal(0, GameSystemLocator.SaveDataSystem.CurData.TotalOfflineTime);
        }

        [Fact]
        public void SodaSaleIsClaimedWithACompletedAd()
        {
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            GameSystemLocator.PlayerSystem.AddItem(7, 5); // at the limit, so none regenerates meanwhile
            Assert.True(EngineLoop.RunUntil(() => PopButton("icon_cycle_event_2") != null, 120f));
            PopButton("icon_cycle_event_2").onClick.Invoke();
            EngineLoop.RunFrames(1);
            var soda = Item(7);

            StandIn.SetNextAdAnswer(MaxRewardAdsReturnState.Complete);
            Click<CycleEventDetailView>("m_btnAD");
            EngineLoop.RunSeconds(2);

            Assert.Equal(soda + 2, Item(7));
            Assert.Null(ModuleLocator.UI.GetView<CycleEventDetailView>());
        }
    }
}
