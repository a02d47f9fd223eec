/*
 * Drives the already running shared game through its UI. Each test closes every view but the main
 * one, clicks objects by path under a view, and advances time with EngineLoop. Before each ad
 * click it sets StandIn's next answer to Complete. It then checks item counts through
 * PlayerSystem, with item 1 as gold and item 7 as soda, and checks which views are still open.
 */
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
            // The path is relative to the view's root. A view that is not open makes GetView
            // return null, and the access throws.
            return ModuleLocator.UI.GetView<T>().transform.Find(path);
        }

        private static void Click<T>(string path) where T : UIView
        {
            // Goes through Find, so the view must be open and the path must exist.
            EngineLoop.Click(Find<T>(path).gameObject);
        }

        private static long Item(int id)
        {
            return GameSystemLocator.PlayerSystem.GetItemCount(id);
        }

        private static Button PopButton(string icon)
        {
            // Picks a pop button by its sprite name. It returns null while no such button shows,
            // which lets RunUntil poll for it.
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
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            // Moving the last save time back between pause and resume makes the resume find time
            // away and open OfflineEarningView, which gets up to 5 s to appear.
            EngineLoop.SendApplicationPause(true);
            GameSystemLocator.SaveDataSystem.CurData.GameLastSaveTime -= 30;
            EngineLoop.SendApplicationPause(false);
            Assert.True(EngineLoop.RunUntil(() => ModuleLocator.UI.GetView<OfflineEarningView>() != null, 5f));
            // The offer is read from its label with the leading '+' removed.
            var offered = long.Parse(Find<OfflineEarningView>("ResearchContent/m_textAccumulatedPoint").GetComponent<TextMeshProUGUI>().text.TrimStart('+'));
            var gold = Item(1);

            // The double button shows an ad, and a completed ad must credit twice the offer, close
            // the view and clear the stored offline time.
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
            // The soda sale pop button may take up to 120 s to come up.
            Assert.True(EngineLoop.RunUntil(() => PopButton("icon_cycle_event_2") != null, 120f));
            EngineLoop.Click(PopButton("icon_cycle_event_2").gameObject);
            EngineLoop.RunFrames(1);
            var soda = Item(7);

            StandIn.SetNextAdAnswer(MaxRewardAdsReturnState.Complete);
            Click<CycleEventDetailView>("m_btnAD");
            EngineLoop.RunSeconds(2);

            // A completed ad on the sale gives exactly 2 soda and closes the detail view.
            Assert.Equal(soda + 2, Item(7));
            Assert.Null(ModuleLocator.UI.GetView<CycleEventDetailView>());
        }

        [Fact]
        public void StaffDevelopmentProjectRaisesAStaffRankWithASkillFreeTheFirstTime()
        {
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            // Waits up to 150 s for the staff development project's pop button.
            Assert.True(EngineLoop.RunUntil(() => PopButton("icon_cycle_event_3") != null, 150f));
            // Until its guide is done, the project on map 1 picks the first staff member of the triage zone.
            var staff = SimulateDirector.Instance.GetZoneById(401101).Staff[0];
            var rank = staff.Rank;
            EngineLoop.Click(PopButton("icon_cycle_event_3").gameObject);
            EngineLoop.RunFrames(1);
            // The skill offered is read from the event system after the view has opened.
            var skill = GameSystemLocator.CycleEventSystem.DevelopmentProjectAuxData.skill;

            Click<CycleSkillTrainView>("PanelCanvasGroup/m_btnADClaim");
            EngineLoop.RunSeconds(3);
            // Tapping the result view closes it after the 3 s reveal.
            Click<CycleSkillTrainView>("ResultView/StaffViewCanvas");
            EngineLoop.RunFrames(1);

            Assert.Equal(rank + 1, staff.Rank);
            Assert.Same(skill, staff.Skills[0]);
            // The claim must also set flag 32 in the event mask.
            Assert.True(GameSystemLocator.SaveDataSystem.CheckEventMask(32));
            Assert.Null(ModuleLocator.UI.GetView<CycleSkillTrainView>());
        }

        [Fact]
        public void ASodaStartsTheZoneRapidResponseModeForItsDuration()
        {
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            var zone = SimulateDirector.Instance.GetZoneById(401101);
            // Waits until the triage zone is out of the mode and the mode can be started again, so
            // the button's click has an effect.
            Assert.True(EngineLoop.RunUntil(() => !zone.RapidResponseMode && zone.IsRapidResponseModeAvailable(), 60f));
            GameSystemLocator.PlayerSystem.AddItem(7, 5); // at the limit, so none regenerates meanwhile
            var soda = Item(7);
            ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone);
            EngineLoop.RunFrames(1);

            Click<FacilityUpgradeView>("m_widgetRapidResponseMode/m_btnRapidResponseMode");
            // After 10.5 s the countdown must read 00:19, and 20 s later the mode must have ended.
            EngineLoop.RunSeconds(10.5f);

            Assert.Equal(soda - 1, Item(7));
            Assert.True(zone.RapidResponseMode);
            Assert.Equal("00:19", Find<FacilityUpgradeView>("m_widgetRapidResponseMode/m_canvasGroupCountDown/m_textDurationCountDown").GetComponent<TextMeshProUGUI>().text);
            Assert.NotEqual(0, GameSystemLocator.PlayerSystem.GetRapidResponseModeExpireTime(zone.Id));
            EngineLoop.RunSeconds(20);
            Assert.False(zone.RapidResponseMode);
            // The background tap closes the view so that later tests start clean.
            Click<FacilityUpgradeView>("BtnRaycastBg");
        }
    }
}
