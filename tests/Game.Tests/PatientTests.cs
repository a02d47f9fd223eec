using System.Linq;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using GameLogic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Patients on the test world: treatment and payment, warnings, the piggy bank, the patient views and the
    /// ambient systems. Each test opens the triage desk, the GP clinic and the pharmacy (built, ribbon cut, every
    /// facility built and staff hired; the ambient test also the janitor's closet, the clinics test the second GP clinic)
    /// and waits until no earlier patient is still being treated.
    /// </summary>
    [Collection("Game")]
    public class PatientTests
    {
        private static PlayerSystem Player => GameSystemLocator.PlayerSystem;

        private static Zone Zone(int id) => SimulateDirector.Instance.GetZoneById(id);

        private static bool opened;

        private static void OpenHospital(params int[] more)
        {
            foreach (var zone in new[] { 401101, 101101, 301101 }.Concat(more).Select(Zone))
            {
                if (!zone.IsUnlocked())
                {
                    Player.AddItem(1, zone.GetBuildCost());
                    zone.TryToBuild();
                    zone.BuildingCompleteForGuide();
                    zone.OnClick();
                    Assert.True(EngineLoop.RunUntil(() => zone.FunctionTypes != null, 10));
                }
                foreach (var facility in zone.Facilities.Where(f => !f.HasBuilt()))
                {
                    facility.Upgrade(CurrencyType.Gold, 0);
                }
                foreach (var staff in zone.Staff.Where(s => !s.IsRecruited))
                {
                    Player.AddItem(1, 100000);
                    GameSystemLocator.StaffRecruitmentSystem.RecruitStaff(staff, new CandidateInfo { Rank = 1, FirstNameID = 154, FamilyNameID = 351, ApperanceID = 6 });
                }
                Assert.True(EngineLoop.RunUntil(() => zone.DTNodes.All(n => n.bValidate), 10));
            }
            // The patients its hires call in are treated (or, where a zone is missing, wait as its exception patient).
            EngineLoop.RunSeconds(opened ? 0 : 300);
            opened = true;
        }

        // A patient of the spawn data arrives at the spawn point and starts its procedure, as PatientSpawnSystem
        // spawns one that no waiting patient stands in for. Its awaits begin under the loop's own context, so they
        // resume at once as in the player (under xUnit's wrapper a new model would meet a trigger before its patient).
        private static Patient Arrive(int spawnId)
        {
            EngineLoop.Install();
            var patient = MemoryPool.Acquire<Patient>();
            patient.Init(1, ConfigProvider.Instance.Tables.PatientSpawnDataTable.Get(spawnId));
            SimulateDirector.Instance.AddPatient(patient);
            patient.SpawnToWorld(SimulateDirector.CancelToken).Forget();
            return patient;
        }

        private static T View<T>() where T : UIView => ModuleLocator.UI.GetView<T>();

        private static void Click(UIView view, string path) => EngineLoop.Click(view.transform.Find(path).gameObject);

        [Fact]
        public void PatientGoesThroughTheZonesPaysEachNodeAndLeavesCured()
        {
            OpenHospital();
            int fees = Zone(101101).GetValidateDTNodeByType(ZoneFunctionType.Consulation).GetTotalMoney()
                       + Zone(301101).GetValidateDTNodeByType(ZoneFunctionType.Dispensing).GetTotalMoney();
            Assert.True(fees > 0);
            var illness = GameSystemLocator.IllnessSystem.GetIllness(1);
            var level = Player.CurLevelData;
            long gold = Player.GetItemCount(1);
            int cured = illness.GetCuredPatientCount();
            level.CuredRecords.TryGetValue(1, out int records);
            int rewards = level.CuredRewards;
            Patient curedPatient = null;
            System.Action<Patient> onCure = p => curedPatient = p;
            GameEvent.AddEventListener(PatientEvent.OnPatientCure, onCure);

            var patient = Arrive(1);
            Assert.True(EngineLoop.RunUntil(() => patient.CurrentDTProcedure == DTProcedure.PhysicalExam, 120), patient.AIType + " " + patient.CurrentDTProcedure + " ts=" + Time.timeScale + " f=" + EngineLoop.FrameCount + " " + patient.RootTransform?.position);
            Assert.True(EngineLoop.RunUntil(() => curedPatient != null, 300), patient.AIType + " " + patient.CurrentDTProcedure + " " + patient.CurrentZone?.Id + " " + patient.RootTransform?.position + " staff " + string.Join(",", new[] { 401101, 101101, 301101 }.SelectMany(id => Zone(id).Staff).Select(s => s.AIType + ":" + s.RootTransform?.position)));
            GameEvent.RemoveEventListener(PatientEvent.OnPatientCure, onCure);

            Assert.Same(patient, curedPatient);
            Assert.Equal(gold + fees, Player.GetItemCount(1));
            Assert.Equal(cured + 1, illness.GetCuredPatientCount());
            Assert.Equal(records + 1, level.CuredRecords[1]);
            Assert.Equal(rewards + Player.MapConfig.PatientUnlockList.First(u => u.ID == 1).ItemCount, level.CuredRewards);
            Assert.True(EngineLoop.RunUntil(() => !SimulateDirector.Instance.Patients.Contains(patient), 60));
        }

        [Fact]
        public void PatientsAreTreatedInBothGpClinics()
        {
            OpenHospital(101102);
            var clinics = new System.Collections.Generic.HashSet<int>();
            var patients = Enumerable.Range(0, 2).Select(_ => Arrive(1)).ToList();
            Assert.True(EngineLoop.RunUntil(() =>
            {
                clinics.UnionWith(patients.Where(p => p.CurrentZone != null).Select(p => p.CurrentZone.Id));
                return !patients.Any(SimulateDirector.Instance.Patients.Contains);
            }, 600));
            Assert.Contains(101102, clinics);
        }

        [Fact]
        public void PatientAtAMissingZoneRaisesItsWarningAndTheDetailViewLeadsToBuildingIt()
        {
            OpenHospital();
            var zone = Zone(302101);
            var patient = Arrive(3);
            // Flu is treated by injection, which only the locked zone 302101 holds.
            Assert.True(EngineLoop.RunUntil(() => zone.ExceptionPatientDesc?.PatientObj == patient, 300));
            Assert.Equal(WarningType.LackZone, zone.ExceptionPatientDesc.WarningType);
            Assert.True(GameSystemLocator.WarningMsgSystem.HasWarningMsg(patient.UID));

            ModuleLocator.UI.ShowUI<WarningMsgDetailView>(new WarningMsgParams { WarningType = WarningType.LackZone, UserData = new object[] { zone, patient } });
            EngineLoop.RunFrames(2);
            Click(View<WarningMsgDetailView>(), "m_btnDefaultSolution");
            EngineLoop.RunFrames(2);
            Assert.Null(View<WarningMsgDetailView>());
            Assert.Same(zone, View<BuildZoneView>().UserData);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }

        [Theory]
        [InlineData(WarningType.LackFacility)]
        [InlineData(WarningType.LackStaff)]
        [InlineData(WarningType.LackFunction)]
        public void WarningDetailOfAZoneLeadsToItsUpgradeView(WarningType type)
        {
            OpenHospital();
            var zone = Zone(101101);
            object what = type == WarningType.LackFacility ? zone.Facilities[0] : zone.Staff[0];
            var function = ConfigProvider.Instance.Tables.ZoneFunctionTypeTable.Get(ZoneFunctionType.Consulation);
            ModuleLocator.UI.ShowUI<WarningMsgDetailView>(new WarningMsgParams { WarningType = type, UserData = new[] { zone, what, function } });
            EngineLoop.RunFrames(2);
            Click(View<WarningMsgDetailView>(), "m_btnDefaultSolution");
            EngineLoop.RunFrames(2);
            Assert.Same(zone, View<FacilityUpgradeView>().UserDatas[0]);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        }

        [Fact]
        public void PiggyBankFillsPastItsThresholdAndClaimingAddsTheCoin()
        {
            var level = Player.CurLevelData;
            int coin = Player.MapConfig.CuredReward;
            long coins = Player.GetItemCount(coin);
            var piggy = GameObject.Find("PiggyBank");
            int threshold = ConfigProvider.Instance.Tables.GameMisicTable.PiggyBankActiveThreshold;
            // Cures counted while away come in as (illness, count), as the offline reward sends them.
            GameEvent.Send(PatientEvent.OnPatientCure, 1, threshold + 1);
            Assert.True(level.CuredRewards > threshold);
            Assert.True(piggy.transform.Find("ClickEffect").gameObject.activeSelf);
            int rewards = level.CuredRewards;

            piggy.GetComponent<PiggyBankTrigger>().OnClick();
            EngineLoop.RunFrames(2);
            var view = View<CuredPatientRewardView>();
            Assert.Contains(rewards.ToString(), view.transform.Find("m_textTotal").GetComponent<TextMeshProUGUI>().text);
            Click(view, "m_btnClaim");
            Assert.True(EngineLoop.RunUntil(() => Player.GetItemCount(coin) == coins + rewards, 5));
            Assert.Equal(0, level.CuredRewards);
            Assert.Empty(level.CuredRecords);
            Assert.False(piggy.transform.Find("ClickEffect").gameObject.activeSelf);
            Assert.Null(View<CuredPatientRewardView>());
        }

        [Fact]
        public void NewIllnessBubbleOpensTheInfoOfItsPatientAndMarksTheIllnessWatched()
        {
            OpenHospital();
            var illness = GameSystemLocator.IllnessSystem.GetIllness(2);
            Assert.False(illness.bWatched);
            // A patient from the pool (one that left before) enters the hospital again, as a new one does.
            var patient = Arrive(2);
            Assert.True(EngineLoop.RunUntil(() => GameSystemLocator.PatientSystem.GetIllnessFollowObjectWidgetByID(2) != null, 120));
            int hp = patient.HP;
            Assert.True(EngineLoop.RunUntil(() => patient.HP < hp, 10)); // its illness's damage timer runs again
            var bubble = GameSystemLocator.PatientSystem.GetIllnessFollowObjectWidgetByID(2).BtnRectTransform;
            Assert.True(bubble.gameObject.activeInHierarchy);

            EngineLoop.Click(bubble.gameObject);
            EngineLoop.RunFrames(2);
            Assert.True(illness.bWatched);
            Assert.Null(GameSystemLocator.PatientSystem.GetIllnessFollowObjectWidgetByID(2));
            // PatientInfoView is internal to the game.
            var infoView = typeof(GameMainView).Assembly.GetType("PatientInfoView");
            var info = ModuleLocator.UI.GetView(infoView);
            Assert.Equal(2, ((Patient)info.UserData).IllnessID);
            Click(info, "m_btnTaptoClose");
            EngineLoop.RunFrames(2);
            Assert.Null(ModuleLocator.UI.GetView(infoView));
        }

        [Fact]
        public void PatientTipsShowTheLevelTargetAndTheNextPatientsSteps()
        {
            // Patients the other tests cured may have met the level goal, whose claim button hides the patient part.
            GameSystemLocator.MissionSystem.GetMissionStateByID(GameSystemLocator.MissionSystem.LevelMissionLineID).Value = 0;
            ModuleLocator.UI.ShowUI<GameMainView>();
            var main = View<GameMainView>();
            Assert.StartsWith("<color=#BDDBFF>Department Target:</color> ", main.transform.Find("m_goLevelTarget/m_textLevelTarget").GetComponent<TextMeshProUGUI>().text);
            Click(main, "m_goLevelTarget/m_goPatientInfo/m_imgPatientIcon/m_btnPatient");
            EngineLoop.RunFrames(2);
            var tips = View<PatientMainTipsView>();
            var illness = (Illness)tips.UserDatas[0];
            Assert.Equal(GameSystemLocator.IllnessSystem.GetIllness(ConfigProvider.Instance.Tables.MissionTable.Get(GameSystemLocator.MissionSystem.LevelMissionLineID, Player.CurMapID).Param1), illness);
            Assert.Equal(illness.Name, tips.transform.Find("Content/DiseaseInfo/UnLockDesc/m_textName").GetComponent<TextMeshProUGUI>().text);
            int steps = illness.Config.PhysicalExamMethod.Count + illness.Config.MedicalTestMethod.Count + illness.Config.MedicalTreatmentMethod.Count;
            for (int i = 0; i < 9; i++)
            {
                Assert.Equal(i < steps, tips.transform.Find($"Content/m_scrollDTSteps/Viewport/Content/DTStep{i}").gameObject.activeSelf);
            }
            Click(tips, "m_btnTaptoClose");
            EngineLoop.RunFrames(2);
            Assert.Null(View<PatientMainTipsView>());
        }

        [Fact]
        public void AmbientSystemsRunWhilePatientsAreTreated()
        {
            OpenHospital();
            // Litter and tiredness come at hospital level 3 (the Clean and Tired rows of the gameplay unlock table).
            int level = Player.CurLevelData.HospitalLevel;
            Player.CurLevelData.HospitalLevel = 3;
            GameSystemLocator.GameplayFeatureUnlockSystem.TryUnlock(false);
            Player.CurLevelData.HospitalLevel = level;
            var closet = Zone(501301);
            var cleaner = closet.Staff[0];
            var doctor = Zone(101101).Staff.Last(); // the one the consultation node drives
            doctor.Stamina = 5; // one consultation tires the doctor out
            var canvas = GameObject.FindWithTag("FloatingTextCanvas").transform;
            // A symptom's litter, a dialog bubble and a floating text, each seen shown and then gone.
            var shown = new GameObject[3];
            var gone = new bool[3];
            bool cleanerTired = false, rested = false, recovered = false;

            // Litter dropped in the trash bin's area piles up beside it while the janitor's closet is not built yet;
            // the clean-up guide leads to building it, and the cleaner hired then sweeps it up.
            var patients = Enumerable.Range(0, 3).Select(_ => Arrive(1)).ToList();
            Assert.True(EngineLoop.RunUntil(() => Observe() && closet.OverFlowLitterCount > 0, 120));
            // Each litter that waits for a cleaner tries the clean-up guide, as here.
            GameSystemLocator.GuideSystem.Enable = true;
            bool guided = GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.CleanUp) && EngineLoop.RunUntil(() => View<GuideDialogueView>() != null, 5);
            GameSystemLocator.GuideSystem.Enable = false;
            Assert.True(guided);
            Click(View<GuideDialogueView>(), "m_btnTaptoClose");
            Assert.Same(closet, View<BuildZoneView>().UserData);
            Assert.False(GameSystemLocator.GuideSystem.IsGuiding());
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            OpenHospital(501301);
            WorldTests.TapZone(501301);
            Assert.Same(closet, View<FacilityUpgradeView>().UserDatas[0]);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            patients.AddRange(Enumerable.Range(0, 3).Select(_ => Arrive(1)));
            Assert.True(EngineLoop.RunUntil(() => Observe() && closet.OverFlowLitterCount == 0 && recovered && cleaner.AIType == ActorAIType.Idle
                && !patients.Any(SimulateDirector.Instance.Patients.Contains), 600), $"litter {closet.OverFlowLitterCount} rested {rested} recovered {recovered} cleaner {cleaner.AIType}");
            Assert.True(gone.All(g => g), string.Join(",", gone));
            Assert.True(cleanerTired);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();

            bool Observe()
            {
                Watch(0, GameObject.Find("P_Litter_Tissue(Clone)"));
                Watch(1, GameObject.Find("UP_DialogBubbleWidget(Clone)"));
                Watch(2, canvas.Find("UP_FloatingTextWidget(Clone)")?.gameObject);
                cleanerTired |= cleaner.Stamina < cleaner.StaminaMax;
                rested |= doctor.AIType == ActorAIType.Stroll;
                recovered |= rested && doctor.Stamina == doctor.StaminaMax;
                return true;
            }

            void Watch(int i, GameObject go)
            {
                shown[i] ??= go;
                gone[i] |= shown[i] != null && !shown[i].activeSelf;
            }
        }
    }
}
