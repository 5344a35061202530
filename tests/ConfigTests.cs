using Xunit;

// The config tables: rows read by ConfigModel<T> and looked up by their first field.
public class ConfigTests
{
    [Fact]
    public void TableRowsAreFoundByTheirFirstField()
    {
        ConfigModel<TextConfig>.Reset();
        ConfigModel<TextConfig>.LoadFromJson("[{\"ID\":101,\"description\":\"Lv.{0}\"},{\"ID\":102,\"description\":\"OK\"}]");

        Assert.Equal(2, ConfigModel<TextConfig>.Count());
        Assert.Equal("Lv.7", TextConfig.Tr(101, 7));
        Assert.Equal("OK", TextConfig.Tr(102));
    }

    [Fact]
    public void MissingIdOrTableGivesNothing()
    {
        ConfigModel<TextConfig>.Reset();
        ConfigModel<TextConfig>.LoadFromFile("no_such_table");

        Assert.Equal(0, ConfigModel<TextConfig>.Count());
        Assert.Null(ConfigModel<TextConfig>.Get(404));
        Assert.Equal(string.Empty, TextConfig.Tr(404));
    }
}
