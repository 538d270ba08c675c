/*
 * Wraps the server's customer endpoints for one business, identified by bid: look up a customer,
 * create, edit, page through the list and fetch purchase history. Each call builds a Client<T>
 * from the shared factory, the base URI and the caller's token. When the client reports that the
 * token was refreshed, the new refresh token is copied from HttpClientFactory.Refreshtoken into
 * Setting and into the first Settings row of the local database, then saved. A 401 is returned as
 * a result built with a null payload, an empty message, false and status 401, so callers can check
 * the status.
 */
using Microsoft.Extensions.DependencyInjection;
using ralvito.api.Context;
using ralvito.api.helper;
using ralvito.Serializer;
using quavivo.Model;
using quavivo.Serializer;
using restClient;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CustomerSerializer = ralvito.Serializer.CustomerSerializer;
using _CustomerSerializer = quavivo.Serializer._CustomerSerializer;

namespace quavivo.Repository
{
    public class CustomerRepository
    {
        /// <summary>
        /// Read once from Setting.BaseUrl at construction, so a later change to Setting.BaseUrl
        /// does not reach an existing instance.
        /// </summary>
        private Uri baseUri;
        private IHttpClientFactory httpclient;
        private readonly ralvitoDbContext dbContext;

        public CustomerRepository(IHttpClientFactory factory, IServiceScopeFactory service)
        {
            httpclient = factory;
            baseUri = new Uri(Setting.BaseUrl);
            // The context comes from a scope created here and lives as long as the repository,
            // shared by every method that persists a refreshed token.
            dbContext = service.CreateScope().ServiceProvider.GetService<ralvitoDbContext>();
        }

        /// <summary>
        /// The customer string is escaped with Uri.EscapeDataString so spaces or slashes stay
        /// inside one path segment, e.g. "a b/c" becomes "a%20b%2Fc".
        /// </summary>
        public async Task<CustomerSerializer> GetCustomerFromServer(int bid, string customer, string token)
        {
            var client = new Client<CustomerSerializer>(httpclient, baseUri, token);
            var url = string.Format("customer/{0}/customer={1}", bid, Uri.EscapeDataString(customer));
            var (response, isRefreshed, responseCode) = await client.Get(url);

            // Updating Setting first and the database row second keeps memory and storage in step;
            // with no Settings row only the in-memory value changes, though SaveChangesAsync still
            // runs.
            if (isRefreshed)
            {
                Setting.RefreshToken = HttpClientFactory.Refreshtoken;
                var setting = dbContext.Settings.FirstOrDefault();
                if (setting != null)
                    setting.RefreshToken = Setting.RefreshToken;
                await dbContext.SaveChangesAsync();
            }

            // Checked before the null test so an unauthorized call carries status 401 and an empty
            // message instead of the generic failure text.
            if (responseCode == HttpStatusCode.Unauthorized)
            {
                return new CustomerSerializer(null, "", false, (int)HttpStatusCode.Unauthorized);
            }

            // Any other failure without a body returns the fixed failure message together with the
            // real status code.
            if (response == null)
            {
                return new CustomerSerializer(null, "دریافت اطلاعات مشتری از سرور ناموفق بود", false, (int)responseCode);
            }

            return response;
        }

        /// <summary>
        /// Maps the caller's model to the wire object, sending Tel as Mobile; unlike the lookup, a
        /// null response is returned unchanged.
        /// </summary>
        public async Task<CustomerSerializer> AddCustomerToServer(int bid, _CustomerSerializer obj, string token)
        {
            var data = new CustomerObject()
            {
                FullName = obj.FullName,
                Address = obj.Address,
                Mobile = obj.Tel,
            };

            var client = new Client<CustomerSerializer>(httpclient, baseUri, token);
            var url = string.Format("customer/{0}", bid);

            var (response, isRefreshed, responseCode) = await client.Post(url, data);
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
                return new CustomerSerializer(null, "", false, (int)HttpStatusCode.Unauthorized);
            }

            return response;
        }

        /// <summary>
        /// Same field mapping as the add call, sent as a PATCH to the customer's own path.
        /// </summary>
        public async Task<CustomerSerializer> EditCustomerToServer(int bid, int id, _CustomerSerializer obj, string token)
        {
            var data = new CustomerObject()
            {
                FullName = obj.FullName,
                Address = obj.Address,
                Mobile = obj.Tel,
            };

            var client = new Client<CustomerSerializer>(httpclient, baseUri, token);
            var url = string.Format("customer/{0}/{1}", bid, id);

            var (response, isRefreshed, responseCode) = await client.Patch(url, data);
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
                return new CustomerSerializer(null, "", false, (int)HttpStatusCode.Unauthorized);
            }

            return response;
        }

        public async Task<CustomerListSerializer> GetCustomerList(int bid, int page, string last, string token)
        {
            var client = new Client<CustomerListSerializer>(httpclient, baseUri, token);
            // Page size is fixed at 100 and last goes into the query unescaped; the refresh flag
            // and status are discarded, so the response is returned as the client produced it.
            var (response, _, _) = await client.Get($"customer/{bid}/list?page={page}&count=100&last={last}");
            return response;
        }

        public async Task<CustomerFactorsReportSerializer> GetCustomerService(int customerID, int bid, string token)
        {
            // The range runs from fifteen years before now to now in UTC; ToShortDateString
            // follows the current culture, so the date text sent depends on it.
            string to = DateTime.UtcNow.ToShortDateString();
            string from = DateTime.UtcNow.AddYears(-15).ToShortDateString();

            var client = new Client<CustomerFactorsReportSerializer>(httpclient, baseUri, token);
            var url = $"customer/history/{bid}/id={customerID}?from={from}&to={to}&page=1&count=50";
            var (response, isRefreshed, responseCode) = await client.Get(url);

            // Only the 401 case is remapped here; a refreshed token is not written to Setting or
            // the database.
            if (responseCode == HttpStatusCode.Unauthorized)
            {
                return new CustomerFactorsReportSerializer(null, "", false, (int)HttpStatusCode.Unauthorized);
            }

            return response;
        }
    }
}
