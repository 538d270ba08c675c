/*
 * Generic JSON client over the HttpClient handed out by the factory. Each verb method sends to
 * baseUri joined with a relative url and returns three values: the body read as T, whether the
 * token was renewed, and the status code. Request builds every message fresh, adding the bearer
 * token and version header only when they are set, so a resend after a renewal carries the new
 * token. Refresh updates both this instance's token and the static HttpClientFactory.Refreshtoken.
 * A failed connection gives default, false and 503, and a body that is not valid JSON gives
 * default for T.
 */
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace restClient;

public class Client<T>
{
    private readonly IHttpClientFactory factory;
    private readonly Uri baseUri;
    /// <summary>
    /// Not readonly because Refresh replaces it, so later calls on the same instance also use the
    /// renewed token.
    /// </summary>
    private string token;
    private readonly string version;

    public Client(IHttpClientFactory factory, Uri baseUri, string token = null, string version = null)
    {
        this.factory = factory;
        this.baseUri = baseUri;
        this.token = token;
        this.version = version;
    }

    public Task<(T, bool, HttpStatusCode)> Get(string url) => Send(HttpMethod.Get, url, null);

    public Task<(T, bool, HttpStatusCode)> Post(string url, object data) => Send(HttpMethod.Post, url, data);

    public Task<(T, bool, HttpStatusCode)> Put(string url, object data = null) => Send(HttpMethod.Put, url, data);

    public Task<(T, bool, HttpStatusCode)> Patch(string url, object data) => Send(HttpMethod.Patch, url, data);

    public async Task<byte[]> GetFile(string url)
    {
        try
        {
            var response = await factory.CreateClient().SendAsync(Request(HttpMethod.Get, url, null));
            // A non-success status gives null just as a failed connection does, so callers can't
            // tell the two apart.
            return response.IsSuccessStatusCode ? await response.Content.ReadAsByteArrayAsync() : null;
        }
        catch (HttpRequestException)
        {
            return null;
        }
    }

    /// <summary>
    /// the body is read as T whatever the status; a 401 is answered once by renewing the token with HttpClientFactory.Refreshtoken
    /// </summary>
    private async Task<(T, bool, HttpStatusCode)> Send(HttpMethod method, string url, object data)
    {
        try
        {
            var response = await factory.CreateClient().SendAsync(Request(method, url, data));
            bool refreshed = false;
            // Renewal is only tried when this client had a token and a refresh token is stored; a
            // request sent without a token simply returns its 401.
            if (response.StatusCode == HttpStatusCode.Unauthorized && token != null &&
                !string.IsNullOrEmpty(HttpClientFactory.Refreshtoken) && await Refresh())
            {
                refreshed = true;
                // There is a single retry: if the resent request also gets a 401, that response is
                // read and returned.
                response = await factory.CreateClient().SendAsync(Request(method, url, data));
            }

            return (Read<T>(await response.Content.ReadAsStringAsync()), refreshed, response.StatusCode);
        }
        catch (HttpRequestException)
        {
            // Only HttpRequestException is caught; a timeout, which HttpClient reports as
            // TaskCanceledException, still propagates.
            return (default, false, HttpStatusCode.ServiceUnavailable);
        }
    }

    private async Task<bool> Refresh()
    {
        var body = new { refreshToken = HttpClientFactory.Refreshtoken };
        // The refresh request is also built by Request, so it carries the old bearer token and the
        // version header.
        var response = await factory.CreateClient().SendAsync(Request(HttpMethod.Post, "token/refresh", body));
        var renewed = Read<JObject>(await response.Content.ReadAsStringAsync());
        // On a failed renewal, token and Refreshtoken are left as they were, and Send returns the
        // first 401 response.
        if (!response.IsSuccessStatusCode || renewed == null)
            return false;
        // If the reply has no token field, the cast gives null, and later requests go out without
        // an Authorization header.
        token = (string)renewed["token"];
        HttpClientFactory.Refreshtoken = (string)renewed["refreshToken"];
        return true;
    }

    private HttpRequestMessage Request(HttpMethod method, string url, object data)
    {
        // The url is resolved relative to baseUri, so a base path without a trailing slash loses
        // its last segment.
        var request = new HttpRequestMessage(method, new Uri(baseUri, url));
        if (token != null)
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        if (version != null)
            request.Headers.Add("version", version);
        if (data != null)
            request.Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
        return request;
    }

    private static TBody Read<TBody>(string body)
    {
        try
        {
            return JsonConvert.DeserializeObject<TBody>(body);
        }
        catch (JsonException)
        {
            return default;
        }
    }
}
