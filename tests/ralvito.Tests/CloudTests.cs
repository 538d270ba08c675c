/*
 * Runs the client-side repositories and services against the cloud stub that ServerFixture starts,
 * reached through fx.HttpFactory and fx.ScopeFactory. Each test checks the answers it gets, plus
 * what the stub recorded in fx.CloudData or what a fresh context from fx.NewDb holds. Most tests
 * start with fx.Login to get a token. The tests in the class share one fixture and the static
 * Setting and HttpClientFactory values, so anything a test changes there, it puts back or leaves
 * in a state the others accept.
 */
using quavivo.Model;
using quavivo.Repository;
using quavivo.Serializer;
using ralvito.api.helper;
using ralvito.api.service;
using ralvito.Serializer;
using ralvito.Serializer.auth;
using restClient;
using restClient.helper;

namespace ralvito.Tests;

public class CloudTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture fx;

    public CloudTests(ServerFixture fx) => this.fx = fx;

    [Fact]
    public async Task LoginStoresTheTokensAndAnswersFailures()
    {
        var repository = new LoginRepository(fx.HttpFactory, fx.ScopeFactory);

        var good = await repository.DoLoginAsync(new TokenRequestSerializer { Username = "admin", Password = "1234" });
        var wrong = await repository.DoLoginAsync(new TokenRequestSerializer { Username = "admin", Password = "4321" });

        Assert.True(good.Data.Success);
        // The stub's single business is expected to have ID 12, the ID the other tests pass as
        // bid.
        Assert.Equal(12, good.Data.Staff.Businesses.Single().ID);
        var db = fx.NewDb();
        // Login is expected to store the access token as the only AppToken row and the refresh
        // token as the only Settings row.
        Assert.Equal((good.Data.Token, good.Data.RefreshToken), (db.AppToken.Single().Token, db.Settings.Single().RefreshToken));
        Assert.False(wrong.Data.Success);
        // Setting.BaseUrl is static and read by the repositories, so it is pointed at a closed
        // port only inside try and restored in finally for the other tests.
        Setting.BaseUrl = ServerFixture.ClosedPortUrl();
        try
        {
            var down = await new LoginRepository(fx.HttpFactory, fx.ScopeFactory)
                .DoLoginAsync(new TokenRequestSerializer { Username = "admin", Password = "1234" });
            // An unreachable server must come back as status 500 with the fixed connection
            // message, not as an exception.
            Assert.Equal(500, down.Status);
            Assert.Equal("ارتباط با سرور امکان پذیر نیست", down.Data.Message);
        }
        finally
        {
            Setting.BaseUrl = fx.CloudUrl;
        }
    }

    [Fact]
    public async Task AStaleTokenIsRenewedWithTheRefreshToken()
    {
        await fx.Login();
        var before = HttpClientFactory.Refreshtoken;

        // The stub never issued this token and answers 401, so success means Client renewed the
        // token with the refresh token from fx.Login and resent the request.
        var customer = await new CustomerRepository(fx.HttpFactory, fx.ScopeFactory)
            .GetCustomerFromServer(12, "09120000001", "stale-token");

        Assert.True(customer.Success);
        Assert.NotEqual(before, HttpClientFactory.Refreshtoken);
        // The renewed refresh token must reach the static field, Setting and the database row
        // alike.
        Assert.Equal(HttpClientFactory.Refreshtoken, Setting.RefreshToken);
        Assert.Equal(HttpClientFactory.Refreshtoken, fx.NewDb().Settings.Single().RefreshToken);
    }

    [Fact]
    public async Task CustomersAreAddedFoundEditedListedWithTheirHistory()
    {
        var token = await fx.Login();
        var repository = new CustomerRepository(fx.HttpFactory, fx.ScopeFactory);

        // Tel is the number the customer is later looked up by.
        var added = await repository.AddCustomerToServer(12,
            new quavivo.Serializer._CustomerSerializer { FullName = "Ali Nouri", Tel = "09121112233", Address = "Shiraz" }, token);
        var found = await repository.GetCustomerFromServer(12, "09121112233", token);
        var edited = await repository.EditCustomerToServer(12, added.Customer.ID,
            new quavivo.Serializer._CustomerSerializer { FullName = "Ali Nouri Fard", Tel = "09121112233", Address = "Tehran" }, token);
        var list = await repository.GetCustomerList(12, 1, "", token);
        await new OrderRepository(fx.HttpFactory, fx.ScopeFactory)
            .SendTransactionAsync(Bill("C-1", 64000, added.Customer.ID), token);
        var history = await repository.GetCustomerService(added.Customer.ID, 12, token);
        var unknown = await repository.GetCustomerFromServer(12, "09350000000", token);

        Assert.Equal(added.Customer.ID, found.Customer.ID);
        Assert.Equal("Ali Nouri", found.Customer.FullName);
        Assert.Equal("Tehran", edited.Customer.Address);
        Assert.Contains(list.Customers, c => c.ID == added.Customer.ID && c.FullName == "Ali Nouri Fard");
        Assert.Equal(64000, Assert.Single(history.Transactions).FinalAmount);
        // An unknown mobile must give Success false rather than an error.
        Assert.False(unknown.Success);
    }

    [Fact]
    public async Task ABillIsSentInTheBackgroundAndSetBackWhenRefused()
    {
        var token = await fx.Login();
        // Local bill rows are added first, since SendToServerAsync gets their IDs and its outcome
        // is read back from SendToCloud.
        var sentID = AddBill("S-1");
        var refusedID = AddBill("S-2");
        var sent = Bill("S-1", 10000);
        sent.Items.Single().IsTimeBase = true;
        var refused = Bill("S-2", 0);
        refused.Items.Clear();

        // Sending finishes in the background, so these calls can return before the stub holds the
        // bills; Eventually polls for the result.
        await new SendTransactionServices().SendToServerAsync(sent, token, sentID, fx.HttpFactory, fx.ScopeFactory);
        await new SendTransactionServices().SendToServerAsync(refused, token, refusedID, fx.HttpFactory, fx.ScopeFactory);

        await ServerFixture.Eventually(() => fx.CloudData.Bills.Any(b => b.Serial == "S-1"));
        var item = fx.CloudData.Bills.Single(b => b.Serial == "S-1").Items.Single();
        // an hour and a minute at 10000 an hour comes to 10166, rounded up to 10500
        Assert.Equal(10500 / (10000 * 61 / 60.0), item.Count, 6);
        Assert.Equal(10166, item.Price);
        Assert.True(fx.NewDb().ItemBill.Find(sentID).SendToCloud);
        // The stub records the bill without items as Refused, and its local row must end with
        // SendToCloud false.
        await ServerFixture.Eventually(() =>
            fx.CloudData.Refused.Any(b => b.Serial == "S-2") && !fx.NewDb().ItemBill.Find(refusedID).SendToCloud);
    }

    [Fact]
    public async Task ACashClosingReachesTheCloud()
    {
        var token = await fx.Login();

        var response = await new OrderRepository(fx.HttpFactory, fx.ScopeFactory).SendCashHistory(
            new BusinessCloseCashedSerializer { Cash = 500000, Pos = 250000, Credit = 30000, Ts = 1796900000000, Pin = "1111", Name = "Sara" },
            12, token);

        Assert.True(response.Success);
        // Closings is shared across the fixture, so this expects no other test in the class to
        // post a closing.
        var closing = Assert.Single(fx.CloudData.Closings);
        Assert.Equal((500000, 250000, 30000, "Sara"), (closing.Cash, closing.Pos, closing.Credit, closing.Name));
    }

    private int AddBill(string serial)
    {
        var db = fx.NewDb();
        var bill = new LocalItemBill { Serial = serial, Create = DateTime.Now };
        db.ItemBill.Add(bill);
        db.SaveChanges();
        return bill.ID;
    }

    /// <summary>
    /// Each bill has one item whose Price equals amount, with Amount and FinalAmount also set to
    /// amount; CreateAt is now in Unix milliseconds.
    /// </summary>
    private static NewItemFactorSerializer Bill(string serial, long amount, int? customerID = null) => new()
    {
        Serial = serial,
        UUID = Guid.NewGuid().ToString(),
        Amount = amount,
        FinalAmount = amount,
        CustomerID = customerID,
        CreateAt = DateTime.UtcNow.ToUnixTime(),
        Items = new List<_Item> { new() { ID = 102, Title = "Billiard", Price = amount, Count = 1, Duration = 3600, Time = 60 } }
    };
}
