/*
 * A store record and a response that returns a list of stores inside BaseResponse.
 */
using System.ComponentModel.DataAnnotations;

namespace ralvito.Serializer;

public class StoreSerializer
{
    public int ID { get; set; }
    /// <summary>
    /// MaxLength takes effect only where DataAnnotations validation runs on this object.
    /// </summary>
    [MaxLength(128)]
    public string Name { get; set; }
    public string Address { get; set; }
    public string Phone { get; set; }
    public int BusinessID { get; set; }
    public string Business { get; set; }
}
public class StoresSerializer : BaseResponse
{
    public List<StoreSerializer> Stores { get; set; }
    public StoresSerializer(List<StoreSerializer> Stores, string message, bool success, int code) : base(message, success, code)
    {
        this.Stores = Stores;
    }
}
