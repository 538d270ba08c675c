/*
 * Sends orders and end-of-shift cash records to the server. Both calls persist a refreshed refresh
 * token into Setting and the first Settings database row before looking at the status. A 401 or a
 * 500 is replaced by an ItemFactorSerializer with null, zero and empty fields, false and that
 * status. Any other outcome returns the response as received.
 */
using Microsoft.Extensions.DependencyInjection;
using ralvito.api.Context;
using ralvito.api.helper;
using ralvito.Serializer;
using quavivo.Serializer;
using restClient;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace quavivo.Repository
{
	public class OrderRepository
	{
		private Uri baseUri;
		private IHttpClientFactory httpclient;
		private readonly ralvitoDbContext dbContext;

		public OrderRepository(IHttpClientFactory factory, IServiceScopeFactory service)
		{
			httpclient = factory;
			baseUri = new Uri(Setting.BaseUrl);
			dbContext = service.CreateScope().ServiceProvider.GetService<ralvitoDbContext>();
		}

		/// <summary>
		/// Posts the new order to order and returns the server's view of the created invoice.
		/// </summary>
		public async Task<ItemFactorSerializer> SendTransactionAsync(NewItemFactorSerializer trx, string token)
		{
			var client = new Client<ItemFactorSerializer>(httpclient, baseUri, token);
			var (response, isRefreshed, responseCode) = await client.Post("order", trx);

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
				return new ItemFactorSerializer(null, 0, "", "", "", "", false, (int)HttpStatusCode.Unauthorized, 0, "", "", "");
			}

			// Checked after 401; even if the server sent a body with the 500, the caller gets the
			// placeholder with status 500.
			if (responseCode == HttpStatusCode.InternalServerError)
            {
				return new ItemFactorSerializer(null, 0, "", "", "", "", false, (int)HttpStatusCode.InternalServerError, 0, "", "", "");
			}

			return response;
		}

		/// <summary>
		/// PATCHes the cash-closing record to business/{bid}/closed; the reply is read as the same
		/// invoice type used for orders.
		/// </summary>
		public async Task<ItemFactorSerializer> SendCashHistory(BusinessCloseCashedSerializer obj, int bid, string token)
		{
			var client = new Client<ItemFactorSerializer>(httpclient, baseUri, token);
			var url = $"business/{bid}/closed";
			var (response, isRefreshed, responseCode) = await client.Patch(url, obj);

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
				return new ItemFactorSerializer(null, 0, "", "", "", "", false, (int)HttpStatusCode.Unauthorized, 0, "", "", "");
			}

			if (responseCode == HttpStatusCode.InternalServerError)
			{
				return new ItemFactorSerializer(null, 0, "", "", "", "", false, (int)HttpStatusCode.InternalServerError, 0, "", "", "");
			}

			return response;
		}
	}
}
