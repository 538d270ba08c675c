/*
 * Factor response types. FactorSerilizer wraps one report with code 200. FactorsSerializer wraps a
 * list of identity records with a caller-given code. LocalItemFactorSerializer extends
 * ItemFactorSerializer with a local id and title. NewFactorsSerializer carries only an array of
 * titles.
 */
using ralvito.Domains;
using ralvito.Serializer;

namespace quavivo.Serializer;

public class FactorSerilizer : BaseResponse
{
    public FactorReportSerializer Factor { get; set; }

    public FactorSerilizer(FactorReportSerializer factor, string message, bool success) : base(message, success, 200)
    {
        this.Factor = factor;
    }
}

public class _FactorSerializer
{
    /// <summary>
    /// LocalID and ID are held side by side, with UUID, Index and Key as further identifiers.
    /// </summary>
    public int LocalID { get; set; }
    public int ID { get; set; }
    public string UUID { get; set; }
    public string Title { get; set; }
    public int Index { get; set; }
    public string Key { get; set; }

    public InvoiceNumberType InvoiceNumberType { get; set; }
}

public class FactorsSerializer : BaseResponse
{
    /// <summary>
    /// Unlike FactorSerilizer, the status code comes from the caller.
    /// </summary>
    public FactorsSerializer(List<_FactorSerializer> factors, string message, bool success, int statuscode) : base(
        message, success, statuscode)
    {
        this.Factors = factors;
    }

    public List<_FactorSerializer> Factors { get; set; }
}

public class LocalItemFactorSerializer : ItemFactorSerializer
{
    public int LocalID { get; set; }

    /// <summary>
    /// title is not passed to the base constructor; when it is left out Title becomes "".
    /// </summary>
    public LocalItemFactorSerializer(_ItemFactorSerializer factor, int localID, int bid, string devid, string pin,
        string business,
        string message, bool success, int status, int customerID = 0, string customer = "", string delivery = "",
        string title = "")
        : base(factor, bid, devid, pin, business, message, success, status, customerID, customer, delivery)
    {
        this.LocalID = localID;
        // Title is inherited and set after the base constructor runs, so this value replaces
        // anything the base assigned.
        this.Title = title;
    }
}

public class NewFactorsSerializer
{
    public string[] Titles { get; set; }
}
