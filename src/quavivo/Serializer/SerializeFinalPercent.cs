/*
 * Cash figures and response wrappers. _CashByCashierSerializer holds per-entry totals, keyed by
 * string in CashByCashierSerializer. _CashSerializer is one cash record that CashSerializer wraps.
 * ItemInBillSerializer describes an item line.
 */
namespace quavivo.Serializer;

public class _CashByCashierSerializer
{
    public long Cash { get; set; }
    public long Pos { get; set; }
    public long Credit { get; set; }
    /// <summary>
    /// RealCredit is stored apart from Credit; nothing here relates the two.
    /// </summary>
    public long RealCredit { get; set; }
    public long Off { get; set; }
    public long OffFactor { get; set; }
}

public class _CashSerializer
{
    public long Cash { get; set; }
    public long Pos { get; set; }

    public long Credit { get; set; }
    /// <summary>
    /// Both a DateTime and a long Ts are kept, and neither is derived from the other.
    /// </summary>
    public DateTime Time { get; set; }
    public string Name { get; set; }
    public string Pin { get; set; }

    public long Ts { get; set; }
}

public class CashSerializer : ralvito.Serializer.BaseResponse
{
    public _CashSerializer Data { get; set; }

    /// <summary>
    /// Parameter order is data, success, message, code, while BaseResponse receives message,
    /// success, code.
    /// </summary>
    public CashSerializer(_CashSerializer data, bool success, string message, int code)
        : base(message, success, code)
    {
        Data = data;
    }
}

public class CashByCashierSerializer : ralvito.Serializer.BaseResponse
{
    public Dictionary<string, _CashByCashierSerializer> Result { get; set; }

    /// <summary>
    /// Defaults give success true, an empty message and code 200, so passing only the dictionary
    /// builds a success response.
    /// </summary>
    public CashByCashierSerializer(Dictionary<string, _CashByCashierSerializer> result, bool success = true, string message = "",
        int code = 200)
        : base(message, success, code)
    {
        Result = result;
    }
}

public class ItemInBillSerializer
{
    public int Item { get; set; }
    public bool IsDefaultItem { get; set; }
    /// <summary>
    /// Count and Price are int here, unlike the long amounts elsewhere.
    /// </summary>
    public int Count { get; set; }
    public int Price { get; set; }
    public string Title { get; set; }
}
