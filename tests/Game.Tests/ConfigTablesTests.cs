using System;
using System.IO;
using GameConfig;
using Luban;
using Xunit;

namespace Game.Tests
{
    public class ConfigTablesTests
    {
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
    }
}
