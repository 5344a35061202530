using Xunit;

// The config tables: the game's ConfigLoader reads every table from the data folder, and ConfigModel<T>
// finds a row by its first field.
public class ConfigTests
{
    [Fact]
    public void ConfigLoaderLoadsTheTablesOfTheDataFolder()
    {
        using (var game = new Game())
        {
            game.Table("text", "[{\"ID\":101,\"description\":\"Lv.{0}\"},{\"ID\":102,\"description\":\"OK\"}]");
            game.Table("item", "[{\"item_id\":9,\"item_name\":\"Gold\",\"rarity\":2}]");

            // Tables written with Table land in DataPath before this load; a table written after
            // it is not part of this read.
            ConfigLoader.LoadFromJson(false);

            Assert.Equal("Lv.7", TextConfig.Tr(101, 7));
            Assert.Equal("OK", 102.Tr());
            Assert.Equal("Gold", ConfigModel<ItemConfig>.Get(9).item_name);
            Assert.Equal("Gold", new CRUnit { type = CRUnit.Type.gold, num = 5 }.GetName());
        }
    }

    [Fact]
    public void MissingIdOrTableGivesNothing()
    {
        // Reset first, so rows loaded by an earlier test in this process are not counted; a
        // missing file then leaves the table empty.
        ConfigModel<TextConfig>.Reset();
        ConfigModel<TextConfig>.LoadFromFile("no_such_table");

        Assert.Equal(0, ConfigModel<TextConfig>.Count());
        Assert.Null(ConfigModel<TextConfig>.Get(404));
        // For an id with no row, Tr gives the empty string, not null.
        Assert.Equal(string.Empty, TextConfig.Tr(404));
    }
}
