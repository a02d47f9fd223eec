/*
 * Checks the generated config tables against the data files copied next to the test assembly: once
 * through a loader built here, once through the game's own ConfigProvider. Being in the Game
 * collection, it never runs in parallel with the other in-process tests.
 */
using System;
using System.Collections;
using System.IO;
using GameBase;
using GameConfig;
using Luban;
using Xunit;

namespace Game.Tests
{
    [Collection("Game")]
    public class ConfigTablesTests
    {
        /// <summary>
        /// Tables calls this with each file name; the path is Assets/Config/NAME.bytes under the
        /// test's base directory.
        /// </summary>
        private static ByteBuf Load(string file)
        {
            return new ByteBuf(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "Config", file + ".bytes")));
        }

        [Fact]
        public void ItemTableLoadsFromItsDataFile()
        {
            var tables = new Tables(Load);

            var soda = tables.ItemConfigTable.Get(7);
            Assert.Equal("item_name_soda", soda.Name);
            Assert.False(soda.SaveWithLevel);
            Assert.Equal(120, tables.ItemConfigTable.Get(800).ValidMinutes);
            Assert.Null(tables.ItemConfigTable.GetOrDefault(9));
        }

        [Fact]
        public void EveryTableLoadsThroughConfigProviderFromTheAssets()
        {
            var tables = Singleton<ConfigProvider>.Instance.Tables;

            foreach (var property in typeof(Tables).GetProperties())
            {
                var table = property.GetValue(tables);
                Assert.NotNull(table);
                // A table without a DataList property gives null and passes; any list found must
                // hold at least one row.
                var rows = (IList)table.GetType().GetProperty("DataList")?.GetValue(table);
                Assert.True(rows == null || rows.Count > 0, property.Name + " has no rows");
            }

            // Each map's initial main missions must resolve in MissionTable under that map's id.
            foreach (var map in tables.MapConfigTable.DataList)
            {
                foreach (var missionId in map.MainMissionLineInitIDs)
                    Assert.NotNull(tables.MissionTable.Get(missionId, map.Id));
            }
        }
    }
}
