using System;
using System.Reflection;
using AlkaidEngine;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

[assembly: Game.Tests.GameLoopContext]

namespace Game.Tests
{
    /// <summary>
    /// The game keeps process-wide state, so the in-process tests share one game, booted once with the
    /// player's own setup on a fresh data folder. TestWorld builds what the map scene would hold while the game
    /// loads that scene (after login, when its world build starts), so the game's own world build finds it; the
    /// game is ready once the world is built and its main view is open.
    /// Guides: a new player's strong guides (hospital naming, opening story...) would open dialogue views and may
    /// stop the clock, so the fixture turns the game's guide switch (GuideSystem.Enable, set by the world build) off
    /// before the first guide is tried; the shared game stays plain. A guide test turns it on and starts its guide.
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
            GameApp.Entrance(null);
            if (!EngineLoop.RunUntil(() => SimulateDirector.Instance.WorldState == SimulateWorldState.Loading, 60f))
                throw new InvalidOperationException("the game did not start its world build");
            TestWorld.Build();
            if (!EngineLoop.RunUntil(() => SimulateDirector.Instance.WorldState == SimulateWorldState.InGame, 60f))
                throw new InvalidOperationException("the game did not build its world");
            GameSystemLocator.GuideSystem.Enable = false;
            if (!EngineLoop.RunUntil(() => ModuleLocator.UI.GetView<GameMainView>() != null, 10f))
                throw new InvalidOperationException("the game did not reach its main view");
            EngineLoop.RunSeconds(1f); // the login view closes 0.8 s after the world is ready
        }
    }

    /// <summary>
    /// xUnit runs each test on a thread of its own choosing under a context of its own, which wraps the one the thread
    /// had: with the game loop's context installed first, awaits that a test's own calls begin resume in the frame loop.
    /// </summary>
    public sealed class GameLoopContextAttribute : BeforeAfterTestAttribute
    {
        public override void Before(MethodInfo methodUnderTest) => EngineLoop.Install();
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
