/*
 * Syncs cashier data with the server by posting to cashier/sync. A refreshed refresh token is
 * copied into Setting and the first Settings row, then saved. A 401 is returned as an empty sync
 * response with status 401; otherwise the server's response is passed through, possibly null.
 */
using Microsoft.Extensions.DependencyInjection;
using ralvito.api.Context;
using ralvito.api.helper;
using ralvito.Serializer;
using restClient;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net;

namespace quavivo.Repository
{
    public class StaffRepository
    {
        private Uri baseUri;
        private IHttpClientFactory httpclient;
        private readonly ralvitoDbContext dbContext;

        public StaffRepository(IHttpClientFactory factory, IServiceScopeFactory service)
        {
            httpclient = factory;
            baseUri = new Uri(Setting.BaseUrl);
            dbContext = service.CreateScope().ServiceProvider.GetService<ralvitoDbContext>();
        }

        public async Task<SyncResponseSerializer<EmployeeObjectSerializer>> DoSyncAsync(SyncSerializer data, string token)
        {
            var client = new Client< SyncResponseSerializer<EmployeeObjectSerializer>>(httpclient, baseUri, token);
            var (response, isRefreshed, responseCode) = await client.Post("cashier/sync", data);

            if (isRefreshed)
            {
                Setting.RefreshToken = HttpClientFactory.Refreshtoken;
                var setting = dbContext.Settings.FirstOrDefault();
                if (setting != null)
                    setting.RefreshToken = Setting.RefreshToken;
                await dbContext.SaveChangesAsync();
            }

            // The refresh is persisted before this check, so a refreshed token is kept even when
            // the call is unauthorized.
            if (responseCode == HttpStatusCode.Unauthorized)
            {
                return new SyncResponseSerializer<EmployeeObjectSerializer>(null, "", false, (int)HttpStatusCode.Unauthorized);
            }

            return response;
        }
    }
}
