/*
 * Lists, soft-deletes and inserts stores for a business. GetAll returns only stores not marked
 * deleted, Delete refuses a store that still holds items, and every method wraps its result in a
 * response with a status code.
 */
using ralvito.api.Context;
using ralvito.Serializer;
using quavivo.Model;

namespace ralvito.api.service;

public class StroreServices : IDisposable
{
    private ralvitoDbContext _db;

    public StroreServices(ralvito.api.Context.ralvitoDbContext db)
    {
        _db = db;
    }

    public StoresSerializer GetAll(int bid)
    {
        // Business is projected to its Title inside the query, so no separate load of the business
        // is needed.
        var stores = _db.Stores.Where(p => p.BusinessID == bid && !p.IsDelete).Select(s => new StoreSerializer
        {
            Address = s.Address,
            Business = s.Business.Title,
            ID = s.ID,
            Name = s.Name,
            Phone = s.Phone
        }).ToList();
        return new StoresSerializer(stores, "", true, 200);
    }

    public async Task<StoresSerializer> Delete(int bid, int store)
    {
        try
        {
            // If no store matches, reading Items throws, and the catch below reports the error as
            // a 404.
            LocalStore localStore = _db.Stores.SingleOrDefault(x => x.BusinessID == bid && x.ID == store);
            if (localStore!.Items.Count > 0)
            {
                // The refusal uses status 404 plus an Errors entry on the Items field, the same
                // shape as the catch below.
                var response = new StoresSerializer(null, "ابتدا کالاهای این انبار را خالی کنید", false, 404);
                response.Errors = new List<Error>();
                response.Errors.Add(new Error
                {
                    Description = "ابتدا کالاهای این انبار را خالی کنید",
                    Field = "Items"
                });
                return response;
            }
            // Deletion only sets IsDelete; the row stays in the table, and GetAll then omits it.
            localStore.IsDelete = true;
            await _db.SaveChangesAsync();
            return new StoresSerializer(null, "", true, 201);
        }
        catch (Exception ex)
        {
            var message = ex.InnerException?.Message ?? ex.Message;
            var response = new StoresSerializer(null, message, false, 404);
            response.Errors = new List<Error>();
            response.Errors.Add(new Error
            {
                Description = message,
                Field = "Items"
            });
            return response;
        }
    }

    public async Task<StoresSerializer> Insert(StoreSerializer obj)
    {
        try
        {
            // IsDelete is left at its default, and success returns 201 with no data.
            LocalStore localStore = new LocalStore();
            localStore.Address = obj.Address;
            localStore.Phone = obj.Phone;
            localStore.Name = obj.Name;
            localStore.BusinessID = obj.BusinessID;
            _db.Stores.Add(localStore);
            await _db.SaveChangesAsync();
            return new StoresSerializer(null, "", true, 201);
        }
        catch (Exception ex)
        {
            return new StoresSerializer(null, ex.Message, false, 404);
        }
    }

    public void Dispose()
    {
    }
}
