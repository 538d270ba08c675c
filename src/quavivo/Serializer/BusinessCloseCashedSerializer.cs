/*
 * Request body for closing the cash. Newtonsoft's JsonRequired makes deserialization fail when
 * Credit, Pos, Cash, Ts, Pin or Name is missing or null. ID, Total, StartTs and Terminal may be
 * left out.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace quavivo.Serializer;

public class BusinessCloseCashedSerializer
{
    [Newtonsoft.Json.JsonRequired]
    public long Credit { get; set; }

    [Newtonsoft.Json.JsonRequired]
    public long Pos { get; set; }

    [Newtonsoft.Json.JsonRequired]
    public long Cash { get; set; }

    [Newtonsoft.Json.JsonRequired]
    public long Ts { get; set; }

    [Newtonsoft.Json.JsonRequired]
    public string Pin { get; set; }

    [Newtonsoft.Json.JsonRequired]
    public string Name { get; set; }

    public int ID { get; set; }

    public long Total { get; set; }

    public long StartTs { get; set; }

    /// <summary>
    /// With an internal setter, Newtonsoft's default settings do not fill Terminal from JSON; only
    /// code in this assembly sets it.
    /// </summary>
    public string Terminal { get; internal set; }
}
