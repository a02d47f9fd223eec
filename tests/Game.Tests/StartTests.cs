/*
 * Launches the game on a data folder through PlayerRun, cuts its console transcript into
 * per-command blocks with Block, and reads the protobuf save that the run leaves behind with
 * ReadSave. The first test compares that save with the config tables and then launches again on
 * the same folder. The second test seeds the folder with a bad save before the first launch.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameConfig;
using Luban;
using ProtoBuf;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start, run as a user runs it: the player stand-in on a fresh data folder, then again on the same one.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Splits the transcript on the echoed prompt "&gt; command\n" and takes the text after its
        /// (nth+1)-th occurrence, up to the next "\n&gt; " prompt or the end. For example, with
        /// "&gt; ui\nA\n&gt; wait 10\n&gt; ui\nB", nth 0 gives "A" and nth 1 gives "B". Fewer
        /// occurrences than nth+1 throw IndexOutOfRangeException.
        /// </summary>
        internal static string Block(string output, string command, int nth = 0)
        {
            var parts = output.Split("> " + command + "\n");
            var block = parts[nth + 1];
            var end = block.IndexOf("\n> ");
            return end < 0 ? block : block.Substring(0, end);
        }

        internal static PlayerSaveData ReadSave(string dir)
        {
            // The save is always the file playerData.save in the data folder.
            using var file = File.OpenRead(Path.Combine(dir, "playerData.save"));
            return Serializer.Deserialize<PlayerSaveData>(file);
        }

        [Fact]
        public void NewPlayerLogsInEntersAndIsLoadedOnTheNextLaunch()
        {
            var dir = PlayerRun.NewDataDir();

            var first = PlayerRun.Run(dir, "ui", "wait 10", "ui", "quit");
            // Takes the word characters after "ID: " in the first ui block. A missing match yields
            // an empty string, which is why NotEmpty follows.
            var userId = Regex.Match(Block(first, "ui"), @"ID: (\w+)").Groups[1].Value;
            Assert.NotEmpty(userId);
            Assert.Contains("[UP_LoginView]\n  Check user data...", Block(first, "ui"));
            var mainView = Block(first, "ui", 1);
            Assert.Contains("[UP_GameMainView]", mainView);
            Assert.Contains("init player save data for a new player", first);

            // Loads each config table from Assets/Config/<name>.bytes beside the test binaries, so
            // the save can be checked against the same data the game reads.
            var tables = new Tables(file => new ByteBuf(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "Config", file + ".bytes"))));
            var save = ReadSave(dir);
            // Gold as the UI prints it, on its own line indented by two spaces. Appending "\n" to
            // the block lets this match even when gold is the block's last line.
            var gold = "  " + save.Packages[1] + "\n";
            Assert.Contains(gold, mainView + "\n");
            Assert.Equal(1, save.MapID);
            Assert.Equal(tables.MapConfigTable.Get(1).Gold, save.Packages[1]);
            Assert.Equal(tables.GameMisicTable.SodaInitCount, save.Packages[7]);
            Assert.Equal(30, save.Packages[800]);
            Assert.Equal(tables.MissionTable.DataList.Where(m => m.MapID == 1 && m.Type == MissionType.Main).Select(m => m.Id),
                save.LevelDatas[1].MissionData.MainMissions.Select(m => m.Id));
            Assert.Equal(tables.IllnessTable.DataList.Select(i => i.Id), save.IllnessDatas.Select(i => i.Id));

            // A second launch on the same folder must load the existing save: same ID, no
            // new-player init, same gold.
            var second = PlayerRun.Run(dir, "ui", "wait 10", "ui", "quit");
            Assert.Contains("ID: " + userId, Block(second, "ui"));
            Assert.DoesNotContain("init player save data for a new player", second);
            Assert.Contains(gold, Block(second, "ui", 1) + "\n");
        }

        [Fact]
        public void CorruptSaveStartsAsNewPlayer()
        {
            var dir = PlayerRun.NewDataDir();
            // Replaces the save with four bytes before the first launch. The run must still reach
            // the main view as a new player and write a valid save on map 1.
            File.WriteAllBytes(Path.Combine(dir, "playerData.save"), new byte[] { 0xff, 0x01, 0x02, 0x7f });

            var output = PlayerRun.Run(dir, "wait 10", "ui", "quit");

            Assert.Contains("init player save data for a new player", output);
            Assert.Contains("[UP_GameMainView]", output);
            Assert.Equal(1, ReadSave(dir).MapID);
        }
    }
}
