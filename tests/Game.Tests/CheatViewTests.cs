/*
 * Drives the player through its command protocol to check the cheat view from start to finish. One
 * run, with the development-build variable set, clicks each cheat and types item and patient
 * values. The test then reads both the printed views and the protobuf save written on quit. A
 * second run, without the variable, expects the settings view's cheat button to refuse the click.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cheat view, reached from the settings of a development build, run as a user runs it.
    /// </summary>
    public class CheatViewTests
    {
        private const string Cheat = "UP_GameCheatView/";

        [Fact]
        public void DevelopmentBuildCheatsChangeWhatTheirButtonsSay()
        {
            var dir = PlayerRun.NewDataDir();
            var output = PlayerRun.Run(new Dictionary<string, string> { ["GAME_DEVELOPMENT_BUILD"] = "1" }, dir,
                "wait 10", "click UP_GameMainView/m_btnSetting", "click UP_SettingView/m_btnGameCheatView",
                "click " + Cheat + "m_btnAddDollar", "click " + Cheat + "m_btnAddDiamond",
                "click " + Cheat + "m_btnAddResearchPoint", "click " + Cheat + "m_btnHospitalLevel",
                "type " + Cheat + "m_goAddItem/m_inputItemID 800", "type " + Cheat + "m_goAddItem/m_inputItemCount 5",
                "click " + Cheat + "m_goAddItem/m_btnCAddItem",
                "type " + Cheat + "m_goPatientCured/m_inputCuredPatientID 1",
                "type " + Cheat + "m_goPatientCured/m_inputCuredPatientICount 3",
                "click " + Cheat + "m_goPatientCured/m_btnCireddPatient",
                "ui", "click " + Cheat + "m_btnClose", "ui", "quit");

            // Program echoes each command as "> " plus the line, so splitting on the echoed ui
            // gives the text after each ui command: [1] holds the views printed while the cheat
            // view was open, [2] those printed after it closed.
            var cheatOpen = output.Split("> ui\n")[1];
            // Its first non-empty text must read 2, the same number the save's hospital level
            // holds at the end.
            Assert.Contains("[UP_GameCheatView]\n  2\n", cheatOpen);
            Assert.DoesNotContain("error:", output);
            Assert.DoesNotContain("[UP_GameCheatView]", output.Split("> ui\n")[2]);

            PlayerSaveData save;
            using (var file = File.OpenRead(Path.Combine(dir, "playerData.save")))
                save = Serializer.Deserialize<PlayerSaveData>(file);
            Assert.Equal(1000000000 + 1000, save.Packages[1]);
            Assert.Equal(100000, save.Packages[2]);
            Assert.Equal(100000, save.Packages[4]);
            Assert.Equal(35, save.Packages[800]);
            Assert.Equal(2, save.LevelDatas[1].HospitalLevel);
            Assert.Equal(3, save.LevelDatas[1].CuredRecords[1]);
        }

        [Fact]
        public void ReleaseBuildHidesTheCheatButton()
        {
            var output = PlayerRun.Run(PlayerRun.NewDataDir(),
                "wait 10", "click UP_GameMainView/m_btnSetting", "click UP_SettingView/m_btnGameCheatView", "quit");

            // The click throws inside Program's command loop, which prints the message after
            // "error:" and goes on to quit.
            Assert.Contains("error: m_btnGameCheatView is not active", output);
        }
    }
}
