/*
 * Response with the latest desktop version and its download URL; the constructor fixes an empty
 * message, success true and code 200.
 */
namespace quavivo.Serializer;

public class DesktopVersionSerializer : ralvito.Serializer.BaseResponse
{
    public _VersionSerializer version { get; set; }

    public DesktopVersionSerializer(_VersionSerializer v)
        : base(string.Empty, true, 200)
    {
        version = v;
    }
}

public class _VersionSerializer
{
    public string LatestVersion { get; set; }
    public string Url { get; set; }
}
