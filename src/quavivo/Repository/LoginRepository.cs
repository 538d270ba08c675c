/*
 * Logs in against the login endpoint without a token and, on success, stores the tokens it
 * receives. The refresh token goes into Setting, HttpClientFactory.Refreshtoken and the first
 * Settings row. The access token goes into the single AppToken row, which is created when none
 * exists. A null response becomes a status-500 Message carrying a failure text.
 */
using Microsoft.Extensions.DependencyInjection;
using ralvito.api.Context;
using ralvito.api.helper;
using ralvito.Serializer.auth;
using restClient;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace quavivo.Repository
{
    public class LoginRepository
    {
        private Uri baseUri;
        private IHttpClientFactory httpclient;

        private readonly ralvitoDbContext db;

        public LoginRepository(IHttpClientFactory factory, IServiceScopeFactory service)
        {
            httpclient = factory;
            db = service.CreateScope().ServiceProvider.GetService<ralvitoDbContext>();
            baseUri = new System.Uri(Setting.BaseUrl);
            // Writes the base URI to the console each time a repository is constructed.
            Console.WriteLine(baseUri);
        }

        public async Task<Message> DoLoginAsync(TokenRequestSerializer data)
        {
            var client = new Client<Message>(httpclient, baseUri);
            var (response, _,_) = await client.Post("login", data);

            // No response at all is reported as status 500 with Success false and StatusCode 500
            // inside Data.
            if(response == null)
                return new Message() { Status = 500 , Data = new TokenResponseSerializer { Message = "ارتباط با سرور امکان پذیر نیست", Success = false, StatusCode = 500} };

            if(response.Data.Success)
            {
                // Every business of the logged-in staff is marked IsDecreaseAllowed before the
                // response is stored and returned.
                foreach( var item in response.Data.Staff.Businesses)
                {
                    item.IsDecreaseAllowed = true;
                };

                ///save toknen 
                var appToken = db.AppToken.FirstOrDefault();
                // Tracks whether the row must be added; an existing row is already tracked, so
                // changing its property is enough.
                bool isnew = false;
                if (appToken == null)
                {
                    isnew = true;
                    appToken = new Model.AppToken();
                }
                Setting.RefreshToken = response.Data.RefreshToken;
                // Setting the static value too makes it the refresh token that later clients start
                // from; other repositories copy it back after a refresh.
                HttpClientFactory.Refreshtoken = response.Data.RefreshToken;

                var setting = db.Settings.FirstOrDefault();

                if(setting != null)
                    setting.RefreshToken = Setting.RefreshToken;

                appToken.Token = response.Data.Token;

                if (isnew)
                    db.AppToken.Add(appToken);

                await db.SaveChangesAsync(); 

            }

            return response;
        }

        /// <summary>
        /// Envelope pairing an HTTP-like status with the token response.
        /// </summary>
        public class Message
        {
            public int Status { get; set; }
            public TokenResponseSerializer Data { get; set; }
        }
    }
}
