// Stand-in for the product's cloud API (login, token renewal, sync, customers, bills, cash closings), which can't be
// had here. It answers the routes that src/quavivo/Repository calls from data.json beside it, and keeps in memory what
// is posted to it. Its sign-in is a plain stand-in: one user, tokens that live as long as the process.
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using quavivo.Repository;
using quavivo.Serializer;
using ralvito.Serializer;
using ralvito.Serializer.auth;
using restClient.helper;
using CustomerSerializer = ralvito.Serializer.CustomerSerializer;
using _CustomerSerializer = ralvito.Serializer._CustomerSerializer;

namespace cloud;

public class CloudData
{
    public JObject User { get; set; }
    public JObject Business { get; set; }
    public JArray Categories { get; set; }
    public JArray Items { get; set; }
    public JArray Cashiers { get; set; }
    public List<_CustomerSerializer> Customers { get; set; }

    public HashSet<string> Tokens { get; } = new();
    public HashSet<string> RefreshTokens { get; } = new();
    public List<NewItemFactorSerializer> Bills { get; } = new();
    public List<NewItemFactorSerializer> Refused { get; } = new();
    public List<BusinessCloseCashedSerializer> Closings { get; } = new();

    public (string, string) Issue()
    {
        var (token, refreshToken) = (Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"));
        Tokens.Add(token);
        RefreshTokens.Add(refreshToken);
        return (token, refreshToken);
    }
}

public static class CloudStub
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var data = JsonConvert.DeserializeObject<CloudData>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        builder.Services.AddSingleton(data);
        var app = builder.Build();

        var gate = new SemaphoreSlim(1);
        app.Use(async (context, next) =>
        {
            await gate.WaitAsync();
            try { await next(); }
            finally { gate.Release(); }
        });

        app.MapPost("/login", async (HttpRequest request) =>
        {
            var login = await Body<TokenRequestSerializer>(request);
            if (login.Username != (string)data.User["Username"] || login.Password != (string)data.User["Password"])
            {
                return Json(new LoginRepository.Message
                {
                    Status = 401,
                    Data = new TokenResponseSerializer(null, "نام کاربری یا رمز عبور اشتباه است", false, 401)
                }, 401);
            }
            var staff = data.User["Staff"].ToObject<StaffObjectSerializer>();
            staff.Businesses = new List<ObjectBusinessSerializer> { data.Business.ToObject<ObjectBusinessSerializer>() };
            var response = new TokenResponseSerializer(staff, "", true, 200);
            (response.Token, response.RefreshToken) = data.Issue();
            return Json(new LoginRepository.Message { Status = 200, Data = response });
        });

        app.MapPost("/token/refresh", async (HttpRequest request) =>
        {
            var refreshToken = (string)(await Body<JObject>(request))["refreshToken"];
            if (refreshToken == null || !data.RefreshTokens.Remove(refreshToken))
                return Json(new TokenResponseSerializer(null, "توکن نامعتبر است", false, 401), 401);
            var (token, renewed) = data.Issue();
            return Json(new { token, refreshToken = renewed });
        });

        // image files are fetched without a token
        app.MapGet("/files/{name}", (string name) =>
        {
            var path = Path.Combine(AppContext.BaseDirectory, "files", Path.GetFileName(name));
            return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
        });

        var api = app.MapGroup("").AddEndpointFilter(async (context, next) =>
            data.Tokens.Contains(context.HttpContext.Request.Headers.Authorization.ToString().Replace("Bearer ", ""))
                ? await next(context)
                : Results.StatusCode(401));

        api.MapPost("/business/sync", (HttpRequest request) =>
        {
            var business = (JObject)data.Business.DeepClone();
            if (request.Headers["version"] != "1.6")
                business.Remove("TableSerializers");
            return Json(new SyncObjectResponseSerializer<JObject>(business, "", true, 200));
        });
        api.MapPost("/category/sync", async (HttpRequest request) => Changed(data.Categories, await Body<SyncSerializer>(request)));
        api.MapPost("/item/sync", async (HttpRequest request) => Changed(data.Items, await Body<SyncSerializer>(request)));
        api.MapPost("/cashier/sync", async (HttpRequest request) => Changed(data.Cashiers, await Body<SyncSerializer>(request)));

        api.MapGet("/item/{bid}/store/count", (int bid) => Json(new ItemCountSerializer(data.Items
            .Where(i => (int)i["BusinessID"] == bid)
            .Select(i => new _ItemCountSerializer { ID = (int)i["ID"], Count = (double)i["Count"], Unlimited = !(bool)i["IsLimited"] })
            .ToList(), "", true, 200)));

        api.MapPut("/item/{bid}/{id}/{barcode}/{count}", (int bid, int id, string barcode, int count) =>
        {
            var item = data.Items.FirstOrDefault(i => (int)i["ID"] == id && (int)i["BusinessID"] == bid);
            if (item == null)
                return Json(new ItemSerializer(null, "کالا پیدا نشد", false, 404), 404);
            item["BarCode"] = barcode;
            item["Count"] = count;
            item["Modify"] = DateTime.UtcNow;
            return Json(new ItemSerializer(item.ToObject<_ItemSerializer>(), "", true, 200));
        });

        api.MapGet("/customer/{bid}/customer={mobile}", (int bid, string mobile) =>
            data.Customers.FirstOrDefault(c => c.Mobile == mobile) is { } customer
                ? Json(new CustomerSerializer(customer, "", true, 200))
                : Json(new CustomerSerializer(null, "مشتری پیدا نشد", false, 404), 404));

        api.MapPost("/customer/{bid}", async (int bid, HttpRequest request) =>
        {
            var obj = await Body<CustomerObject>(request);
            var customer = new _CustomerSerializer
            {
                ID = data.Customers.Select(c => c.ID).DefaultIfEmpty().Max() + 1,
                FullName = obj.FullName,
                Mobile = obj.Mobile,
                Address = obj.Address
            };
            data.Customers.Add(customer);
            return Json(new CustomerSerializer(customer, "", true, 201));
        });

        api.MapPatch("/customer/{bid}/{id}", async (int bid, int id, HttpRequest request) =>
        {
            var customer = data.Customers.FirstOrDefault(c => c.ID == id);
            if (customer == null)
                return Json(new CustomerSerializer(null, "مشتری پیدا نشد", false, 404), 404);
            var obj = await Body<CustomerObject>(request);
            (customer.FullName, customer.Mobile, customer.Address) = (obj.FullName, obj.Mobile, obj.Address);
            return Json(new CustomerSerializer(customer, "", true, 200));
        });

        api.MapGet("/customer/{bid}/list", (int bid, int page, int count) => Json(new CustomerListSerializer(data.Customers
            .Skip((page - 1) * count).Take(count)
            .Select(c => new _CustomerListInfoSerializer
            {
                ID = c.ID,
                FullName = c.FullName,
                Mobile = c.Mobile,
                Credit = c.Credit,
                Address = c.Address
            }).ToList(), data.Customers.Count, "", true, 200)));

        api.MapGet("/customer/history/{bid}/id={id}", (int bid, int id, DateTime from, DateTime to, int page, int count) =>
        {
            var bills = data.Bills
                .Select(b => (Bill: b, Date: DateTimeHelper.FromUnixTime(b.CreateAt)))
                .Where(b => b.Bill.CustomerID == id && b.Date >= from && b.Date < to.AddDays(1))
                .ToList();
            return Json(new CustomerFactorsReportSerializer(bills.Skip((page - 1) * count).Take(count)
                .Select(b => new CustomerFactorReportSerializer
                {
                    Amount = b.Bill.Amount,
                    FinalAmount = b.Bill.FinalAmount,
                    Tax = b.Bill.Tax,
                    Off = b.Bill.Off,
                    Ts = b.Bill.CreateAt,
                    Date = b.Date
                }).ToList()) { Count = bills.Count });
        });

        api.MapPost("/order", async (HttpRequest request) =>
        {
            var bill = await Body<NewItemFactorSerializer>(request);
            if (bill.Items == null || bill.Items.Count == 0)
            {
                data.Refused.Add(bill);
                return Json(new ItemFactorSerializer(null, 0, "", "", "", "فاکتور بدون کالا ثبت نمی شود", false, 400), 400);
            }
            data.Bills.Add(bill);
            var stored = new _ItemFactorSerializer
            {
                id = data.Bills.Count,
                UUID = Guid.NewGuid().ToString(),
                Amount = bill.Amount,
                Value = bill.FinalAmount,
                Off = bill.Off,
                Tax = bill.Tax,
                CreateAt = DateTimeHelper.FromUnixTime(bill.CreateAt),
                Items = bill.Items.Select(i => new _ItemSerializer
                {
                    ID = (int)i.ID,
                    Title = i.Title,
                    Price = i.Price,
                    Count = i.Count,
                    Tax = i.Tax,
                    Off = i.Off,
                    Description = i.Description
                }).ToList()
            };
            return Json(new ItemFactorSerializer(stored, (int)data.Business["ID"], "", bill.Pin,
                (string)data.Business["Title"], "", true, 201, bill.CustomerID ?? 0, bill.CustomerName, "", bill.Title));
        });

        api.MapPatch("/business/{bid}/closed", async (int bid, HttpRequest request) =>
        {
            data.Closings.Add(await Body<BusinessCloseCashedSerializer>(request));
            return Json(new ItemFactorSerializer());
        });

        return app;
    }

    private static IResult Changed(JArray rows, SyncSerializer sync)
    {
        var since = DateTimeHelper.FromUnixTime(sync.LastSync);
        return Json(new SyncResponseSerializer<JToken>(rows.Where(r => (DateTime)r["Modify"] > since).ToList(), "", true, 200));
    }

    private static async Task<T> Body<T>(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body);
        return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
    }

    private static IResult Json(object value, int status = 200)
    {
        return Results.Content(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, status);
    }
}
