/*
 * Tests the game end to end through the player process: each test makes a new data folder, lets a
 * short first run create the protobuf save, edits it to a hospital level with every guide module
 * marked done, then runs the player again with a scripted list of commands. The printed output is
 * checked for the "ui" dumps, each view shown as "[name]" followed by its two-space indented
 * texts, and for messages from clicks that could not run; the save is reloaded afterwards to check
 * the resulting state. Tests share no state, so they need no collection.
 */
using System;
using System.IO;
using ProtoBuf;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Missions, hospital level, skill research, the illness catalogue and the world map's research points, run as a
    /// user runs them: a first run makes the save, the test sets the progress a player would have reached, then the
    /// user clicks through the views.
    /// </summary>
    public class ProgressTests
    {
        private const string Missions = "UP_MainMissionView/MissionContent/MainMission";
        private const string Skills = "UP_SkillResearchView/SkillCatalogue/ScrollView/Viewport/Content/";

        private static PlayerSaveData Load(string dir)
        {
            // The file is closed once protobuf-net has deserialised the save.
            using var file = File.OpenRead(Path.Combine(dir, "playerData.save"));
            return Serializer.Deserialize<PlayerSaveData>(file);
        }

        /// <summary>A player past the guides, at hospital level <paramref name="level"/>; edit adds the rest.</summary>
        private static string Player(int level, Action<PlayerSaveData, LevelData> edit)
        {
            var dir = PlayerRun.NewDataDir();
            // The first run waits five seconds and quits, which leaves playerData.save behind for
            // Load.
            PlayerRun.Run(dir, "wait 5", "quit");
            var save = Load(dir);
            // The map is chosen by MapID, so the edits land on the active map's level data.
            var map = save.LevelDatas[save.MapID];
            foreach (GuideModuleType guide in Enum.GetValues(typeof(GuideModuleType)))
                save.CompletedGuideModules.Add((int)guide);
            map.HospitalLevel = level;
            // The neighbourhood unlock level is kept equal to the hospital level.
            map.NeighborhoodUnlockLevel = level;
            edit(save, map);
            // File.Create truncates, so the edited save fully replaces the first run's.
            using (var file = File.Create(Path.Combine(dir, "playerData.save")))
                Serializer.Serialize(file, save);
            return dir;
        }

        private static MissionState Mission(LevelData map, int id)
        {
            // Returns null when the map has no mission with that id.
            return map.MissionData.MainMissions.Find(m => m.Id == id);
        }

        [Fact]
        public void ClaimedMissionsGiveTheirRewardsAndTheExpRaisesTheHospitalLevel()
        {
            var dir = Player(1, (save, map) =>
            {
                // Lines 2 and 3 at their second missions; the cash mission and the level line's are done.
                Mission(map, 20001).Claimed = Mission(map, 30001).Claimed = true;
                // 20002 keeps its starting progress, so its claim button stays inactive.
                map.MissionData.MissionLine2ID = 20002;
                map.MissionData.MissionLine3ID = 30002;
                Mission(map, 30002).Value = 1000;
                Mission(map, 90001).Value = 5;
            });

            // The first world click comes at level 1 and must fail; after the level claim and
            // closing the unlock pop-up the same click opens the world map.
            var output = PlayerRun.Run(dir, "wait 3", "click UP_GameMainView/m_btnWorld",
                "click UP_GameMainView/m_btnMission",
                "click " + Missions + "1/m_available/m_progressCount/m_btnClaim",
                "click " + Missions + "2/m_available/m_progressCount/m_btnClaim", "ui",
                "click UP_DoubleDiamondView/m_btnRefuse", "wait 3", "click UP_MainMissionView/m_btnTaptoClose",
                "click UP_GameMainView/m_goLevelTarget/m_btnClaimReward", "wait 3", "ui",
                "click UP_FeatureUnlockView/m_btnTapToClose", "wait 2", "click UP_GameMainView/m_btnWorld", "ui", "quit");

            // The world map is locked below level 2 and the incomplete mission has no claim button.
            Assert.Contains("error: m_btnWorld is not active", output);
            Assert.Contains("m_btnClaim is not active", output);
            // Refusing the doubling keeps the single +10, which the save later shows in
            // Packages[2].
            Assert.Contains("[UP_DoubleDiamondView]\n  +10", output);
            Assert.Contains("[UP_UnlockNewPatientView]\n  Lv.2\n  Flu Patient", output);
            Assert.Contains("[UP_WorldMap]", output);
            // The research lab's unlock pop-up: tapped, its icon flies to the lab button and the pop-up closes.
            Assert.Contains("[UP_FeatureUnlockView]\n  Research Lab", output);
            // Only output after the pop-up's click is searched; if that command never ran, IndexOf
            // gives -1 and Substring throws, failing the test.
            Assert.DoesNotContain("[UP_FeatureUnlockView]", output.Substring(output.IndexOf("> click UP_FeatureUnlockView")));
            var save = Load(dir);
            var map = save.LevelDatas[1];
            Assert.Equal(10, save.Packages[2]);
            Assert.True(Mission(map, 30002).Claimed);
            Assert.False(Mission(map, 20002).Claimed);
            Assert.True(Mission(map, 90001).Claimed);
            // The level line moves from 90001 to 90002 and the level exp reaches 1, lifting the
            // hospital level to 2.
            Assert.Equal(90002, map.MissionData.LevelMissionLine);
            Assert.Equal(1, map.MissionData.MissionLevelExp);
            Assert.Equal(2, map.HospitalLevel);
            Assert.Equal(2, map.NeighborhoodUnlockLevel);
        }

        [Fact]
        public void ResearchPointsBuySkillResearchThatFinishesInTimeOrAtOnceForDiamonds()
        {
            var dir = Player(2, (save, map) =>
            {
                // 25 research points and 100 of item 2 are all this player starts with.
                save.Packages[4] = 25;
                save.Packages[2] = 100;
            });
            // Research, then close, on the skill info view; reused for each skill.
            var research = new[] { "click UP_StaffSkillInfoView/Content/m_goResearch/m_btnResearch", "click UP_StaffSkillInfoView/m_btnCloseToTap" };

            // Order: research a class 1 skill, start a class 4 one, open the queue with m_btnGo,
            // finish one at once, wait 61 s so the 60 s research ends, then try class 1 again.
            var output = PlayerRun.Run(dir, "wait 3", "click UP_GameMainView/m_btnResearch",
                "click " + Skills + "m_goSkillClass1/m_gridContent1/UP_SkillResearchItemWidget(Clone)/m_btnInteract", research[0], research[1],
                "click " + Skills + "m_goSkillClass4/m_gridConten4/UP_SkillResearchItemWidget(Clone)/m_btnInteract", research[0],
                "click UP_StaffSkillInfoView/Content/m_btnGo", "ui",
                "click UP_SkillResearchQueue/Content/m_SkillInfo1/img_btnFinishBg/m_btnFinish", "wait 61",
                "click " + Skills + "m_goSkillClass1/m_gridContent1/UP_SkillResearchItemWidget(Clone)/m_btnInteract", research[0], "ui", "quit");

            // 1201 is learnt after its 60 s, 1102 goes up a level at once; the last upgrade finds too few points.
            Assert.Contains("Research queue 2/2", output);
            Assert.Contains("[UP_PopupNotificationWidget]\n  Not enough Research Points!", output);
            var save = Load(dir);
            Assert.Equal(1, save.SkillDatas[1201]);
            Assert.Equal(2, save.SkillDatas[1102]);
            Assert.Empty(save.SkillResearchTasks);
            // 25 minus 5 means 20 points went on the two researches, and what remains cannot pay
            // for the third.
            Assert.Equal(5, save.Packages[4]);
            // The instant finish is paid in diamonds, so fewer than the 100 set remain.
            Assert.True(save.Packages[2] < 100);
        }

        [Fact]
        public void IllnessDetailsShowTheStepsAndACureMilestoneGivesItsItemOnce()
        {
            // Five cures of illness 1 reach its first milestone.
            var dir = Player(2, (save, map) => save.IllnessDatas.Find(i => i.Id == 1).CuredCount = 5);
            // Clicked twice; the second time the reward has no clickable button, so it pays once.
            var reward = "click UP_IllnessDetailView/Content/m_rewards/RewardsItem0/m_btnInteract";

            var output = PlayerRun.Run(dir, "wait 3", "click UP_GameMainView/m_btnIllness", "ui",
                "click UP_IllnessResearchView/IllnessCatalogue/ScrollView/Viewport/Content/RankItem0/m_gridContent/UP_IllnessResearchItemWidget(Clone)/m_btnInteract",
                "ui", reward, reward, "quit");

            Assert.Contains("Common Cold", output);
            Assert.Contains("Step 1\n  Consultation\n  Step 2\n  Dispensing", output);
            // Milestone counts and amounts in the order the detail view prints them.
            Assert.Contains("x50\n  5\n  x10\n  20\n  x20\n  50", output);
            Assert.Contains("m_btnInteract has no button that can be clicked", output);
            var save = Load(dir);
            // ClaimRecord 1 and 1050 of item 1 show the milestone paid exactly once.
            Assert.Equal(1, save.IllnessDatas.Find(i => i.Id == 1).ClaimRecord);
            Assert.Equal(1050, save.Packages[1]);
        }

        [Fact]
        public void ResearchPointsAccrueWithTimeAndAreClaimedOnTheWorldMap()
        {
            // The last research point claim is moved 10000 seconds into the past.
            var dir = Player(2, (save, map) => save.LastedRPClaimTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 10000);

            var output = PlayerRun.Run(dir, "wait 3", "click UP_GameMainView/m_btnWorld",
                "click UP_WorldMap/m_goGetResearch/m_btnGetResearch", "ui", "click UP_OfflineEarningView/Operate/m_btnClaim", "quit");

            Assert.Contains("[UP_OfflineEarningView]\n  Research Points", output);
            // The view shows 4800 points and a rate of 20 per 30 s; claiming writes that same 4800
            // to item 4.
            Assert.Contains("  4800\n  20/30s", output);
            Assert.Equal(4800, Load(dir).Packages[4]);
        }
    }
}
