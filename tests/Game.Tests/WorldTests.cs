/*
 * Runs against the world that TestWorld builds for the shared game. Zone reads live zones from
 * SimulateDirector, and TapZone clicks them through the camera, as a player's tap does. Click taps
 * a button by path and lets two frames pass. SetItem overwrites an item count. Most tests close
 * their views at the end, and some restore gold, because the game and its save persist across
 * tests.
 */
using System.Linq;
using AlkaidEngine;
using GameLogic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The world's jobs on the shared game (TestWorld): the world build, zones, facilities and staff.</summary>
    [Collection("Game")]
    public class WorldTests
    {
        private static PlayerSystem Player => GameSystemLocator.PlayerSystem;

        private static Zone Zone(int id) => SimulateDirector.Instance.GetZoneById(id);

        // A tap on the zone in the 3D view, through the game's click raycast.
        internal static void TapZone(int id)
        {
            // Projects the zone root to screen space and sends it as a click event. The two frames
            // let the raycast run and the view open.
            var screen = GameSystemLocator.CameraSystem.Camera.WorldToScreenPoint(Zone(id).SceneRoot.transform.position);
            GameEvent.Send(InputEvent.OnMouseClick, screen);
            EngineLoop.RunFrames(2);
        }

        private static T View<T>() where T : UIView => ModuleLocator.UI.GetView<T>();

        private static void Click<T>(string path) where T : UIView
        {
            // Looks the path up under the view's rectTransform, so it throws if the view is
            // closed.
            EngineLoop.Click(View<T>().rectTransform.Find(path).gameObject);
            EngineLoop.RunFrames(2);
        }

        private static void SetItem(int id, long count)
        {
            // Removes the whole count and adds the new one. Both counts are cast to int, so values
            // above int.MaxValue would not survive.
            Player.RemoveItem(id, (int)Player.GetItemCount(id));
            Player.AddItem(id, (int)count);
        }

        [Fact]
        public void WorldBuildGivesEachZoneItsStateWithItsFacilitiesAndStaff()
        {
            Assert.Equal(ZoneState.E_Unlocked, Zone(401101).ZoneState);
            Assert.Equal(ZoneState.E_Unlocked, Zone(501101).ZoneState);
            // Zone 302101 stays locked below hospital level 3 and can be unlocked from level 3 on.
            Assert.Equal(Player.HospitalLevel < 3 ? ZoneState.E_Locked : ZoneState.E_CanUnlock, Zone(302101).ZoneState);
            var desk = SimulateDirector.Instance.GetFacilityById(40110101);
            Assert.NotNull(desk.FacilityGo);
            var nurse = Zone(401101).GetStaffByIndex(0);
            Assert.True(nurse.IsRecruited);
            Assert.NotNull(nurse.RootTransform);
            // Matches TestWorld, where only the first triage nurse starts recruited.
            Assert.False(Zone(401101).GetStaffByIndex(1).IsRecruited);
            Assert.Contains(401101, Player.CurLevelData.Zones.Keys);
        }

        [Fact]
        public void ALockedZoneCannotBeBuilt()
        {
            TapZone(302101);
            Assert.Null(View<BuildZoneView>());
        }

        [Fact]
        public void BuildingAZoneWithTooLittleGoldPromptsAndChangesNothing()
        {
            var gold = Player.Gold;
            // Only 10 gold: the build must show a prompt and change nothing, and the old gold is
            // put back at the end.
            SetItem(1, 10);
            TapZone(101102);
            Click<BuildZoneView>("BtnBuild");

            Assert.Equal(10, Player.Gold);
            Assert.Equal(ZoneState.E_CanUnlock, Zone(101102).ZoneState);
            Assert.DoesNotContain(101102, Player.GetBuildingTask().Keys);
            Assert.Contains(ModuleLocator.UI.UIRoot.GetComponentsInChildren<TextMeshProUGUI>(), t => t.text == "Not enough Cash!");
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            SetItem(1, gold);
        }

        [Fact]
        public void BuildSpeedUpAndCutTheRibbonOfAZone()
        {
            var zone = Zone(101102);
            SetItem(1, 100000);
            SetItem(2, 1000);
            TapZone(101102);
            var cost = zone.GetBuildCost();
            Click<BuildZoneView>("BtnBuild");

            Assert.Equal(300, cost); // 300 at a fix of 10, not raised by half a step
            Assert.Equal(100000 - cost, Player.Gold);
            Assert.Equal(ZoneState.E_Building, zone.ZoneState);
            // The build task stores its end timestamp, which must be 59 to 60 s ahead.
            Assert.InRange(Player.GetBuildingTask()[101102] - TimeUtil.GetCurrentTimestampInSeconds(), 59, 60);
            Assert.Null(View<BuildZoneView>());

            TapZone(101102);
            Click<SpeedupBuildZoneView>("BtnLevelUp");
            // A speed-up covering at most 61 s of build time costs between 1 and 61 × the unit
            // cost + 1 diamonds.
            Assert.InRange(Player.Diamond, 1000 - 61 * GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.SpeedingupBuildUnitCost - 1, 999);
            Assert.Equal(ZoneState.E_PendingRibbonCutting, zone.ZoneState);

            // Folding the level into one number (exp + level × 1000) makes a level-up that resets
            // exp still count as a rise, provided a level never holds 1000 exp.
            var exp = Player.CurLevelData.HospitalExp + Player.HospitalLevel * 1000;
            TapZone(101102);
            // The second tap cuts the ribbon, and its 2 s animation must end before the zone
            // counts as unlocked.
            EngineLoop.RunSeconds(2);
            Assert.Equal(ZoneState.E_Unlocked, zone.ZoneState);
            Assert.Equal(1, Player.GetZoneLevel(101102));
            Assert.Equal(1, Player.GetFacilityLevel(10110201));
            Assert.True(Player.CurLevelData.HospitalExp + Player.HospitalLevel * 1000 > exp);
        }
    
        // Selects the facility's item in the open FacilityUpgradeView, then taps the level-up button.
        private static void LevelUp(int facilityId)
        {
            // The item widgets are private. First throws InvalidOperationException when no widget
            // shows the facility, which the locked-facility test relies on.
            var items = (System.Collections.Generic.List<FacilityItemWidget>)typeof(FacilityUpgradeView)
                .GetField("_itemWidgets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(View<FacilityUpgradeView>());
            EngineLoop.Click(items.First(i => i.Facility.Id == facilityId).rectTransform.Find("BtnSelect").gameObject);
            Click<FacilityUpgradeView>("FacilityViewCanvas/UpgradeDesc/BtnLevelUp");
        }

        [Fact]
        public void BuildAndUpgradeFacilitiesUnderTheirConditions()
        {
            var zone = Zone(101101);
            var chair = SimulateDirector.Instance.GetFacilityById(10110102);
            var locked = SimulateDirector.Instance.GetFacilityById(10110103);
            SetItem(1, 100000);
            TapZone(101101);
            var (level, exp) = (chair.Level, zone.Exp);
            var (_, cost) = chair.GetUpgradeCostInfo();
            LevelUp(10110102);

            Assert.Equal(level + 1, chair.Level);
            Assert.Equal(level + 1, Player.GetFacilityLevel(10110102));
            Assert.Equal(100000 - cost, Player.Gold);
            // The zone's exp must either rise by one or be back at 0.
            Assert.True(zone.Exp == exp + 1 || zone.Exp == 0);

            Assert.True(locked.IsBuildLocked());
            Assert.Throws<System.InvalidOperationException>(() => LevelUp(10110103)); // its item is hidden
            Assert.Equal(0, locked.Level);
            Assert.Equal(100000 - cost, Player.Gold);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }

        [Fact]
        public void RankUpAZoneGivesItsFacilitiesAndHospitalExp()
        {
            var zone = Zone(401101);
            SetItem(1, 100000);
            TapZone(401101);
            // Upgrades whichever of the first two triage facilities is still below level 3, up to
            // 50 times, until zone exp is full.
            for (var i = 0; i < 50 && zone.Exp < zone.MaxExp; i++)
                LevelUp(new[] { 40110101, 40110102 }.First(id => SimulateDirector.Instance.GetFacilityById(id).Level < 3));
            var (level, hospitalExp, hospitalLevel) = (zone.Level, Player.CurLevelData.HospitalExp, Player.HospitalLevel);
            Click<FacilityUpgradeView>("FacilityViewCanvas/ZoneDesc/ZoneUpgradeBtn");

            Assert.Equal(level + 1, zone.Level);
            Assert.Equal(level + 1, Player.GetZoneLevel(401101));
            // Ranking up must bring the third triage facility to level 1.
            Assert.Equal(1, SimulateDirector.Instance.GetFacilityById(40110103).Level);
            Assert.True(Player.CurLevelData.HospitalExp > hospitalExp || Player.HospitalLevel > hospitalLevel);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }
    
        // Opens the staff tab of the zone's FacilityUpgradeView and taps the staff member's slot.
        private static void OpenStaff(int zoneId, int index)
        {
            TapZone(zoneId);
            // Switches to the staff tab, then reads its private slot widgets to find the slot with
            // the given index.
            View<FacilityUpgradeView>().rectTransform.Find("ToggleGroup/m_staffToggle").GetComponent<Toggle>().isOn = true;
            var slots = (System.Collections.Generic.List<RecruitmentItemWidget>)typeof(FacilityUpgradeView)
                .GetField("_recruitmentItemWidgets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(View<FacilityUpgradeView>());
            EngineLoop.Click(slots.First(w => w.StaffInst.Index == index).rectTransform.Find("m_btnClick").gameObject);
            EngineLoop.RunFrames(2);
        }

        [Fact]
        public void RecruitStaffFromCandidatesRefreshedThroughAnAd()
        {
            SetItem(1, 100000);
            OpenStaff(401101, 1);
            Click<FacilityUpgradeView>("StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate");
            var recruitment = GameSystemLocator.StaffRecruitmentSystem;
            // Opening recruitment must offer three triage nurses whose names are resolved, with no
            // raw "name_" keys.
            var offered = recruitment.GetCandidatesList(GameConfig.StaffType.TriageNurse).CandidateInfos.ToList();
            Assert.Equal(3, offered.Count);
            Assert.DoesNotContain(Names(), name => name.Contains("name_"));

            Click<CandidatesView>("img_PopupBg/StaffContent/m_btnRefresh");
            // A refresh with no ad answer set leaves the candidates unchanged. Only the refresh
            // after a completed ad replaces them.
            Assert.Equal(offered, recruitment.GetCandidatesList(GameConfig.StaffType.TriageNurse).CandidateInfos);
            Harerush.SDK.Debug.StandIn.SetNextAdAnswer(Harerush.SDK.AdsManager.MaxRewardAdsReturnState.Complete);
            Click<CandidatesView>("img_PopupBg/StaffContent/m_btnRefresh");
            EngineLoop.RunSeconds(0.5f); // the cards turn one by one
            var candidate = recruitment.GetCandidatesList(GameConfig.StaffType.TriageNurse).CandidateInfos[0];
            Assert.DoesNotContain(candidate, offered);
            Assert.DoesNotContain(Names(), name => name.Contains("name_"));

            string price = View<CandidatesView>().rectTransform.Find("img_PopupBg/StaffContent/Content/m_StaffInfo_0/m_btnHire/m_textCount").GetComponent<TextMeshProUGUI>().text;
            Click<CandidatesView>("img_PopupBg/StaffContent/Content/m_StaffInfo_0/m_btnHire");
            Assert.Null(View<CandidatesView>());
            // The hire button's label is "x" followed by the gold the hire cost.
            Assert.Equal(price, "x" + (100000 - Player.Gold));
            var saved = Player.CurLevelData.Zones[401101].StaffDatas[1];
            Assert.Equal(candidate.FirstNameID, saved.FirstNameID);
            Assert.True(Zone(401101).GetStaffByIndex(1).IsRecruited);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();

            // The candidates' names as the cards show them.
            System.Collections.Generic.IEnumerable<string> Names() => Enumerable.Range(0, 3)
                .Select(i => View<CandidatesView>().rectTransform.Find($"img_PopupBg/StaffContent/Content/m_StaffInfo_{i}/m_textName").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void TheToiletsOpenTheirViewWithTheirStaffSlot()
        {
            OpenStaff(501101, 0);
            Assert.NotNull(View<FacilityUpgradeView>());
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }

        [Fact]
        public void TrainStaffUntilPromotedForHospitalExp()
        {
            var nurse = Zone(401101).GetStaffByIndex(0);
            SetItem(1, 100000);
            OpenStaff(401101, 0);
            var level = nurse.Level;
            // Trains while the operate button is in training mode, at most 50 times. Each training
            // must cost gold and add exactly the training config's exp.
            for (var i = 0; i < 50 && nurse.GetOperateType() == StaffOperateType.Training; i++)
            {
                var (gold, exp) = (Player.Gold, nurse.Exp);
                Click<FacilityUpgradeView>("StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate");
                Assert.True(Player.Gold < gold);
                Assert.Equal(exp + nurse.TrainingConfig.AddExpByTranning, nurse.Exp);
            }
            var hospital = Player.CurLevelData.HospitalExp + Player.HospitalLevel * 1000;
            Click<FacilityUpgradeView>("StaffViewCanvas/StaffDesc/BtnPromote");

            Assert.Equal(level + 1, nurse.Level);
            Assert.Equal(0, nurse.Exp);
            Assert.True(Player.CurLevelData.HospitalExp + Player.HospitalLevel * 1000 > hospital);
            Assert.NotNull(View<StaffPromoteView>());
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }
    
        [Fact]
        public void TeachASkillOverTimeAndFinishItWithDiamonds()
        {
            var nurse = Zone(401101).GetStaffByIndex(0);
            var training = GameSystemLocator.StaffTrainingSystem;
            SetItem(1, 100000);
            // Brings the nurse to level 2 directly through the training system, where each round
            // either trains or promotes.
            for (var i = 0; i < 50 && nurse.Level < 2; i++)
                Assert.True(training.TrainStaff(nurse) || training.Promote(nurse));
            SetItem(2, 1000);
            OpenStaff(401101, 0);
            var learned = nurse.Skills.Count;
            // Slot m_SkillInfo{learned} is the first unlearned one. Here, "learned" is the number
            // of skills the nurse already has.
            Click<FacilityUpgradeView>($"StaffViewCanvas/StaffDesc/Skills/m_SkillInfo{learned}/m_btnClick");
            // Inactive buttons are included in the search for the interact button.
            EngineLoop.Click(View<SkillTrainingListView>().rectTransform.GetComponentsInChildren<Button>(true).First(b => b.name == "m_btnInteract").gameObject);
            EngineLoop.RunFrames(2);
            Click<StaffSkillInfoView>("Content/m_goResearch/m_btnResearch");

            Assert.Null(View<SkillTrainingListView>());
            Assert.True(Player.Gold < 100000);
            Assert.Single(GameSystemLocator.SaveDataSystem.CurData.SkillTrainingTasks);
            // The remaining time must drop after 5 s of game time.
            var (_, skillId, remain) = training.GetLearningTaskState(nurse, 0);
            EngineLoop.RunSeconds(5);
            Assert.True(training.GetLearningTaskState(nurse, 0).remainTime < remain);

            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            ModuleLocator.UI.ShowUI<StaffTrainingQueueView>();
            EngineLoop.RunFrames(2);
            // The first queue entry is finished with diamonds, which must teach the skill, save it
            // and clear the task list.
            Click<StaffTrainingQueueView>("Content/m_DoctorInfo0/FinishBg/m_btnDiamond");
            Assert.True(Player.Diamond < 1000);
            Assert.Equal(learned + 1, nurse.Skills.Count);
            Assert.Contains(skillId, Player.CurLevelData.Zones[401101].StaffDatas[0].SkillIDLists);
            Assert.Empty(GameSystemLocator.SaveDataSystem.CurData.SkillTrainingTasks);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }
    }
}
