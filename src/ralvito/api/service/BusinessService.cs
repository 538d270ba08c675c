/*
 * Keeps the local business in step with the cloud. SyncAll runs five remote steps in a fixed
 * order: the business with its tables, then categories, staff, items and stock counts. The staff
 * and item steps run through services built on this class's _db. Business and category changes are
 * saved together before the staff step, so a later failure leaves them written. The first step
 * without a successful response ends the run through Failed, and only a run through all five
 * returns the combined data with status 200. Get returns the first stored business, or null when
 * there is none.
 */
using quavivo.Model;
using quavivo.Repository;
using ralvito.api.Context;
using ralvito.api.helper;
using ralvito.Serializer;

namespace ralvito.api.service;

public class BusinessService : IDisposable
{
    private ralvitoDbContext _db;

    public BusinessService(ralvitoDbContext db)
    {
        _db = db;
    }

    public static LocalBusiness Get(ralvitoDbContext db)
    {
        return db.Businesses.FirstOrDefault();
    }

    /// <summary>
    /// syncs the business, its categories, cashiers, items and stock counts from the cloud; stops at the first step that fails
    /// </summary>
    public async Task<SyncObjectResponseSerializer<SyncAllSerializer>> SyncAll(restClient.IHttpClientFactory factory,
        string terminal, string token, IFileUploadSetting uploadsetting, IServiceScopeFactory service)
    {
        var business = await new BusinessRepository(factory, _db).DoSyncAsync(new SyncSerializer(), token);
        // Checking for != true catches a null response and a false Success in one test.
        if (business?.Success != true)
            return Failed(business);
        // FindAsync looks at tracked entities before the database; an ID not yet stored gets a new
        // row with that same ID.
        var local = await _db.Businesses.FindAsync(business.Data.ID);
        if (local == null)
        {
            local = new LocalBusiness { ID = business.Data.ID };
            _db.Businesses.Add(local);
        }
        local.Title = business.Data.Title;
        local.CategoryID = business.Data.CategoryID;
        // Tables are dropped and rebuilt from the response rather than matched, so a table missing
        // from the cloud disappears locally; a null TableSerializers leaves the business with no
        // tables.
        _db.RemoveRange(local.Tables);
        foreach (var table in business.Data.TableSerializers ?? new List<BusinessTableSerializer>())
        {
            local.Tables.Add(new LocalTable { Index = table.Index, Title = table.Title, UUID = table.UUID, Key = table.Key });
        }

        var categories = await new CategoryRepository(factory, service).DoSyncAsync(new SyncSerializer(), token);
        if (categories?.Success != true)
            return Failed(categories);
        // A category not yet stored is added as the received object itself; a known one takes only
        // Title and IsDelete.
        foreach (var category in categories.Data)
        {
            var localCategory = await _db.Categories.FindAsync(category.ID);
            if (localCategory == null)
            {
                _db.Categories.Add(category);
                continue;
            }
            localCategory.Title = category.Title;
            localCategory.IsDelete = category.IsDelete;
        }
        await _db.SaveChangesAsync();

        var staff = await new StaffService(_db).Sync(factory, terminal, service, token);
        if (!staff.Success)
            return Failed(staff);
        var itemService = new ItemService(_db);
        var items = await itemService.Sync(factory, terminal, token, uploadsetting, service);
        if (!items.Success)
            return Failed(items);
        // The counts run on the same ItemService after the items sync, and their result is read
        // from Items, not Data.
        var counts = await itemService.ItemCountSync(factory, token, service);
        if (!counts.Success)
            return Failed(counts);

        return new SyncObjectResponseSerializer<SyncAllSerializer>(new SyncAllSerializer
        {
            Business = business.Data,
            Categories = categories.Data,
            Staff = staff.Data,
            Items = items.Data,
            ItemCount = counts.Items
        }, "", true, 200);
    }

    /// <summary>
    /// A null step, meaning no response at all, gives the fixed connection message with 503;
    /// otherwise the step's own message and status are passed on.
    /// </summary>
    private static SyncObjectResponseSerializer<SyncAllSerializer> Failed(BaseResponse step)
    {
        return new SyncObjectResponseSerializer<SyncAllSerializer>(null, step?.Message ?? "ارتباط با سرور امکان پذیر نیست",
            false, step?.StatusCode ?? 503);
    }

    public void Dispose()
    {
    }
}
