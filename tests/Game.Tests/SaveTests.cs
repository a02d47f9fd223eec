/*
 * Checks saving, the game-data store upload and download, and the settings account actions by
 * running the player process on a folder a first run created. The store is files under
 * sdk/gamedata named by the user id in sdk/user.txt: a ".data" JSON copy of the save and a
 * ".version" number, compared with GameDataVersion in PlayerPrefs.json. Tests edit one side and
 * check how the next run reconciles them. AutoSaveTests instead runs inside the shared in-process
 * game of the "Game" collection and advances its clock directly.
 */
using System.IO;
using AlkaidEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Saving, the game-data store and the settings view, run as a user runs them: the player stand-in on a data
    /// folder that a first run made and the test then prepared.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// The Yes button of the confirmation message box, used for both bind and delete.
        /// </summary>
        private const string Yes = "click UP_MessageBoxView/m_imgbackground/buttonContent/m_btnYes";

        private static string StoreFile(string dir, string extension)
        {
            // The user id file is written by the player's first run, and the store files are named
            // after it.
            var userId = File.ReadAllText(Path.Combine(dir, "sdk", "user.txt"));
            return Path.Combine(dir, "sdk", "gamedata", userId + extension);
        }

        private static JObject Prefs(string dir)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
        }

        private static void EditSave(string dir, System.Action<PlayerSaveData> edit)
        {
            // The edit goes into the parsed object, and File.Create then overwrites the old save
            // with it.
            var save = StartTests.ReadSave(dir);
            edit(save);
            using var file = File.Create(Path.Combine(dir, "playerData.save"));
            Serializer.Serialize(file, save);
        }

        // The save's LastSaveTime is set only by a write, so the upload shows whether a write came before it.
        [Theory]
        [InlineData(false)]
        [InlineData(true, "pause")]
        public void SaveIsWrittenOnPauseAndOnQuitNotWhenUnchangedAndUploadedEvery300Seconds(bool writtenBeforeUpload, params string[] acts)
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.Run(dir, "wait 1", "quit");
            // LastSaveTime 1 marks the save as not written since this edit.
            EditSave(dir, save => save.LevelDatas[1].LastSaveTime = 1);

            // The collection expression puts acts between the waits; 600 seconds cover two
            // 300-second upload marks.
            var output = PlayerRun.Run(dir, ["wait 5", .. acts, "wait 600", "quit"]);

            Assert.Equal("2", File.ReadAllText(StoreFile(dir, ".version")));
            Assert.Equal(2, (int)Prefs(dir)["GameDataVersion"]);
            var uploaded = JsonConvert.DeserializeObject<PlayerSaveData>(File.ReadAllText(StoreFile(dir, ".data")));
            // Without a pause the upload still carries LastSaveTime 1; with "pause" a write comes
            // first.
            Assert.Equal(writtenBeforeUpload, uploaded.LevelDatas[1].LastSaveTime != 1);
            // Quitting writes in both cases, so the local save no longer holds 1.
            Assert.NotEqual(1, StartTests.ReadSave(dir).LevelDatas[1].LastSaveTime);
            Assert.DoesNotContain("error:", output);
        }

        [Fact]
        public void NewerSaveInTheStoreIsDownloadedAtLogin()
        {
            var dir = PlayerRun.NewDataDir();
            // Waiting 310 s lets the 300-second upload create the store files this test edits.
            PlayerRun.Run(dir, "wait 310", "quit");
            var data = JObject.Parse(File.ReadAllText(StoreFile(dir, ".data")));
            // The Packages dictionary's keys are strings in JSON, hence "1".
            data["Packages"]["1"] = 4321;
            File.WriteAllText(StoreFile(dir, ".data"), data.ToString());
            // Version 5 is above the client's, so the next login should take the store's copy.
            File.WriteAllText(StoreFile(dir, ".version"), "5");

            var output = PlayerRun.Run(dir, "ui", "wait 10", "ui", "quit");

            // The first ui dump, right at start, shows the loading message; the second, ten
            // seconds on, shows the downloaded 4321.
            Assert.Contains("Load user data...", StartTests.Block(output, "ui"));
            Assert.Contains("  4321\n", StartTests.Block(output, "ui", 1));
            Assert.Equal(4321, StartTests.ReadSave(dir).Packages[1]);
            Assert.Equal(5, (int)Prefs(dir)["GameDataVersion"]);
        }

        [Fact]
        public void AnUnreadableSaveInTheStoreIsAskedForAgainNotCountedAsDownloaded()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.Run(dir, "wait 310", "quit");
            File.WriteAllText(StoreFile(dir, ".data"), "{ not json");
            File.WriteAllText(StoreFile(dir, ".version"), "5");
            int version = (int)Prefs(dir)["GameDataVersion"];

            var output = PlayerRun.Run(dir, "wait 10", "ui", "quit");

            Assert.Contains("[UP_MessageBoxView]\n  Network error. Retrying...", StartTests.Block(output, "ui"));
            Assert.DoesNotContain("[UP_GameMainView]", StartTests.Block(output, "ui"));
            // A failed parse leaves the prefs version unchanged, so the next login asks again.
            Assert.Equal(version, (int)Prefs(dir)["GameDataVersion"]);
        }


        [Fact]
        public void SettingsBindAnswersNotBoundAndDeleteAccountStartsTheNextLaunchFromAnEmptySave()
        {
            var dir = PlayerRun.NewDataDir();
            PlayerRun.Run(dir, "wait 1", "quit");
            // The gold of a fresh save, kept to compare with after the account is deleted.
            var mapGold = StartTests.ReadSave(dir).Packages[1];
            EditSave(dir, save => save.Packages[1] = 4321);

            // No quit is sent, because the run is expected to end once the delete is confirmed.
            var output = PlayerRun.Run(dir, "wait 10", "click UP_GameMainView/m_btnSetting",
                "click UP_SettingView/ViewContent/AccountContent/m_btnFacebook", "ui", Yes,
                "click UP_SettingView/ViewContent/m_btnDelete", "ui", Yes, "ui");

            Assert.Contains("[UP_MessageBoxView]\n  Link your account?", StartTests.Block(output, "ui"));
            Assert.Contains("not bound", output);
            Assert.Contains("[UP_MessageBoxView]\n  Delete your account? This cannot be undone.", StartTests.Block(output, "ui", 1));
            // Three ui commands but only two echoes: the third never ran.
            Assert.Equal(3, output.Split("> ui\n").Length);
            Assert.Equal(0, (int)Prefs(dir)["GameDataVersion"]);
            Assert.Null(Prefs(dir)["BindType"]);
            // The store version drops to 1 and the prefs version to 0.
            Assert.Equal("1", File.ReadAllText(StoreFile(dir, ".version")));

            var next = PlayerRun.Run(dir, "wait 10", "ui", "quit");

            // The next launch shows the fresh save's gold rather than 4321.
            Assert.Contains("  " + mapGold + "\n", StartTests.Block(next, "ui"));
            Assert.Equal(mapGold, StartTests.ReadSave(dir).Packages[1]);
            Assert.Equal(1, (int)Prefs(dir)["GameDataVersion"]);
        }
    }

    [Collection("Game")]
    public class AutoSaveTests
    {
        /// <summary>
        /// The shared in-process game from the collection fixture; DataDir is its data folder.
        /// </summary>
        private readonly GameFixture _game;

        public AutoSaveTests(GameFixture game)
        {
            _game = game;
        }

        // Nothing a user does in a game without its world changes the save, so the test marks it changed as the
        // game's systems do.
        [Fact]
        public void ChangedSaveIsWrittenAtTheNextFiveMinuteMark()
        {
            var file = Path.Combine(_game.DataDir, "playerData.save");
            // Deleting the file first means it can only exist later through a new write.
            File.Delete(file);

            GameSystemLocator.SaveDataSystem.SetDataDirty();
            // 301 seconds pass the five-minute mark by one second.
            UnityEngine.EngineLoop.RunSeconds(301);

            Assert.True(File.Exists(file));
        }
    }
}
