using System;
using AlkaidEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game keeps process-wide state, so the in-process tests share one game, booted once with the
    /// player's own setup on a fresh data folder, after TestWorld has built what a map scene would hold.
    /// </summary>
    public sealed class GameFixture
    {
        public string DataDir { get; }

        public GameFixture()
        {
            DataDir = PlayerRun.NewDataDir();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            EngineLoop.Install();
            EngineLauncher.Setup();
            TestWorld.Build();
            GameApp.Entrance(null);
            if (!EngineLoop.RunUntil(() => SimulateDirector.Instance.WorldState == SimulateWorldState.InGame && ModuleLocator.UI.GetView<GameMainView>() != null, 60f))
                throw new InvalidOperationException("the game did not reach its main view");
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
