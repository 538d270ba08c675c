/*
 * Sends a category sync payload to "category/sync" and returns the server's category list
 * response. A refreshed token is written to the static setting and to the first Settings row
 * before the status is checked. A 401 becomes a failed response with no data. The database context
 * is resolved from a scope the constructor creates itself, not injected directly.
 */
using System.Net;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ralvito.api.Context;
using ralvito.api.helper;
using ralvito.api.service;
using ralvito.Serializer;
using quavivo.Model;
using restClient;

namespace quavivo.Repository;

public class CategoryRepository
{
    private Uri baseUri;
    private restClient.IHttpClientFactory httpclient;
    readonly ralvitoDbContext dbContext;

    public CategoryRepository(restClient.IHttpClientFactory factory, IServiceScopeFactory service)
    {
        this.httpclient = factory;
        this.baseUri = new Uri(Setting.BaseUrl);
        // The scope is created once per repository, so every sync call on this instance shares the
        // same context.
        dbContext = service.CreateScope().ServiceProvider
            .GetService<ralvitoDbContext>();
    }

    public async Task<SyncResponseSerializer<LocalCategory>> DoSyncAsync(SyncSerializer data, string token)
    {
        var client =
            new Client<SyncResponseSerializer<LocalCategory>>(httpclient, baseUri, token);
        var response = await client.Post("category/sync", data);
        var (result, isRefreshed, status) = response;
        if (isRefreshed)
        {
            ralvito.api.helper.Setting.RefreshToken = HttpClientFactory.Refreshtoken;
            var setting = dbContext.Settings.FirstOrDefault();
            // Without a Settings row only the static token is updated; SaveChangesAsync still
            // runs.
            if (setting != null)
                setting.RefreshToken = ralvito.api.helper.Setting.RefreshToken;
            await dbContext.SaveChangesAsync();
        }

        if (status == HttpStatusCode.Unauthorized)
        {
            // A 401 yields null data, an empty message, success false and code 401.
            return new SyncResponseSerializer<LocalCategory>(null, "", false, 401);
        }

        return result;
    }
}
