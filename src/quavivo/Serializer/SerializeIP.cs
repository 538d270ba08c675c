/*
 * One IP name as a response, plus a list of name entries as a response; both forward message,
 * success and code to BaseResponse.
 */
namespace quavivo.Serializer;

public class IPSerializer : ralvito.Serializer.BaseResponse
{
    public IPSerializer(string IP, string message, bool success, int code) : base(message, success, code)
    {
        // The constructor parameter IP is stored as IPName.
        this.IPName = IP;
    }

    public string IPName { get; set; }
}

public class _IPSerializer
{
    public string IPName { get; set; }
}

public class GetIPListSerializer : ralvito.Serializer.BaseResponse
{
    public GetIPListSerializer(List<_IPSerializer> ips, string message, bool success, int code) : base(message,
        success, code)
    {
        Data = ips;
    }

    public List<_IPSerializer> Data { get; set; }
}
