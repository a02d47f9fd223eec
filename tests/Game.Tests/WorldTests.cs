using AlkaidEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Game")]
    public class WorldTests
    {
        [Fact]
        public void WorldBuildRegistersTheZonesInTheirStates()
        {
            EngineLoop.RunSeconds(60);
            var director = SimulateDirector.Instance;
            Assert.Equal(ZoneState.E_Unlocked, director.GetZoneById(401101).ZoneState);
            Assert.Equal(ZoneState.E_CanUnlock, director.GetZoneById(301101).ZoneState);
            Assert.Equal(ZoneState.E_Locked, director.GetZoneById(302101).ZoneState);
        }
    }
}
