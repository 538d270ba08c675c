/*
 * Integration tests for syncing business data from the CloudStub app into the local database
 * through BusinessService and ItemService. Each class gets its own ServerFixture, so each starts
 * with a new database and new cloud data. Both tests in SyncTests share one fixture, and each runs
 * a full sync before its own steps. The other two classes use tokens the cloud did not issue, and
 * check what is stored or refused.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using quavivo.Model;
using ralvito.api.helper;
using ralvito.api.service;
using ralvito.Domains;
using restClient;

namespace ralvito.Tests;

public class SyncTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture fx;

    public SyncTests(ServerFixture fx) => this.fx = fx;

    private IFileUploadSetting Upload => fx.Services.GetRequiredService<IFileUploadSetting>();

    [Fact]
    public async Task TheWholeSyncStoresTheBusinessAndThenOnlyWhatChanged()
    {
        var token = await fx.Login();

        // This first sync runs against the cloud data exactly as CloudStub seeds it.
        var first = await new BusinessService(fx.NewDb()).SyncAll(fx.HttpFactory, "T-100", token, Upload, fx.ScopeFactory);

        Assert.True(first.Success);
        var db = fx.NewDb();
        var business = db.Businesses.Single();
        Assert.Equal(("Cafe Lale", 3), (business.Title, business.CategoryID));
        Assert.Equal(new[] { "t1", "t2" }, business.Tables.Select(t => t.Key).OrderBy(k => k));
        Assert.Equal(2, db.Categories.Count());
        Assert.Equal(new[] { "0000", "1111", "2222" }, db.Staffs.Select(s => s.Pin).OrderBy(p => p));
        Assert.Equal(Access.Guest, db.Staffs.Single(s => s.Pin == "0000").Access);
        // the gift card's category is not stored here, so the item is left out
        Assert.Equal(new[] { 101, 102, 103 }, db.Items.Select(i => i.ID).OrderBy(i => i));
        // The local Count is a double, as the 20.0 in the barcode test also shows, so the cloud
        // JSON value is cast to double before comparing.
        Assert.Equal((double)fx.CloudData.Items.Single(i => (int)i["ID"] == 103)["Count"], db.Items.Find(103).Count);
        Assert.Equal("resources/espresso.png", db.Items.Find(101).Image);
        var served = await fx.Factory.CreateClient().GetByteArrayAsync("/resources/espresso.png");
        // The served bytes must equal the test image in the output folder's files directory. That
        // shows the image reached the resources folder during sync and is served from there.
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "files", "espresso.png")), served);

        var latte = fx.CloudData.Items.Single(i => (int)i["ID"] == 102);
        latte["Title"] = "Latte XL";
        // Bumping Modify marks only the latte as changed. The second sync is then expected to
        // return just item 102 and no staff.
        latte["Modify"] = DateTime.UtcNow;
        var second = await new BusinessService(fx.NewDb()).SyncAll(fx.HttpFactory, "T-100", token, Upload, fx.ScopeFactory);

        Assert.Equal(102, Assert.Single(second.Data.Items).ID);
        Assert.Empty(second.Data.Staff);
        Assert.Equal("Latte XL", fx.NewDb().Items.Find(102).Title);
        // The second sync must not add tables again, so there are still two rows.
        Assert.Equal(2, fx.NewDb().Set<LocalTable>().Count());
    }

    [Fact]
    public async Task ABarcodeIsAssignedOnTheCloudAndHere()
    {
        var token = await fx.Login();
        await new BusinessService(fx.NewDb()).SyncAll(fx.HttpFactory, "T-100", token, Upload, fx.ScopeFactory);
        var service = new ItemService(fx.NewDb());

        // The barcode and both trailing numbers go to the service. The later asserts show 20
        // ending up as Count both locally and on the cloud.
        var assigned = await service.AssignBarcode(fx.HttpFactory, "6260001000103", 103, token, "T-100", Upload, fx.ScopeFactory, 12, 20);
        // No item 999 was synced, and this call is expected to fail with the service's message.
        var unknown = await service.AssignBarcode(fx.HttpFactory, "6260001000999", 999, token, "T-100", Upload, fx.ScopeFactory, 12, 20);

        Assert.True(assigned.Success);
        var local = fx.NewDb().Items.Find(103);
        Assert.Equal(("6260001000103", 20.0), (local.BarCode, local.Count));
        var cloudItem = fx.CloudData.Items.Single(i => (int)i["ID"] == 103);
        Assert.Equal(("6260001000103", 20), ((string)cloudItem["BarCode"], (int)cloudItem["Count"]));
        Assert.False(unknown.Success);
        Assert.Equal("کالا پیدا نشد", unknown.Message);
    }
}

public class RefusedSyncTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture fx;

    public RefusedSyncTests(ServerFixture fx) => this.fx = fx;

    [Fact]
    public async Task ARefusedTokenStoresNothing()
    {
        // Refreshtoken is static, so clearing it affects every fixture in the run. Test
        // parallelization is disabled for the whole assembly.
        HttpClientFactory.Refreshtoken = null;

        var result = await new BusinessService(fx.NewDb()).SyncAll(fx.HttpFactory, "T-100", "not-issued",
            fx.Services.GetRequiredService<IFileUploadSetting>(), fx.ScopeFactory);

        Assert.False(result.Success);
        Assert.Equal(401, result.StatusCode);
        var db = fx.NewDb();
        // A 401 from the cloud must leave every synced table empty.
        Assert.False(db.Businesses.Any() || db.Categories.Any() || db.Staffs.Any() || db.Items.Any());
    }
}

public class StaleTokenSyncTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture fx;

    public StaleTokenSyncTests(ServerFixture fx) => this.fx = fx;

    [Fact]
    public async Task WithNoSettingsRowAStaleTokenIsRenewedAndItemsWaitForTheBusiness()
    {
        var upload = fx.Services.GetRequiredService<IFileUploadSetting>();
        await fx.Login();
        var db = fx.NewDb();
        // Removing all Settings rows and adding category 1 by hand sets up the case named in the
        // test.
        db.Settings.RemoveRange(db.Settings);
        db.Categories.Add(new LocalCategory { ID = 1, Title = "Coffee" });
        db.SaveChanges();

        var items = await new ItemService(fx.NewDb()).Sync(fx.HttpFactory, "T-100", "stale-token", upload, fx.ScopeFactory);
        var all = await new BusinessService(fx.NewDb()).SyncAll(fx.HttpFactory, "T-100", "stale-token", upload, fx.ScopeFactory);

        Assert.Equal(401, items.StatusCode);
        Assert.True(all.Success);
        // Item sync on its own gets 401, but the full sync with the same token succeeds and stores
        // three items.
        Assert.Equal(3, fx.NewDb().Items.Count());
    }
}
