namespace restClient.helper;

public static class DateTimeHelper
{
    /// <summary>
    /// milliseconds since 1970-01-01 UTC; a time of unspecified kind is taken as UTC
    /// </summary>
    public static long ToUnixTime(this DateTime date)
    {
        var utc = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : DateTime.SpecifyKind(date, DateTimeKind.Utc);
        return new DateTimeOffset(utc).ToUnixTimeMilliseconds();
    }

    public static DateTime FromUnixTime(long time)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(time).UtcDateTime;
    }
}
