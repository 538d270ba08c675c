/*
 * Sync request and response shapes. The request carries the client's last sync as a long. Each
 * response stamps LastSync from DateTime.UtcNow through DateTimeHelper.ToUnixTime.
 */
using restClient.helper;

namespace ralvito.Serializer;

public class SyncSerializer
{
    public long LastSync { get; set; }
}
public class SyncResponseSerializer<T>:BaseResponse
{
    public long LastSync { get; set; }
    public List<T> Data { get; set; }
    public SyncResponseSerializer(List<T> data,string message,bool success, int responseCode) : base(message,success,responseCode)
    {
        this.Data = data;
        // The stamp is taken when the response object is built, not when the data list was
        // produced.
        LastSync = DateTimeHelper.ToUnixTime(DateTime.UtcNow);
    }
}
/// <summary>
/// Same as SyncResponseSerializer but wraps a single object instead of a list.
/// </summary>
public class SyncObjectResponseSerializer<T> : BaseResponse
{
    public long LastSync { get; set; }
    public T Data { get; set; }
    public SyncObjectResponseSerializer(T data, string message, bool success, int responseCode) : base(message, success, responseCode)
    {
        this.Data = data;
        LastSync = DateTimeHelper.ToUnixTime(DateTime.UtcNow);
    }
}
