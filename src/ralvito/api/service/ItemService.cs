/*
 * Serves item records from a local EF Core database and keeps them in step with a remote server.
 * The read methods project items into _ItemSerializer rows and wrap them in response objects that
 * carry a message, a success flag and a status code; GetAll and Sync first look up the current
 * business through BusinessService.Get and answer 401 when it is null. Sync and ItemCountSync pull
 * data through ItemRepository, write it into the same context and then save. Sync also keeps a
 * per-terminal timestamp in SyncInformations and downloads images only after that save succeeds.
 * Every method shares one context, which is either resolved from a scope this service owns and
 * releases in Dispose, or passed in by the caller.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ralvito.api.Context;
using ralvito.api.helper;
using ralvito.Serializer;
using quavivo.Model;
using quavivo.Repository;
using restClient;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ralvito.api.service
{
    public class ItemService : IDisposable
    {
        /// <summary>
        /// Shared by every method; when built from a scope factory, this context lives only as long
        /// as _scope.
        /// </summary>
        private ralvitoDbContext _db;
        /// <summary>
        /// Set only by the scope-factory constructor and left null by the other one, so Dispose
        /// then leaves the caller's context alone.
        /// </summary>
        private IServiceScope _scope;
        public ItemService(IServiceScopeFactory service)
        {
            // The scope is kept rather than disposed here because the context resolved from it
            // would be disposed with it and every later query would fail.
            _scope = service.CreateScope();
            _db = _scope.ServiceProvider.GetService<ralvitoDbContext>();
        }
        /// <summary>
        /// The caller keeps ownership of db; Dispose does nothing to it.
        /// </summary>
        public ItemService(ralvitoDbContext db)
        {
            _db = db;
        }
        public ItemSerializer Get(int id)
        {
            // Matches on ID alone with no IsDelete filter, so a soft-deleted item is still
            // returned; with no match res is null and is wrapped with success true and 200. Store
            // becomes -1 when the item has no store.
            var res = _db.Items.Where(p => p.ID == id).Select(
            x => new _ItemSerializer
            {
                Category = x.Category.Title,
                ID = x.ID,
                Title = x.Title,
                Image = x.Image,
                uuid = x.UUID,
                Price = x.Price,
                Tax = x.Tax,
                Off = x.Off,
                Store = x.Store == null ? -1 : x.Store.ID,
                Description = x.Description,
                Count = x.Count,
                UnLimited = x.UnLimited,
                Tags = x.Tags.Select(xx => xx.Title).ToList()
            }).SingleOrDefault();
            return new ItemSerializer(res, "", true, 200);
        }
        public ItemsSerializer GetAll()
        {
            // A null business ends the call with 401 before any item is read.
            var businessobj = BusinessService.Get(_db);
            if (businessobj == null)
            {
                return new ItemsSerializer(null, "", false, 401);
            }
            // A business with CategoryID 10 gets only the default items, with the message "fmcg
            // mode"; this branch filters on IsDefaultItem alone and does not exclude deleted
            // items.
            if (businessobj.CategoryID == 10)
            {
                // BusinessID on every row is taken from the current business, not from the item.
                var defaults = _db.Items.Where(p => p.IsDefaultItem).OrderBy(p => p.Category).Select(
                x => new _ItemSerializer
                {
                    Category = x.Category.Title,
                    ID = x.ID,
                    Title = x.Title,
                    BusinessID = businessobj.ID,
                    Image = x.Image,
                    uuid = x.UUID,
                    Price = x.Price,
                    Index = x.Index,
                    Cost = x.Cost,
                    Count = x.Count,
                    CategoryID = x.CategoryID,
                    Tax = x.Tax,
                    IsDefaultItem = x.IsDefaultItem,
                    Off = x.Off,
                    Store = x.Store == null ? -1 : x.Store.ID,
                    Description = x.Description,
                    Tags = x.Tags.Select(xx => xx.Title).ToList(),
                    UnLimited = x.UnLimited
                }).ToList();
                return new ItemsSerializer(defaults, "fmcg mode", true, 200);
            }
            // In every other case, all items that are not deleted are listed, across all
            // businesses.
            var res = _db.Items.Where(p => !p.IsDelete).OrderBy(p => p.Category).Select(
            x => new _ItemSerializer
            {
                Category = x.Category.Title,
                ID = x.ID,
                Title = x.Title,
                BusinessID = businessobj.ID,
                Image = x.Image,
                uuid = x.UUID,
                Price = x.Price,
                Index = x.Index,
                Cost = x.Cost,
                Count = x.Count,
                CategoryID = x.CategoryID,
                Tax = x.Tax,
                IsDefaultItem = x.IsDefaultItem,
                Off = x.Off,
                Store = x.Store == null ? -1 : x.Store.ID,
                Description = x.Description,
                Tags = x.Tags.Select(xx => xx.Title).ToList(),
                UnLimited = x.UnLimited
            }).ToList();
            return new ItemsSerializer(res, "", true, 200);
        }

        public ItemCountSerializer GetItemsCount()
        {
            var businessobj = BusinessService.Get(_db);
            // Returns ID and Count only for items that are neither deleted nor unlimited, in ID
            // order, so Unlimited is false in every row.
            var res = _db.Items.Where(p => !p.IsDelete).OrderBy(p => p.ID)
                .Where(p => !p.UnLimited)
                .Select(x => new _ItemCountSerializer
                {
                    ID = x.ID,
                    Count = x.Count,
                    Unlimited = x.UnLimited
                }).ToList();
            return new ItemCountSerializer(res, "", true, 200);
        }

        public ItemsSerializer SearchByCategory(int category, int idb)
        {
            // Requires the item to belong to business idb, to be undeleted, and to sit in category
            // `category`, which itself must be undeleted. The rows omit BusinessID, CategoryID and
            // UnLimited, which GetAll fills.
            var res = _db.Items.Where(p => p.Business.ID == idb && !p.IsDelete && p.Category.ID == category && !p.Category.IsDelete).Select(
            x => new _ItemSerializer
            {
                Category = x.Category.Title,
                ID = x.ID,
                Price = x.Price,
                Title = x.Title,
                Image = x.Image,
                uuid = x.UUID,
                Tax = x.Tax,
                Off = x.Off,
                Count = x.Count,
                Description = x.Description,
                Store = x.Store == null ? -1 : x.Store.ID,
                Tags = x.Tags.Select(xx => xx.Title).ToList()
            }).ToList();
            return new ItemsSerializer(res, "", true, 200);
        }
        public ItemsSerializer SearchByStore(int store, int idb)
        {
            // Same filters as SearchByCategory, except that it matches on the store; items whose
            // category is deleted are still excluded.
            var res = _db.Items.Where(p => p.Business.ID == idb && !p.IsDelete && p.Store.ID == store && !p.Category.IsDelete).Select(
            x => new _ItemSerializer
            {
                Category = x.Category.Title,
                ID = x.ID,
                Price = x.Price,
                Title = x.Title,
                Image = x.Image,
                uuid = x.UUID,
                Tax = x.Tax,
                Off = x.Off,
                Count = x.Count,
                Store = x.Store == null ? -1 : x.Store.ID,
                Description = x.Description,
                Tags = x.Tags.Select(xx => xx.Title).ToList()
            }).ToList();
            return new ItemsSerializer(res, "", true, 200);
        }
        public ItemsSerializer Search(string text)
        {
            // The title matches anywhere, but the barcode matches only as a prefix. For example,
            // "12" matches barcode "1234" but not "5123". No business or category filter is
            // applied.
            var res = _db.Items.Where(p => (p.Title.Contains(text) || p.BarCode.StartsWith(text)) && !p.IsDelete).Select(
            x => new _ItemSerializer
            {
                Category = x.Category.Title,
                CategoryID = x.CategoryID,
                ID = x.ID,
                Title = x.Title,
                Price = x.Price,
                Image = x.Image,
                uuid = x.UUID,
                UnLimited = x.UnLimited,
                Tax = x.Tax,
                Off = x.Off,
                Count = x.Count,
                Store = x.Store == null ? -1 : x.Store.ID,
                Description = x.Description,
                Tags = x.Tags.Select(xx => xx.Title).ToList()
            }).ToList();
            return new ItemsSerializer(res, "", true, 200);
        }
        public async Task<SyncResponseSerializer<ItemSyncSerializer>> Sync(IHttpClientFactory factory, string terminal, string token, IFileUploadSetting uploadsetting, IServiceScopeFactory service, SyncSerializer dataJs = null)
        {

            var businessobj = BusinessService.Get(_db);
            if (businessobj == null)
            {
                return new SyncResponseSerializer<ItemSyncSerializer>(null, "", false, 401);
            }
            // Holds one item-sync record per terminal; SingleOrDefault throws if two exist.
            var info = _db.SyncInformations.SingleOrDefault(x => x.SyncType == SyncInformation.SyncInformationType.Item && x.TerminalID == terminal);
            // With no stored record, last stays 0, the earliest Unix time.
            long last = 0;

            if (info != null)
            {
                last = restClient.helper.DateTimeHelper.ToUnixTime(info.Time);
            }
            // The client can lower the watermark but never raise it. With a stored 5000 and
            // dataJs.LastSync 4000 the request uses 4000; with 6000 it keeps 5000.
            if (dataJs != null && dataJs.LastSync < last)
            {
                last = dataJs.LastSync;
            }
            ItemRepository repository = new(factory, service);
            // The resources directory is prepared before the image downloads at the end.
            UploadFile.EnsureResourcesDirectory(uploadsetting);
            var synced = await repository.DoSyncAsync(new SyncSerializer()
            {
                LastSync = last
            }, token);
            // A failed remote sync is passed straight back and nothing is written locally.
            if (!synced.Success)
            {
                return synced;
            }
            // True when the local table already holds any item. Only then are existing rows looked
            // up by ID; an empty table skips the lookups, so every incoming item is inserted.
            bool firstSync = await _db.Items.AnyAsync();
            foreach (ItemSyncSerializer item in synced.Data)
            {
                // Items whose category is missing locally are not stored, but they remain in
                // synced.Data, so their images are still downloaded below.
                var category = await _db.Categories.FindAsync(item.CategoryID);
                if (category != null)
                {
                    LocalItem resitem = null;

                    if (firstSync)
                    {
                        resitem = await _db.Items.FindAsync(item.ID);
                    }
                    bool add = false;
                    if (resitem == null)
                    {
                        resitem = new LocalItem();
                        resitem.BusinessID = businessobj.ID;
                        add = true;
                    }
                    resitem.IsDefaultItem = item.IsDefaultItem;
                    resitem.IsDelete = item.IsDelete;
                    resitem.Modify = item.Modify;
                    // Explicit casts to long; any fractional part is dropped toward zero.
                    resitem.Off = (long)item.Off;
                    resitem.Tax = (long)item.Tax;
                    resitem.Status = item.Status;
                    resitem.Title = item.Title;
                    resitem.UUID = item.UUID;
                    resitem.BarCode = item.BarCode;
                    resitem.BusinessID = businessobj.ID;
                    resitem.CategoryID = item.CategoryID;
                    resitem.Cost = item.Cost;
                    resitem.Description = item.Description;
                    resitem.Count = item.Count;
                    resitem.Price = item.Price;
                    // The stored path is normalized, while the download below still uses the raw
                    // remote path.
                    resitem.Image = UploadFile.NormalizeResourcePath(item.Image);
                    // The remote flag is inverted: IsLimited true becomes UnLimited false.
                    resitem.UnLimited = !item.IsLimited;
                    resitem.PrinterType = item.PrinterType;
                    if (add)
                    {
                        // The ID is copied only on insert, so the local key equals the remote ID
                        // and later FindAsync(item.ID) calls find the row.
                        resitem.ID = item.ID;
                        _db.Items.Add(resitem);
                    }
                }
            }
            bool addinfo = false;
            if (info == null)
            {
                addinfo = true;
                info = new SyncInformation();
                info.SyncType = SyncInformation.SyncInformationType.Item;
                info.TerminalID = terminal;
            }
            // Stores the server's LastSync rather than the local clock, so the next request
            // continues from the server's watermark.
            info.Time = restClient.helper.DateTimeHelper.FromUnixTime(synced.LastSync);
            if (addinfo) { _db.SyncInformations.Add(info); }
            try
            {
                // One save covers all item changes together with the sync record. On failure the
                // call returns 500 with the exception message, and no images are downloaded.
                await _db.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return new SyncResponseSerializer<ItemSyncSerializer>(null, e.Message, false, 500);
            }
            // Images are fetched one at a time after the save, so an exception thrown here leaves
            // Sync with the data already saved.
            foreach (var item in synced.Data)
            {
                if (!string.IsNullOrWhiteSpace(item.Image))
                {
                    var bytes = await repository.DownloadFile(item.Image);
                    UploadFile.Download(item.Image, bytes, uploadsetting);
                }
            }
            return synced;
        }

        public async Task<ItemCountSerializer> ItemCountSync(IHttpClientFactory factory, string token, IServiceScopeFactory service)
        {
            try
            {
                // If no business is found, reading businessobj.ID throws and the catch below
                // returns 404, as does any other exception in this block.
                var businessobj = BusinessService.Get(_db);
                ItemRepository repository = new(factory, service);
                var res = await repository.DoItemCountSyncAsync(token, businessobj.ID);
                if (res.Success)
                {

                    foreach (var item in res.Items)
                    {
                        // Items unknown locally are skipped.
                        var resitem = await _db.Items.FindAsync(item.ID);
                        if (resitem != null)
                        {
                            resitem.UnLimited = item.Unlimited;
                            // Count is overwritten only for limited items; unlimited ones keep
                            // their old local count.
                            if (!item.Unlimited)
                            {
                                resitem.Count = item.Count;
                            }
                        }
                    }

                    _db.SaveChanges();
                    return res;
                }
            }
            catch
            {

                return new ItemCountSerializer(null, "", false, 404);

            }
            // Reached when the remote response reports failure; it gives the same 404 as the
            // exception path.
            return new ItemCountSerializer(null, "", false, 404);
        }
        public async Task<ItemSerializer> Delete(int id, int bid)
        {
            try
            {
                // Scoped to business bid, so an item of another business, or a missing one, yields
                // 404.
                var data = _db.Items.Where(p => p.ID == id && p.BusinessID == bid).SingleOrDefault();
                if (data == null)
                {
                    return new ItemSerializer(null, "", false, 404);
                }
                // A soft delete: the row stays, and the queries that filter on IsDelete stop
                // returning it.
                data.IsDelete = true;
                await _db.SaveChangesAsync();
                return new ItemSerializer(null, "", true, 200);
            }
            catch (Exception)
            {
                return new ItemSerializer(null, "", false, 404);
            }
        }


        /// <summary>
        /// The local item is looked up by id alone, while the remote call gets bid as well. The
        /// count defaults to 0 and replaces the local Count on success.
        /// </summary>
        public async Task<ItemSerializer> AssignBarcode(IHttpClientFactory factory, string barcode, int id, string token, string terminal, IFileUploadSetting uploadsetting, IServiceScopeFactory service, int bid, int count = 0)
        {
            var item = await _db.Items.FindAsync(id);
            if (item == null)
            {
                return new ItemSerializer { Success = false, Message = "کالا پیدا نشد" };
            }
            ItemRepository repository = new(factory, service);
            // The remote server is updated first, and the local row changes only if it accepts.
            var res = await repository.DoAssignBarcode(bid, id, barcode, count, token);
            if (res.Success)
            {
                item.BarCode = barcode;
                item.Count = count;
                try
                {
                    await _db.SaveChangesAsync();
                }
                catch
                {
                    // Here the remote side has already accepted the barcode but the local save
                    // failed, so the two now differ until the next sync.
                    return new ItemSerializer { Success = false, Message = "نیاز به سینک با سرور هست" };
                }
            }
            // On remote failure the remote response is returned unchanged and the local row is
            // untouched.
            return res;
        }
        public ItemSerializer UpdateImage(int id, string filePath)
        {
            var item = _db.Items.Where(p => p.ID == id).SingleOrDefault();
            if (item == null)
            {
                return new ItemSerializer(null, "", false, 404);
            }
            // The stored path gets a "resources/" prefix while the response carries the bare
            // filePath; for example, "a.png" is stored as "resources/a.png" and returned as
            // "a.png".
            item.Image = $"resources/{filePath}";
            _db.SaveChanges();
            var itm = new _ItemSerializer { ID = id, Image = filePath };
            return new ItemSerializer(itm, "", true, 200);
        }

        public void Dispose()
        {
            // Null-conditional, because the context-taking constructor leaves _scope null.
            _scope?.Dispose();
        }
    }
}
