/*
 * Staff profile data and its response wrapper. StaffObjectSerializer combines the person with
 * their business, access, payout and invoice settings. StaffSerializer puts one of these into a
 * BaseResponse.
 */
using ralvito.Domains;
using System.Text.Json.Serialization;

namespace ralvito.Serializer;
public class StaffObjectSerializer
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string UserName { get; set; }
    public bool IsOwner { get; set; }
    public bool Validate { get; set; }
    public string Business { get; set; }
    public int BusinessID { get; set; }
    public string NationalCode { get; set; }
    public string ProfileImage { get; set; }
    public string BusinessPhone { get; set; }
    public string BusinessAddress { get; set; }
    public string TerminalID { get; set; }
    /// <summary>
    /// Uses the System.Text.Json attribute, so only a System.Text.Json writer skips Loyalty and
    /// InvoiceNumberType.
    /// </summary>
    [JsonIgnore]
    public bool Loyalty { get; set; }
    public bool HasTax { get; set; }
    public int Tax { get; set; }
    [JsonIgnore]
    public InvoiceNumberType InvoiceNumberType { get; set; }
    public Access Access { get; set; }
    public string Pin { get; set; }
    public List<ObjectBusinessSerializer> Businesses { get; set; }
    public string Iban { get; set; }
    public bool IsDelete { get; set; }
    public DateTime JoinAt { get; set; }
    public DateTime Modify { get; set; }
}

public class StaffSerializer : BaseResponse
{
    public StaffObjectSerializer Staff { get; set; }
    public StaffSerializer(StaffObjectSerializer staff, string message, bool success, int status) : base(message, success, status)
    {
        Staff = staff;
    }
    /// <summary>
    /// Defaults to an empty message, success true and status 200, with Staff left null.
    /// </summary>
    public StaffSerializer() : base(string.Empty, true, 200)
    {
    }
}
