/*
 * Sends a sync payload to "business/sync" through the rest client under API version "1.6". If the
 * client reports a refreshed token, it copies that token into the static setting and the first
 * Settings row before looking at the status. A 401 then becomes a failed response with no data.
 */
using System.Net;
using Microsoft.EntityFrameworkCore;
using ralvito.api.Context;
using ralvito.api.helper;
using ralvito.Serializer;
using ralvito.Serializer.v1_6;
using quavivo.Model;
using restClient;

namespace quavivo.Repository;

public class BusinessRepository
{
    private Uri baseUri;
    private restClient.IHttpClientFactory httpclient;
    private readonly ralvitoDbContext dbContext;

    public BusinessRepository(restClient.IHttpClientFactory factory, ralvitoDbContext dbContext)
    {
        this.httpclient = factory;
        // Built once from Setting.BaseUrl when the repository is created, so that value must
        // already be an absolute URI or the Uri constructor throws.
        this.baseUri = new Uri(Setting.BaseUrl);
        this.dbContext = dbContext;
    }

    public async Task<SyncObjectResponseSerializer<ObjectBusinessSerializerV1_6>> DoSyncAsync(SyncSerializer data,
        string token)
    {
        var client = new Client<SyncObjectResponseSerializer<ObjectBusinessSerializerV1_6>>(httpclient, baseUri, token,
            "1.6");
        var response = await client.Post("business/sync", data);
        var (result, isRefreshed, status) = response;
        if (isRefreshed)
        {
            // Runs before the status check, so a refreshed token is saved even when the final
            // status is 401.
            ralvito.api.helper.Setting.RefreshToken = HttpClientFactory.Refreshtoken;
            var setting = dbContext.Settings.FirstOrDefault();
            // With no Settings row only the in-memory token changes, yet SaveChangesAsync still
            // runs.
            if (setting != null)
                setting.RefreshToken = ralvito.api.helper.Setting.RefreshToken;
            await dbContext.SaveChangesAsync();
        }

        if (status == HttpStatusCode.Unauthorized)
        {
            // On 401 the caller gets null data, an empty message, success false and code 401
            // instead of whatever the client parsed.
            return new SyncObjectResponseSerializer<ObjectBusinessSerializerV1_6>(null, "", false, 401);
        }

        return result;
    }
}
