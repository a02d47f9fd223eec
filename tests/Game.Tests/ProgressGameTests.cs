/*
 * Drives the game inside this test process, shared with the other "Game" collection tests, by
 * clicking view objects and advancing the engine clock, then reads the player's state directly.
 * Each test notes the values it will change, sets the progress it needs, clicks through the views,
 * puts missions, save fields and items back, and only then asserts, so a failed assertion does not
 * leave altered state for the next test in the collection. Views the game keeps internal are found
 * by type name in the game's assembly.
 */
using System;
using AlkaidEngine;
using GameLogic;
using Harerush.SDK.AdsManager;
using Harerush.SDK.Debug;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Ad doublings, department level rewards and red dots in the shared game; each test puts back what it set.
    /// </summary>
    [Collection("Game")]
    public class ProgressGameTests
    {
        /// <summary>
        /// Read through the locator on every access rather than cached.
        /// </summary>
        private static PlayerSystem Player => GameSystemLocator.PlayerSystem;

        /// <summary>
        /// Root of the main view, the base for the paths clicked on the main screen.
        /// </summary>
        private static Transform Main => ModuleLocator.UI.GetView<GameMainView>().transform;

        /// <summary>
        /// Each click is followed by three seconds of engine time, so pop-ups, animations and
        /// delayed rewards have finished before the test reads state.
        /// </summary>
        private static void Click(Transform root, string path)
        {
            EngineLoop.Click(root.Find(path).gameObject);
            EngineLoop.RunSeconds(3);
        }

        /// <summary>Shows a view the game keeps internal and returns its root.</summary>
        private static Transform Show(string view, params object[] userDatas)
        {
            // The name is looked up without a namespace, so it must be the type's full name in the
            // game's assembly; userDatas go to the view as it opens.
            var type = typeof(GameMainView).Assembly.GetType(view);
            ModuleLocator.UI.ShowUI(type, userDatas);
            return ModuleLocator.UI.GetView(type).transform;
        }

        private static MissionState Mission(int id)
        {
            return GameSystemLocator.MissionSystem.GetMissionStateByID(id);
        }

        [Fact]
        public void AWatchedAdDoublesADiamondMissionRewardAndTheResearchPointClaim()
        {
            // The mission's progress is raised before the doubling view opens with its config, and
            // both value and claim flag are reset after the click.
            var mission = Mission(20002);
            mission.Value = 10;
            var diamonds = Player.Diamond;
            // The next ad call answers Complete, so the ad button's watched-ad path runs.
            StandIn.SetNextAdAnswer(MaxRewardAdsReturnState.Complete);
            Click(Show("DoubleDiamondView", GameSystemLocator.MissionSystem.GetMissionConfig(20002)), "m_btnAD");
            var gainedDiamonds = Player.Diamond - diamonds;
            mission.Value = 0;
            mission.Claimed = false;
            // The gained diamonds are taken back through item 2, leaving the balance as it was.
            Player.RemoveItem(2, (int)gainedDiamonds);

            // Moving the last claim 10000 seconds into the past lets points accrue; pending is
            // read before the view opens, so it is the undoubled amount.
            GameSystemLocator.SaveDataSystem.CurData.LastedRPClaimTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 10000;
            var pending = Player.GetPendingClaimResearchPoints();
            var points = Player.ResearchPoint;
            StandIn.SetNextAdAnswer(MaxRewardAdsReturnState.Complete);
            // The internal EarningType cannot be named at compile time, so its value is built by
            // reflection from the game's assembly.
            var earning = Enum.ToObject(typeof(GameMainView).Assembly.GetType("EarningType"), 0); // research points
            Click(Show("OfflineEarningView", earning), "Operate/m_btnDouble");
            var gainedPoints = Player.ResearchPoint - points;
            Player.RemoveItem(4, (int)gainedPoints);

            // Expected: 40 diamonds from the doubled mission reward, and exactly twice the pending
            // points, e.g. 2400 pending gives 4800 gained.
            Assert.Equal(40, gainedDiamonds);
            Assert.True(pending > 0);
            Assert.Equal(2 * pending, gainedPoints);
        }

        [Fact]
        public void AReachedDepartmentLevelRewardIsClaimedOnce()
        {
            var level = Player.CurLevelData.HospitalLevel;
            // Level 2 makes the level-two reward claimable; the original level is restored
            // afterwards.
            Player.CurLevelData.HospitalLevel = 2;
            var keys = Player.GetItemCount(6);

            Click(Main, "CurrencyTopWidget/HospitalLevel/m_btnClick");
            var content = ModuleLocator.UI.GetView<DepartmentLevelRewardView>().transform.Find("m_scrollReward/Viewport/Content");
            // The last row of the reward list is taken as the level-two entry.
            var levelTwo = content.GetChild(content.childCount - 1);
            Click(levelTwo, "m_btnClaim");
            // The second click must add nothing, so one claim keeps gained at 10.
            Click(levelTwo, "m_btnClaim");
            var gained = Player.GetItemCount(6) - keys;
            var claimed = Player.IsLevelRewardClaimed(1);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            Player.CurLevelData.HospitalLevel = level;
            // Setting 0 drops every reward claim record, not only the one this test made.
            Player.CurLevelData.LevelRewardRecords = 0;
            Player.RemoveItem(6, (int)gained);

            Assert.True(claimed);
            Assert.Equal(10, gained);
        }

        [Fact]
        public void AClaimableMissionOrCureMilestoneShowsItsRedDotUntilClaimed()
        {
            // Mission 10001's progress and five cures of illness 1 make a mission and a cure
            // milestone claimable, so both red dots should be lit.
            Mission(10001).Value = 2;
            var illness = GameSystemLocator.SaveDataSystem.CurData.IllnessDatas.Find(i => i.Id == 1);
            illness.CuredCount = 5;
            var gold = Player.Gold;
            var missionDot = Main.Find("m_btnMission/m_goRedDot").gameObject;
            var illnessDot = Main.Find("m_btnIllness/m_goRedDot").gameObject;

            // The catalogue is opened and closed once, and the dots are sampled only after that
            // round trip.
            Click(Main, "m_btnIllness");
            var catalogue = ModuleLocator.UI.GetView<IllnessResearchView>().transform;
            Click(catalogue, "m_btnTaptoClose");
            var dotsBefore = (missionDot.activeSelf, illnessDot.activeSelf);
            Click(Main, "m_btnIllness");
            catalogue = ModuleLocator.UI.GetView<IllnessResearchView>().transform;
            // The first illness entry opens its detail view, whose first milestone reward is then
            // claimed.
            Click(catalogue, "IllnessCatalogue/ScrollView/Viewport/Content/RankItem0/m_gridContent/UP_IllnessResearchItemWidget(Clone)/m_btnInteract");
            Click(ModuleLocator.UI.GetView<IllnessDetailView>().transform, "Content/m_rewards/RewardsItem0/m_btnInteract");
            Click(ModuleLocator.UI.GetView<IllnessDetailView>().transform, "m_btnTaptoClose");
            Click(catalogue, "m_btnTaptoClose");
            var illnessDotAfter = illnessDot.activeSelf;
            Click(Main, "m_btnMission");
            Click(ModuleLocator.UI.GetView<MainMissionView>().transform, "MissionContent/MainMission0/m_available/m_progressCount/m_btnClaim");
            Click(ModuleLocator.UI.GetView<MainMissionView>().transform, "m_btnTaptoClose");
            var missionDotAfter = missionDot.activeSelf;
            // Gold gained covers both claims together and must come to 250.
            var gained = Player.Gold - gold;

            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            Mission(10001).Value = 0;
            Mission(10001).Claimed = false;
            // The first mission line is set back to 10001 in case the claim moved it on.
            GameSystemLocator.SaveDataSystem.CurData.LevelDatas[1].MissionData.MissionLine1ID = 10001;
            illness.CuredCount = 0;
            illness.ClaimRecord = 0;
            Player.RemoveItem(1, (int)gained);

            Assert.Equal((true, true), dotsBefore);
            Assert.False(illnessDotAfter);
            Assert.False(missionDotAfter);
            Assert.Equal(250, gained);
        }
    }
}
