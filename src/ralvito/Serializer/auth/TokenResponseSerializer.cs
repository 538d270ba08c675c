/*
 * Login request and response shapes. TokenRequestSerializer adds optional device identifiers to
 * the required username and password. TokenResponseSerializer carries the tokens, the staff
 * profile, licence and device settings, plus optional AyandehDar terminal data.
 */
using ralvito.Domains;
using Newtonsoft.Json;

namespace ralvito.Serializer.auth;

public class TokenRequestSerializerBase
{
    /// <summary>
    /// With JsonRequired, Newtonsoft throws on deserialization if username or password is missing
    /// or null.
    /// </summary>
    [JsonRequired]
    [JsonProperty("username")]
    public string Username { get; set; }
    [JsonRequired]
    [JsonProperty("password")]
    public string Password { get; set; }
}
public class TokenRequestSerializer:TokenRequestSerializerBase
{
    [JsonProperty("deviceID")]
    public string? DeviceID { get; set; }
    [JsonProperty("serialNumber")]
    public string? SerialNumber { get; set; }
}


public class TokenResponseSerializer : BaseResponse
{
    /// <summary>
    /// IsValid starts false and Token and RefreshToken start null, so the caller must set them once
    /// login succeeds.
    /// </summary>
    public TokenResponseSerializer(StaffObjectSerializer staff, string message, bool success, int status) : base(message, success, status)
    {
        this.Staff = staff;
        this.IsValid = false;
    }
    public TokenResponseSerializer() : base(string.Empty, true, 200)
    {
        this.IsValid = false;
        // Only this constructor replaces the inherited Errors with a new empty list.
        Errors = new List<Serializer.Error>();
    }
    public string Token { get; set; }
    public string VandarToken { get; set; }
    public string RefreshToken { get; set; }
    public StaffObjectSerializer Staff { get; set; }
    public bool IsValid { get; set; }
    public LicenceType LicenceType { get; set; }
    public bool Loyalty { get; set; }
    public AyandehDarSerializer? AyandehDarInfo { get; set; }
    public InvoiceNumberType InvoiceNumberType { get; set; }
    public DeviceType DeviceType { get; set; }
}
public class AyandehDarSerializer
{
    public bool Active { get; set; }
    public string Key { get; set; }
    public string Serial { get; set; }
    public string Terminal { get; set; }
}
