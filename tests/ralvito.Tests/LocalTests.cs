/*
 * Tests the local services against the ServerFixture database, without the cloud. ItemListTests
 * uses its own fixture and adds its own business to check that ItemService.GetAll answers 401 when
 * no business exists, and lists only default items in fmcg mode. LocalTests seeds a cafe in its
 * constructor: items, stores, staff, an encrypted customer credit, bills, transactions and a
 * printer. Each test then reads or changes that data through a fresh context. The tests that
 * delete or edit rows pick rows that the reading tests don't assert on.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Logging;
using quavivo.Model;
using ralvito.api.helper;
using ralvito.api.service;
using ralvito.Domains;
using ralvito.Serializer;
using restClient.helper;

namespace ralvito.Tests;

public class ItemListTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture fx;

    public ItemListTests(ServerFixture fx) => this.fx = fx;

    [Fact]
    public void GetAllNeedsABusinessAndListsOnlyDefaultItemsInFmcgMode()
    {
        var db = fx.NewDb();
        var service = new ItemService(db);
        // A fresh fixture holds no business yet, so GetAll gives 401 before anything is added.
        Assert.Equal(401, service.GetAll().StatusCode);

        var business = new LocalBusiness { ID = 1, Title = "Shop", CategoryID = 10 };
        db.Businesses.Add(business);
        db.Categories.Add(new LocalCategory { ID = 1, Title = "Grocery" });
        db.Items.AddRange(
            new LocalItem { ID = 1, Title = "Bread", IsDefaultItem = true, CategoryID = 1, BusinessID = 1 },
            new LocalItem { ID = 2, Title = "Milk", CategoryID = 1, BusinessID = 1 },
            new LocalItem { ID = 3, Title = "Old milk", IsDelete = true, CategoryID = 1, BusinessID = 1 });
        db.SaveChanges();
        var fmcg = service.GetAll();
        // The service shares this context, so changing CategoryID from 10 to 3 on the tracked
        // entity switches GetAll from fmcg mode to listing every item not deleted.
        business.CategoryID = 3;
        db.SaveChanges();
        var all = service.GetAll();

        Assert.Equal("fmcg mode", fmcg.Message);
        Assert.Equal(new[] { 1 }, fmcg.Items.Select(i => i.ID));
        // Item 3 is left out because IsDelete is set.
        Assert.Equal(new[] { 1, 2 }, all.Items.Select(i => i.ID).OrderBy(i => i));
    }
}

public class LocalTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture fx;

    public LocalTests(ServerFixture fx)
    {
        this.fx = fx;
        var db = fx.NewDb();
        // xUnit constructs the class again for each test, so seeding is skipped once a business
        // exists.
        if (db.Businesses.Any())
            return;
        var business = new LocalBusiness { ID = 1, Title = "Cafe", CategoryID = 3 };
        business.Tables.Add(new LocalTable { Index = 1, Title = "Table 1", UUID = "table-1", Key = "t1" });
        db.Businesses.Add(business);
        db.Categories.AddRange(new LocalCategory { ID = 1, Title = "Drinks" }, new LocalCategory { ID = 2, Title = "Cakes" },
            new LocalCategory { ID = 3, Title = "Old", IsDelete = true });
        db.Stores.Add(new LocalStore { ID = 1, Name = "Main", BusinessID = 1 });
        // Espresso is unlimited and in store 1, while Iced latte counts 5 and has no store; the
        // tests expect store -1 for no store, and count listings of only limited items that are
        // not deleted (IDs 2 and 3).
        var espresso = new LocalItem { ID = 1, Title = "Espresso", BarCode = "626001", UnLimited = true, CategoryID = 1, BusinessID = 1, StoreID = 1 };
        espresso.Tags.Add(new LocalTag { Title = "hot" });
        db.Items.AddRange(espresso,
            new LocalItem { ID = 2, Title = "Iced latte", BarCode = "626002", Count = 5, CategoryID = 1, BusinessID = 1 },
            new LocalItem { ID = 3, Title = "Cheesecake", Count = 3, CategoryID = 2, BusinessID = 1, StoreID = 1 },
            new LocalItem { ID = 4, Title = "Iced cake", IsDelete = true, CategoryID = 2, BusinessID = 1 },
            new LocalItem { ID = 5, Title = "Old tea", UnLimited = true, CategoryID = 3, BusinessID = 1, StoreID = 1 },
            new LocalItem { ID = 6, Title = "Tea", UnLimited = true, CategoryID = 2, BusinessID = 1 });
        db.Staffs.AddRange(new LocalStaff { ID = 10, Name = "Nima", UserName = "nima", Pin = "1234", Access = Access.Cashier },
            new LocalStaff { ID = 11, Name = "Omid", UserName = "omid", Pin = "5555", Access = Access.Cashier, IsDelete = true },
            new LocalStaff { ID = 12, Name = "Leila", UserName = "leila", Pin = "7777", Access = Access.Administrator });
        // The credit is encrypted with the customer's mobile as pass phrase, in the layout
        // StringCipher.Decrypt reads; the open-bills test expects 20000 back.
        var customer = new LocalCustomer { Name = "Mina", Tel = "09120000001", Credit = Encrypt("20000", "09120000001") };
        var today = DateTime.Now;
        // B1's Key names no table and it is marked Private, but the listing is expected to show it
        // as Public, while B4, keyed to table-1, stays Private.
        var open = new LocalItemBill
        {
            Serial = "B1", Create = today, Key = "elsewhere", InvoiceNumberType = InvoiceNumberType.Private, Customer = customer,
            CustomerCredit = 5000, Cashier = "Sara", Amount = 170000, FinalAmount = 170000, Cash = 100000, Pos = 70000,
            OffType = OffTypeEnum.Percent, OffFactor = 10
        };
        // Price is the line total for 2 units, so the listing is expected to show 170000 / 2 =
        // 85000 per unit.
        open.Orders.Add(new LocalOrder { ItemID = 1, Count = 2, Price = 170000 });
        // A time-based order is expected to be listed with Count equal to PlayerCount (3) and
        // price 0.
        open.Orders.Add(new LocalOrder { ItemID = 3, IsTimeBase = true, PlayerCount = 3, Duration = 1800 });
        // An order with Count 0 is expected to be left out of the listing.
        open.Orders.Add(new LocalOrder { ItemID = 2, Count = 0 });
        // B2 is from yesterday with no amount and B3 is closed, so only B1 and B4 are expected
        // among the open bills.
        db.ItemBill.AddRange(open,
            new LocalItemBill { Serial = "B2", Create = today.AddDays(-1), Cashier = "Reza", Cash = 20000 },
            new LocalItemBill { Serial = "B3", Create = today, PayState = PayState.CLOSED, Cashier = "Sara", Cash = 90000 },
            new LocalItemBill
            {
                Serial = "B4", Create = today.AddDays(-1), Amount = 5000, FinalAmount = 5000, Key = "table-1",
                InvoiceNumberType = InvoiceNumberType.Private, Cashier = "Sara", OffFactor = 1000
            });
        // Sara's open transactions total 1000 + 2000 = 3000 cash, 500 POS and 300 credit; the 999
        // row has Done set and is expected to be left out.
        db.Transactions.AddRange(new LocalTransaction { Cashier = "Sara", Port = Port.CASH, DbAmount = 1000 },
            new LocalTransaction { Cashier = "Sara", Port = Port.CASH, DbAmount = 2000 },
            new LocalTransaction { Cashier = "Sara", Port = Port.POS, DbAmount = 500 },
            new LocalTransaction { Cashier = "Sara", Port = Port.CREDIT, DbAmount = 300 },
            new LocalTransaction { Cashier = "Sara", Port = Port.CASH, DbAmount = 999, Done = today },
            new LocalTransaction { Cashier = "Reza", Port = Port.CASH, DbAmount = 50 });
        db.Printers.Add(new LocalPrinter { Name = "Kitchen", PrinterType = PrinterType.LocalComputer });
        db.SaveChanges();
    }

    [Fact]
    public void ItemsAreFoundByIdTextCategoryAndStore()
    {
        var service = new ItemService(fx.NewDb());

        var espresso = service.Get(1).Item;

        Assert.Equal(("Espresso", "Drinks", 1, "hot"), (espresso.Title, espresso.Category, espresso.Store, espresso.Tags.Single()));
        Assert.Equal(-1, service.Get(2).Item.Store);
        Assert.Equal(new[] { 2, 3 }, service.GetItemsCount().Items.Select(i => i.ID));
        Assert.Equal(new[] { 2 }, service.Search("latte").Items.Select(i => i.ID));
        // 6260 is a prefix of both barcodes, so the search matches on barcode as well as title.
        Assert.Equal(new[] { 1, 2 }, service.Search("6260").Items.Select(i => i.ID).OrderBy(i => i));
        Assert.Equal(new[] { 1, 2 }, service.SearchByCategory(1, 1).Items.Select(i => i.ID).OrderBy(i => i));
        // Category 3 is deleted, so its search is expected to be empty even though item 5 itself
        // is not deleted.
        Assert.Empty(service.SearchByCategory(3, 1).Items);
        // Items 1, 3 and 5 are in store 1, but item 5 is expected to drop out because its category
        // is deleted.
        Assert.Equal(new[] { 1, 3 }, service.SearchByStore(1, 1).Items.Select(i => i.ID).OrderBy(i => i));
    }

    [Fact]
    public async Task ItemsAreDeletedAndGetImages()
    {
        var service = new ItemService(fx.NewDb());

        Assert.True((await service.Delete(6, 1)).Success);
        Assert.Equal(404, (await service.Delete(99, 1)).StatusCode);
        Assert.True(service.UpdateImage(3, "cake.png").Success);
        Assert.Equal(404, service.UpdateImage(99, "cake.png").StatusCode);

        var db = fx.NewDb();
        // Delete is expected to set IsDelete rather than remove the row.
        Assert.True(db.Items.Find(6).IsDelete);
        // The stored image path is expected to carry a resources/ prefix.
        Assert.Equal("resources/cake.png", db.Items.Find(3).Image);
    }

    [Fact]
    public async Task AStoreIsDeletedOnlyOnceEmpty()
    {
        var service = new StroreServices(fx.NewDb());

        Assert.True((await service.Insert(new StoreSerializer { Name = "Back", BusinessID = 1, Address = "Yard" })).Success);
        var back = service.GetAll(1).Stores.Single(s => s.Name == "Back");
        // Store 1 still holds items 1, 3 and 5, so deleting it is refused with the fixed message,
        // while the new empty store is deleted.
        var refused = await service.Delete(1, 1);
        var deleted = await service.Delete(1, back.ID);

        // The store's Business field is expected to give the business title.
        Assert.Equal("Cafe", back.Business);
        Assert.False(refused.Success);
        Assert.Equal("ابتدا کالاهای این انبار را خالی کنید", refused.Message);
        Assert.True(deleted.Success);
        Assert.Equal(new[] { "Main" }, new StroreServices(fx.NewDb()).GetAll(1).Stores.Select(s => s.Name));
    }

    [Fact]
    public async Task ThePosSettingDefaultsAndIsSet()
    {
        var service = new Settingervices(fx.NewDb());

        var before = (await service.GetPos()).Pos;
        service.SetPos(new PosSettingSerializer { Pos = PosType.AsaniPardakht, Address = "127.0.0.1:8888" });
        var after = (await new Settingervices(fx.NewDb()).GetPos()).Pos;

        // Before any SetPos, GetPos is expected to default to AsaniPardakht with an empty address.
        Assert.Equal((PosType.AsaniPardakht, ""), (before.Pos, before.Address));
        Assert.Equal("127.0.0.1:8888", after.Address);
    }

    [Fact]
    public async Task TheCashierIsChangedByPinAndDeletedByUserName()
    {
        var service = new StaffService(fx.NewDb());

        var nima = await service.ChangeCashier("1234");
        var wrong = await service.ChangeCashier("9999");
        // Pin 5555 belongs to Omid, whose row is deleted, so the change is expected to fail.
        var deleted = await service.ChangeCashier("5555");

        Assert.Equal(("Nima", Access.Cashier), (nima.Employee.Name, nima.Employee.Access));
        Assert.Equal(("پین صحیح نیست", 404), (wrong.Message, wrong.StatusCode));
        Assert.False(deleted.Success);
        Assert.Equal(12, (await service.Delete("leila")).Staff.ID);
        Assert.True(fx.NewDb().Staffs.Find(12).IsDelete);
        Assert.Equal(404, (await service.Delete("nobody")).StatusCode);
        // SHA256Hash must give the uppercase hex that Convert.ToHexString produces for SHA-256 of
        // the UTF-8 bytes.
        Assert.Equal(Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("1234"))), StaffService.SHA256Hash("1234"));
    }

    [Fact]
    public async Task TheOpenBillsOfTodayOrWithAnAmountAreListed()
    {
        var factors = (await new OrderService(fx.NewDb()).GetLastFactorAsync()).Factors.OrderBy(f => f.Serial).ToList();

        Assert.Equal(new[] { "B1", "B4" }, factors.Select(f => f.Serial));
        var open = factors[0];
        Assert.Equal(new[] { (1L, 2.0, 85000L), (3L, 3.0, 0L) }, open.Items.Select(i => (i.ID, i.Count, i.Price)));
        Assert.True(open.Items.Last().IsTimeBase);
        Assert.Equal(("09120000001", 20000L), (open.CustomerMobile, open.CustomerRawCredit));
        Assert.Equal(InvoiceNumberType.Public, open.InvoiceNumberType);
        Assert.Equal(InvoiceNumberType.Private, factors[1].InvoiceNumberType);
    }

    [Fact]
    public async Task CashPosAndCreditAreTotalledPerCashier()
    {
        var service = new OrderService(fx.NewDb());

        var bills = (await service.GetCashByCashierAsync()).Result;
        var transactions = (await service.GetTransactionByCashierAsync()).Result;

        var sara = bills["Sara"];
        // B3 is closed and left out, so Sara's cash and POS come from B1 alone; OffFactor is 10
        // percent of 170000 = 17000 from B1 plus the fixed 1000 from B4, giving 18000.
        Assert.Equal((100000L, 70000L, 5000L, 5000L, 18000L), (sara.Cash, sara.Pos, sara.RealCredit, sara.Credit, sara.OffFactor));
        // Reza's 20000 comes from B2, a bill from yesterday, so these totals are not limited to
        // today.
        Assert.Equal(20000, bills["Reza"].Cash);
        Assert.Equal((3000L, 500L, 300L), (transactions["Sara"].Cash, transactions["Sara"].Pos, transactions["Sara"].Credit));
        Assert.Equal(50, transactions["Reza"].Cash);
    }

    [Fact]
    public async Task TheSavedPrintersAreListed()
    {
        var printers = (await new PrinterService(fx.NewDb()).getAllPrinters()).Data;

        Assert.Equal(("Kitchen", PrinterType.LocalComputer), (printers.Single().PrinterName, printers.Single().Type));
    }

    [Fact]
    public void TheErrorLogIsAppendedInAFolderItCreates()
    {
        // The logs/today folders don't exist yet, so Write has to create them.
        var file = Path.Combine(fx.Folder, "logs", "today", "error.log");

        LocalErrorLog.Write(file, LogLevel.Error, "Sync", "first", new InvalidOperationException("boom"));
        LocalErrorLog.Write(file, LogLevel.Warning, "Print", "second");

        var text = File.ReadAllText(file);
        Assert.Contains("Error Sync", text);
        Assert.Contains("boom", text);
        // Level and source are expected on one line, with the message on the next.
        Assert.Contains("Warning Print" + Environment.NewLine + "second", text);
    }

    [Fact]
    public void TimeSeriesAreFilledUpToADateAlsoAcrossTheYearsEnd()
    {
        var start = new DateTime(2026, 12, 29);
        var points = new List<TimeSeries> { new() { _Date = start, Day = start.DayOfYear, Value = 4 } };

        // The first call fills up to the next day; the second continues from the last point across
        // the year's end, where DayOfYear starts again at 1.
        TimeSeries.Normalize(points, new DateTime(2026, 12, 30));
        TimeSeries.Normalize(points, new DateTime(2027, 1, 2));

        Assert.Equal(Enumerable.Range(0, 5).Select(d => start.AddDays(d)), points.Select(p => p._Date));
        // Filled days get the value 0, and the existing point keeps its 4.
        Assert.Equal(new double[] { 4, 0, 0, 0, 0 }, points.Select(p => p.Value));
    }

    [Fact]
    public void ABillBecomesACustomerTransaction()
    {
        var created = new DateTime(2026, 12, 1, 9, 30, 0, DateTimeKind.Utc);
        var bill = new ItemFactorSerializer(new _ItemFactorSerializer
        {
            id = 41, Amount = 170000, Value = 160000, CreateAt = created,
            Items = new List<_ItemSerializer> { new() { Title = "Espresso", Price = 170000, Count = 2 } }
        }, 1, "T-100", "1111", "Cafe", "", true, 200) { Serial = "ABCDEFGHIJKL" };

        var transaction = bill.ToCustomerTransactionSerializer();

        // ID and ClientID both come from id, FinalAmount from Value, and a 12-character serial is
        // cut to its first 8.
        Assert.Equal((41, 41, "ABCDEFGH", 160000L), (transaction.ID, transaction.ClientID, transaction.Serial, transaction.FinalAmount));
        Assert.Equal(created.ToUnixTime(), transaction.Ts);
        // The item price is the line total divided by count: 170000 / 2 = 85000.
        Assert.Equal(85000, transaction.Items.Single().ItemPrice);
        bill.Serial = "B1";
        // A serial shorter than 8 characters is kept whole.
        Assert.Equal("B1", bill.ToCustomerTransactionSerializer().Serial);
    }

    /// <summary>
    /// Writes the layout StringCipher.Decrypt reads (salt, IV, then the AES-CBC cipher, keyed by
    /// PBKDF2 with SHA-256 at 1000 iterations to 32 bytes), with a random salt and IV on every
    /// call.
    /// </summary>
    private static string Encrypt(string text, string passPhrase)
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        var iv = RandomNumberGenerator.GetBytes(16);
        using var aes = Aes.Create();
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, 1000, HashAlgorithmName.SHA256, 32);
        return Convert.ToBase64String([.. salt, .. iv, .. aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv)]);
    }
}
