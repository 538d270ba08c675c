using System.Net.Http;

namespace restClient;

public interface IHttpClientFactory
{
    HttpClient CreateClient();
}

public class HttpClientFactory : IHttpClientFactory
{
    private static readonly HttpClient client = new HttpClient();

    /// <summary>
    /// the refresh token that renews an access token the cloud refuses
    /// </summary>
    public static string Refreshtoken { get; set; }

    public HttpClient CreateClient()
    {
        return client;
    }
}
