using System.IO;
using System.Text.RegularExpressions;
using ProtoBuf;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start, run as a user runs it: the player stand-in on a fresh data folder, then again on the same one.
    /// </summary>
    public class StartTests
    {
        private static string Block(string output, string command, int nth = 0)
        {
            var parts = output.Split("> " + command + "\n");
            var block = parts[nth + 1];
            var end = block.IndexOf("\n> ");
            return end < 0 ? block : block.Substring(0, end);
        }

        private static PlayerSaveData ReadSave(string dir)
        {
            using var file = File.OpenRead(Path.Combine(dir, "playerData.save"));
            return Serializer.Deserialize<PlayerSaveData>(file);
        }

        [Fact]
        public void NewPlayerLogsInEntersAndIsLoadedOnTheNextLaunch()
        {
            var dir = PlayerRun.NewDataDir();

            var first = PlayerRun.Run(dir, "ui", "wait 10", "ui", "quit");
            var userId = Regex.Match(Block(first, "ui"), @"ID: (\w+)").Groups[1].Value;
            Assert.NotEmpty(userId);
            Assert.Contains("[UP_LoginView]", Block(first, "ui"));
            var mainView = Block(first, "ui", 1);
            Assert.Contains("[UP_GameMainView]", mainView);
            Assert.Contains("init player save data for a new player", first);

            var save = ReadSave(dir);
            var gold = "  " + save.Packages[1] + "\n";
            Assert.Contains(gold, mainView + "\n");
            Assert.Equal(1, save.MapID);
            Assert.True(save.LevelDatas.ContainsKey(1));
            Assert.Equal(30, save.Packages[800]);
            Assert.NotEmpty(save.IllnessDatas);

            var second = PlayerRun.Run(dir, "ui", "wait 10", "ui", "quit");
            Assert.Contains("ID: " + userId, Block(second, "ui"));
            Assert.DoesNotContain("init player save data for a new player", second);
            Assert.Contains(gold, Block(second, "ui", 1) + "\n");
        }

        [Fact]
        public void CorruptSaveStartsAsNewPlayer()
        {
            var dir = PlayerRun.NewDataDir();
            File.WriteAllBytes(Path.Combine(dir, "playerData.save"), new byte[] { 0xff, 0x01, 0x02, 0x7f });

            var output = PlayerRun.Run(dir, "wait 10", "ui", "quit");

            Assert.Contains("init player save data for a new player", output);
            Assert.Contains("[UP_GameMainView]", output);
            Assert.Equal(1, ReadSave(dir).MapID);
        }
    }
}
