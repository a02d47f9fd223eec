namespace Game.Tests
{
    /// <summary>
    /// Builds the GameObjects that a map scene would hold, for the game's own world build to find.
    /// </summary>
    public static class TestWorld
    {
        public static void Build()
        {
        }
    }
}
