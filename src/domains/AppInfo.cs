/*
 * Holds the application's version string as a compile-time constant.
 */
namespace domains;

public static class AppInfo
{
    public const string VERSION = "1.6";
}
