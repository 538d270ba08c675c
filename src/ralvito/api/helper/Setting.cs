/*
 * Process-wide holders for the cloud base URL and the refresh token, both set once at startup.
 */
namespace ralvito.api.helper;

public static class Setting
{
    public static string BaseUrl { get; set; }
    public static string RefreshToken { get; set; }
}
