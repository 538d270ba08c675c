/*
 * Calls the server's item endpoints: a file download, item sync, store counts and barcode
 * assignment. Each token-bearing call uses the same steps: build a Client<T> with the token, copy
 * a refreshed refresh token into Setting and the first Settings database row, map a 401 to a
 * placeholder result with status 401, and otherwise return the response as received, which may be
 * null.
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
	public class ItemRepository
	{
		private Uri baseUri;
		private IHttpClientFactory httpclient;
		private readonly ralvitoDbContext dbContext;

		public ItemRepository(IHttpClientFactory factory, IServiceScopeFactory service)
		{
			httpclient = factory;
			baseUri = new Uri(Setting.BaseUrl);
			dbContext = service.CreateScope().ServiceProvider.GetService<ralvitoDbContext>();
		}

		/// <summary>
		/// The client is built without a token, and whatever GetFile yields is returned directly,
		/// with no refresh or status handling.
		/// </summary>
		public async Task<byte[]> DownloadFile(string url)
		{
			var client = new Client<byte[]>(httpclient, baseUri);
			return await client.GetFile(url);
		}

		/// <summary>
		/// Posts the caller's sync request to item/sync and returns the server's item changes
		/// wrapped in the sync response.
		/// </summary>
		public async Task<SyncResponseSerializer<ItemSyncSerializer>> DoSyncAsync(ralvito.Serializer.SyncSerializer data, string token)
		{
			var client = new Client<SyncResponseSerializer<ItemSyncSerializer>>(httpclient, baseUri, token);
			var (response, isRefreshed, responseCode) = await client.Post("item/sync", data);

			if (isRefreshed)
			{
				Setting.RefreshToken = HttpClientFactory.Refreshtoken;
				var setting = dbContext.Settings.FirstOrDefault();
				if (setting != null)
					setting.RefreshToken = Setting.RefreshToken;
				await dbContext.SaveChangesAsync();
			}

			if (responseCode == HttpStatusCode.Unauthorized)
			{
				return new SyncResponseSerializer<ItemSyncSerializer>(null, "", false, (int)HttpStatusCode.Unauthorized);
			}

			return response;
		}

		public async Task<ItemCountSerializer> DoItemCountSyncAsync(string token, int bid)
		{
			// Store counts for the business named by bid; nothing is sent in a body.
			var url = $"item/{bid}/store/count";

			var client = new Client<ItemCountSerializer>(httpclient, baseUri, token);
			var (response, isRefreshed, responseCode) = await client.Get(url);

			if (isRefreshed)
			{
				Setting.RefreshToken = HttpClientFactory.Refreshtoken;
				var setting = dbContext.Settings.FirstOrDefault();
				if (setting != null)
					setting.RefreshToken = Setting.RefreshToken;
				await dbContext.SaveChangesAsync();
			}

			if (responseCode == HttpStatusCode.Unauthorized)
			{
				return new ItemCountSerializer(null, "", false, (int)HttpStatusCode.Unauthorized);
			}

			return response;
		}

		public async Task<ItemSerializer> DoAssignBarcode(int bid, int id, string barcode, int count, string token)
		{
			var client = new Client<ItemSerializer>(httpclient, baseUri, token);
			// All four values become path segments and the PUT carries no body.
			var url = $"item/{bid}/{id}/{barcode}/{count}";

			var (response, isRefreshed, responseCode) = await client.Put(url);

			if (isRefreshed)
			{
				Setting.RefreshToken = HttpClientFactory.Refreshtoken;
				var setting = dbContext.Settings.FirstOrDefault();
				if (setting != null)
					setting.RefreshToken = Setting.RefreshToken;
				await dbContext.SaveChangesAsync();
			}

			if (responseCode == HttpStatusCode.Unauthorized)
			{
				return new ItemSerializer(null, "", false, (int)HttpStatusCode.Unauthorized);
			}

			return response;
		}
	}
}
