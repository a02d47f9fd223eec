using System;
using System.IO;
using ProtoBuf;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What time brings, run as a user runs it: offline earnings, other departments' idle gains, cycle
    /// events and soda. A first run makes the player; the save is then prepared as a returning player's
    /// (tutorial done) and, where time must pass away from the game, its timestamps are moved back.
    /// </summary>
    public class TimeRewardTests
    {
        private const string PopButton = "click UP_GameMainView/CycleEventPopButtonWidget/CycleEventGo";

        private static string Block(string output, string command, int nth = 0)
        {
            var block = output.Split("> " + command + "\n")[nth + 1];
            var end = block.IndexOf("\n> ");
            return end < 0 ? block : block.Substring(0, end);
        }

        private static PlayerSaveData ReadSave(string dir)
        {
            using var file = File.OpenRead(Path.Combine(dir, "playerData.save"));
            return Serializer.Deserialize<PlayerSaveData>(file);
        }

        private static string ReturningPlayer(Action<PlayerSaveData> edit = null)
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.Run(dir, "wait 5", "quit");
            var save = ReadSave(dir);
            for (var guide = 1; guide <= 26; guide++)
                save.CompletedGuideModules.Add(guide);
            edit?.Invoke(save);
            using var file = File.Create(Path.Combine(dir, "playerData.save"));
            Serializer.Serialize(file, save);
            return dir;
        }

        [Theory]
        [InlineData(30, 900)]   // idle gains 60 × 30 min × rate 0.5 / interval 60, whole, × 60
        [InlineData(600, 7200)] // capped at 120 min + 120 min from the starting offline-time item (800): 240 min
        [InlineData(1, 0)]      // under the 3-minute minimum: no offer
        public void OfflineEarningsAreOfferedOnTheNextLaunchAndClaimed(int minutesAway, int gold)
        {
            var dir = ReturningPlayer(save => save.GameLastSaveTime -= minutesAway);
            var before = ReadSave(dir).Packages[1];

            var output = PlayerRun.Run(dir, "wait 5", "ui", "click UP_OfflineEarningView/Operate/m_btnClaim", "wait 5", "ui", "quit");

            var offer = Block(output, "ui");
            Assert.Equal(gold > 0, offer.Contains("[UP_OfflineEarningView]"));
            if (gold > 0)
                Assert.Contains("+" + gold + "\n", offer + "\n");
            if (minutesAway > 240)
                Assert.Contains("04:00:00", offer);
            Assert.DoesNotContain("[UP_OfflineEarningView]", Block(output, "ui", 1));
            var save = ReadSave(dir);
            Assert.Equal(before + gold, save.Packages[1]);
            Assert.Equal(0, save.TotalOfflineTime);
        }

        [Fact]
        public void OtherDepartmentsPayTheirIdleGainsEveryInterval()
        {
            var dir = ReturningPlayer(save => save.LevelDatas.Add(2, new LevelData { MapID = 2, HospitalLevel = 1, NeighborhoodUnlockLevel = 1, MissionData = new MissionModuleData() }));
            var before = ReadSave(dir).Packages[1];

            var output = PlayerRun.Run(dir, "wait 30", "ui", "wait 33", "ui", "wait 65", "quit");

            Assert.DoesNotContain("[UP_LevelIdleGainsView]", Block(output, "ui"));
            Assert.Contains("[UP_LevelIdleGainsView]\n  60", Block(output, "ui", 1));
            Assert.Contains("  " + (before + 60) + "\n", Block(output, "ui", 1));
            var save = ReadSave(dir);
            Assert.Equal(2, save.MapID);
            Assert.Equal(before + 120, save.Packages[1]);
            Assert.Equal(120, save.LevelDatas[1].TotalOnlineTime);
        }

        [Fact]
        public void CycleEventsComeUpWhenDueAndAreClaimedOrRefused()
        {
            var dir = ReturningPlayer();
            var before = ReadSave(dir);

            var output = PlayerRun.Run(dir,
                "wait 20", PopButton + "0/m_btnClick", "ui",
                "wait 15", PopButton + "0/m_btnClick", "wait 1", "ui",
                "click UP_CycleEventDetailView/m_btnAD", "wait 5", "ui",
                "wait 30", PopButton + "1/m_btnClick", "wait 1", "ui",
                "click UP_CycleEventDetailView/m_btnAD", "wait 1", "ui",
                "click UP_CycleEventDetailView/m_btnRefuse", "wait 1", "ui", "quit");

            // Government subsidy after its 30 s; the first claim needs no ad.
            Assert.DoesNotContain("[UP_CycleEventDetailView]", Block(output, "ui"));
            Assert.Contains("[UP_CycleEventDetailView]\n  Government Subsidy", Block(output, "ui", 1));
            Assert.Contains("+300", Block(output, "ui", 1));
            Assert.DoesNotContain("[UP_CycleEventDetailView]", Block(output, "ui", 2));
            Assert.Contains("  " + (before.Packages[1] + 300) + "\n", Block(output, "ui", 2));
            // Soda sale after its 60 s; no ad is ready, so nothing is given; refusing only ends it.
            Assert.Contains("[UP_CycleEventDetailView]\n  Soda Sale", Block(output, "ui", 3));
            Assert.Contains("No ad is ready", Block(output, "ui", 4));
            Assert.DoesNotContain("[UP_CycleEventDetailView]", Block(output, "ui", 5));
            var save = ReadSave(dir);
            Assert.Equal(before.Packages[1] + 300, save.Packages[1]);
            Assert.Equal(before.Packages[7], save.Packages[7]);
            Assert.Equal(16, save.EventMask & 16);
            Assert.NotEqual(0, save.CycleEvents[1].EnterCycleTime);
            Assert.Equal(0, save.CycleEvents[2].EnterCycleTime);
            Assert.NotEqual(0, save.CycleEvents[2].LastedTriggerTimeInCycle);
        }

        [Theory]
        [InlineData(0, "3/5")]
        [InlineData(600, "5/5")]  // two 5-minute regenerations
        [InlineData(3000, "5/5")] // ten would be due; it stops at the limit
        public void SodaRegeneratesUpToItsLimit(int secondsAway, string shown)
        {
            var dir = ReturningPlayer(save => save.AutoRegenTimeStamps[1] -= secondsAway);

            var output = PlayerRun.Run(dir, "wait 3", "ui", "quit");

            Assert.Contains("  " + shown + "\n", Block(output, "ui"));
            Assert.Equal(int.Parse(shown.Substring(0, 1)), ReadSave(dir).Packages[7]);
        }
    }
}
