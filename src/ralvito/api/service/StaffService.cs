/*
 * Manages local staff records: it hashes input with SHA-256, soft-deletes a user, switches the
 * active cashier by PIN and syncs the staff list from the remote server. The service gets its
 * context either directly or from a scope it creates and owns. Sync first makes sure a local guest
 * user exists. It then picks the last sync time for the terminal and type, fetches changes since
 * that time, upserts them and records the server's new sync time.
 */
using System.Security.Cryptography;
using System.Text;
using restClient;
using restClient.helper;
using quavivo.Repository;
using ralvito.Serializer;
using quavivo.Model;
using ralvito;
using ralvito.api.Context;
using ralvito.Domains;
using Microsoft.EntityFrameworkCore;

namespace ralvito.api.service;

public class StaffService : IDisposable
{
    #region Constructor

    private ralvito.api.Context.ralvitoDbContext _db;
    private IServiceScope _scope;

    /// <summary>
    /// This constructor creates and keeps its own scope, so the context lives until Dispose. The
    /// other constructor leaves _scope null and leaves the context to whoever supplied it.
    /// </summary>
    public StaffService(IServiceScopeFactory service)
    {
        _scope = service.CreateScope();
        _db = _scope.ServiceProvider.GetService<ralvitoDbContext>()!;
    }
    public StaffService(ralvito.api.Context.ralvitoDbContext db)
    {
        _db = db;
    }
    #endregion
    #region Method

    public static string SHA256Hash(string input)
    {
        using (SHA256 sha256 = SHA256.Create())
        {
            byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(input));

            // BitConverter gives dash-separated uppercase hex pairs, so removing the dashes yields
            // a 64-character uppercase hex string.
            return BitConverter.ToString(hash).Replace("-", "");
        }
    }

    public (StaffObjectSerializer, List<Error>, LicenceType) Login(string username, string password)
    {
        return (null, null, LicenceType.Prime);
    }

    public async Task<StaffSerializer> Delete(string username)
    {
        try
        {
            // First throws when no user has that name. The catch turns that, and any save failure,
            // into a failure response with status 404.
            var obj = _db.Staffs.Where(p => p.UserName == username).First();
            obj.IsDelete = true;
            await _db.SaveChangesAsync();
            return new StaffSerializer(new StaffObjectSerializer() { ID = obj.ID }, string.Empty, true, 200);
        }
        catch (Exception)
        {
            return new StaffSerializer(null, string.Empty, false, 404);
        }

    }

    public async Task<EmployeeSerializer> ChangeCashier(string pin)
    {
        // Matches a non-deleted staff member with one of the four listed access levels.
        // SingleOrDefaultAsync throws if two such members share the PIN, and no match returns a
        // 404 response.
        if (await _db.Staffs.SingleOrDefaultAsync(x => x.Pin == pin && !x.IsDelete && (x.Access == Access.Cashier || x.Access == Access.Guest || x.Access == Access.Administrator || x.Access == Access.SuperAdministrator)) is LocalStaff staff)
        {
            return new EmployeeSerializer(new EmployeeObjectSerializer
            {
                Name = staff.Name,
                ProfileImage = staff.ProfileImage,
                Access = staff.Access,
                Pin = staff.Pin,

            }, "", true, 200);
        }
        return new EmployeeSerializer(new EmployeeObjectSerializer(), "پین صحیح نیست", false, 404);
    }

    public async Task<SyncResponseSerializer<EmployeeObjectSerializer>> Sync(restClient.IHttpClientFactory factory, string terminal, IServiceScopeFactory service, string token, SyncSerializer dataJs = null, quavivo.Model.SyncInformation.SyncInformationType type = quavivo.Model.SyncInformation.SyncInformationType.Employee)
    {
        LocalBusiness businessobj = BusinessService.Get(_db);
        // The guest user, with ID -1 and PIN 0000, is only added to the context here. It is saved
        // by the SaveChanges at the end, so a failed remote sync returns before storing it.
        var mehman = _db.Staffs.Any(x => x.Access == Access.Guest);
        if (!mehman)
        {
            LocalStaff mehmanUser = new LocalStaff();
            mehmanUser.ID = -1;
            mehmanUser.Access = Access.Guest;
            mehmanUser.BusinessID = businessobj.ID;
            mehmanUser.IsDelete = false;
            mehmanUser.LastName = "مهمان";
            mehmanUser.Name = "مهمان";
            mehmanUser.NationalCode = "مهمان";
            mehmanUser.Pin = "0000";
            mehmanUser.ProfileImage = "";
            mehmanUser.UserName = "guest";
            _db.Staffs.Add(mehmanUser);
        }

        quavivo.Model.SyncInformation? info = _db.SyncInformations.SingleOrDefault(x => x.SyncType == type && x.TerminalID == terminal);
        bool infoInsert = false;
        long LastSync = 0;
        if (info != null)
        {
            LastSync = info.Time.ToUnixTime();
        }
        else
        {
            infoInsert = true;
            info = new quavivo.Model.SyncInformation()
            {
                SyncType = type,
                TerminalID = terminal
            };
        }
        // A caller can move the start earlier but never later: stored 500 with caller 300 gives
        // 300, while stored 500 with caller 700 keeps 500.
        if (dataJs != null && dataJs.LastSync < LastSync)
        {
            LastSync = dataJs.LastSync;
        }
        var srepo = new StaffRepository(factory, service);
        var synced = await srepo.DoSyncAsync(new SyncSerializer() { LastSync = LastSync }, token);
        if (!synced.Success)
        {
            return synced;
        }

        var syncedOrdered = synced.Data.OrderBy(x => x.Access);
        foreach (var item in syncedOrdered)
        {
            // Remote guest records are skipped, so the local guest stays as created above. Other
            // records are upserted by StaffID, keeping the server's ID as the local key.
            if (item.Access != Access.Guest)
            {
                bool insert = false;
                var staff = await _db.Staffs.FindAsync(item.StaffID);
                if (staff == null)
                {
                    staff = new LocalStaff();
                    staff.ID = item.StaffID;
                    insert = true;
                }
                staff.Access = item.Access;
                staff.BusinessID = businessobj.ID;
                staff.IsDelete = item.IsDelete;
                staff.LastName = item.LastName;
                staff.Name = item.Name;
                staff.NationalCode = item.NationalCode;
                staff.Pin = item.Pin;
                staff.ProfileImage = item.ProfileImage;
                staff.UserName = item.UserName;
                if (insert)
                {
                    _db.Staffs.Add(staff);
                }
            }
        }
        // The stored time comes from the server's reported LastSync, not the local clock, so the
        // next call resumes from the server's point.
        info.Time = DateTimeHelper.FromUnixTime(synced.LastSync);
        if (infoInsert)
            _db.SyncInformations.Add(info);
        _db.SaveChanges();
        return synced;
    }
    #endregion

    public void Dispose()
    {
        // Disposing the owned scope also disposes the context that scope supplied.
        _scope?.Dispose();
    }
}
