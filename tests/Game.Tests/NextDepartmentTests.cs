/*
 * Prepares saves by running the player once, editing its protobuf playerData.save, then running
 * the player again on that data folder. Each test therefore sees the build and the map change only
 * through commands, printed views and the save written on quit. With 30 of item 101 the build
 * spends all of it and adds level data for map 2. With 29 nothing changes, so the build costs
 * exactly 30.
 */
using System.IO;
using System.Linq;
using ProtoBuf;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Building the next department and changing map, run as a user runs it, on a save prepared as the level
    /// mission line leaves it: claimed, with the map's silver coin (item 101) earned.
    /// </summary>
    public class NextDepartmentTests
    {
        private static PlayerSaveData ReadSave(string dir)
        {
            using var file = File.OpenRead(Path.Combine(dir, "playerData.save"));
            return Serializer.Deserialize<PlayerSaveData>(file);
        }

        private static void WriteSave(string dir, PlayerSaveData save)
        {
            using var file = File.Create(Path.Combine(dir, "playerData.save"));
            Serializer.Serialize(file, save);
        }

        /// <summary>
        /// The ten-second first run only creates the save; First throws if no main mission matches
        /// the level mission line id.
        /// </summary>
        private static string LevelClaimedWithCoin(long coin)
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.Run(dir, "wait 10", "quit");
            var save = ReadSave(dir);
            var missions = save.LevelDatas[1].MissionData;
            missions.MainMissions.First(m => m.Id == missions.LevelMissionLine).Claimed = true;
            save.Packages[101] = coin;
            WriteSave(dir, save);
            return dir;
        }

        [Fact]
        public void NextDepartmentIsPaidInTheMapCoinThenEnteredByTheDepartmentSwitch()
        {
            var dir = LevelClaimedWithCoin(30);

            // The ui between the two clicks prints the opened preview view; quit then writes the
            // save that the asserts below read.
            var build = PlayerRun.Run(dir, "wait 10", "click UP_GameMainView/m_goLevelTarget/m_btnNextLevel", "ui",
                "click UP_BuildNextLevelPreviewView/m_btnBuild", "wait 3", "quit");
            Assert.Contains("[UP_BuildNextLevelPreviewView]", build);
            Assert.Contains("ta,unlock_stage", build);
            var save = ReadSave(dir);
            Assert.Equal(0, save.Packages[101]);
            Assert.True(save.LevelDatas.ContainsKey(2));

            // The next launch opens the newest map; the department switch goes back down to map 1.
            var change = PlayerRun.Run(dir, "wait 10", "click UP_GameMainView/m_btnDepartment", "ui",
                "click UP_DepartmentSwitchView/DepartmentSwitch/DepartmentUnlockList/Viewport/Content/UP_DepartmentItemWidget(Clone)/m_btnCheck",
                "ui", "wait 10", "ui", "quit");
            // The output is split on the echoed ui commands: [2] follows the click on the map 1
            // item and still shows the loading view, while [3] follows ten more seconds and no
            // longer does.
            Assert.Contains("from 2 Change Map  To 1", change);
            Assert.Contains("[UP_LoadingView]", change.Split("> ui\n")[2]);
            Assert.DoesNotContain("[UP_LoadingView]", change.Split("> ui\n")[3]);
            Assert.Equal(1, ReadSave(dir).MapID);
        }

        [Fact]
        public void WithoutEnoughMapCoinNothingIsBuilt()
        {
            var dir = LevelClaimedWithCoin(29);

            var output = PlayerRun.Run(dir, "wait 10", "click UP_GameMainView/m_goLevelTarget/m_btnNextLevel",
                "click UP_BuildNextLevelPreviewView/m_btnBuild", "ui", "quit");

            // Index 1 is everything after the only ui, so the preview view is still open after the
            // refused build.
            Assert.Contains("[UP_BuildNextLevelPreviewView]", output.Split("> ui\n")[1]);
            var save = ReadSave(dir);
            Assert.Equal(29, save.Packages[101]);
            Assert.False(save.LevelDatas.ContainsKey(2));
        }
    }
}
