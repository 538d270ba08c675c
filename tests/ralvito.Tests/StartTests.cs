/*
 * Checks that starting the program serves the /Error page and creates the SQLite database in the
 * fixture folder, with exactly one Settings row and at least 12 tables.
 */
using Microsoft.Data.Sqlite;

namespace ralvito.Tests;

public class StartTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture fx;

    public StartTests(ServerFixture fx) => this.fx = fx;

    [Fact]
    public async Task StartCreatesTheDatabaseAndServesTheErrorPage()
    {
        var response = await fx.Factory.CreateClient().GetAsync("/Error");

        Assert.Equal(200, (int)response.StatusCode);
        Assert.Contains("Request ID:", await response.Content.ReadAsStringAsync());
        using var connection = new SqliteConnection($"Data Source={fx.Folder}/ralvito.db");
        connection.Open();
        using var command = connection.CreateCommand();
        // Two statements run in one command, and NextResult moves the reader from the Settings
        // count to the table count.
        command.CommandText = "SELECT count(*) FROM Settings; SELECT count(*) FROM sqlite_master WHERE type = 'table'";
        using var reader = command.ExecuteReader();
        reader.Read();
        Assert.Equal(1L, reader.GetInt64(0));
        reader.NextResult();
        reader.Read();
        Assert.True(reader.GetInt64(0) >= 12);
    }
}
