/*
 * Report shapes for factors. FactorReportSerializer holds one factor with its items, amounts,
 * payment split, customer, delivery and numbering fields. SwitchFactorReportSerializer repeats
 * most of those fields but its items are SwitchFactorItemReport, which add start and end times,
 * duration, amount and player count. FactorCloudReportSerializer keeps a smaller set with Date as
 * a string. CustomerFactorReportSerializer keeps only amounts and time. Members with internal
 * setters can be set only by code in this assembly.
 */
using ralvito.Domains;
using ralvito.Serializer;

namespace quavivo.Serializer;

/// <summary>
/// A single line of a factor report.
/// </summary>
public class FactorItemReport
{
    public string Title { get; set; }
    public string Category { get; set; }
    /// <summary>
    /// Count is a double, so fractional quantities fit; money fields stay whole-number longs.
    /// </summary>
    public double Count { get; set; }
    public long Price { get; set; }
    public long Tax { get; set; }
    public long Off { get; set; }
    public string Description { get; set; }
    public PrinterTypes PrinterType { get; set; }
    public int ID { get; internal set; }
    /// <summary>
    /// PrevCount sits next to Count, so a line carries two quantities.
    /// </summary>
    public double PrevCount { get; internal set; }
}

/// <summary>
/// Same core fields as FactorItemReport, plus time and play state.
/// </summary>
public class SwitchFactorItemReport
{
    public string Title { get; set; }
    public string Category { get; set; }
    public double Count { get; set; }
    public long Price { get; set; }
    public long Tax { get; set; }
    public long Off { get; set; }
    public string Description { get; set; }
    public PrinterTypes PrinterType { get; set; }
    public int ID { get; internal set; }
    /// <summary>
    /// Duration is a double, while WhenStart and WhenEnd give the interval as DateTime values.
    /// </summary>
    public double Duration { get; internal set; }
    public bool IsDefaultItem { get; internal set; }
    public bool IsTimeBase { get; internal set; }
    public bool IsPlay { get; internal set; }
    public DateTime WhenEnd { get; internal set; }
    public DateTime WhenStart { get; internal set; }
    /// <summary>
    /// A long Amount separate from Price; nothing here derives one from the other.
    /// </summary>
    public long Amount { get; internal set; }
    public int PlayerCount { get; internal set; }
}

/// <summary>
/// One factor as reported, with business header, amounts, payment split and customer data.
/// </summary>
public class FactorReportSerializer
{
    public int ID { get; set; }
    public string? BusinessTitle { get; set; }
    public string? BusinessAddress { get; set; }
    public string? BusinessTel { get; set; }
    /// <summary>
    /// Amount, FinalAmount, Tax, Off and OffFactor are separate stored longs; this class computes
    /// none from the others.
    /// </summary>
    public long Amount { get; set; }
    public long FinalAmount { get; set; }
    public long Tax { get; set; }
    public long Off { get; set; }
    public long OffFactor { get; set; }
    /// <summary>
    /// Ts as a long and Date as a DateTime are both kept, and nothing here keeps them in step.
    /// </summary>
    public long Ts { get; set; }
    public DateTime Date { get; set; }
    public string? Serial { get; set; }
    public int ClientID { get; set; }
    public string? Title { get; set; }
    /// <summary>
    /// Nullable, so a report can carry no item list at all rather than an empty one.
    /// </summary>
    public List<FactorItemReport>? Items { get; set; }
    public bool IsModify { get; set; }

    public bool CustomerPrint { get; set; }

    public string CustomerAddress { get; set; }
    public string CustomerName { get; set; }
    public string Delivery { get; set; }
    public DeliveryTypeEnum DeliveryType { get; set; }
    public string Comment { get; set; }
    public PayState State { get; set; }
    public string? UUID { get; set; }
    public InvoiceNumberType InvoiceNumberType { get; set; }
    public OffTypeEnum OffType { get; set; }
    /// <summary>
    /// Credit, Pos and Cash are stored one by one; no sum against FinalAmount is checked here.
    /// </summary>
    public long ExtraOff { get; set; }
    public long Credit { get; set; }
    public long Pos { get; set; }
    public long Cash { get; set; }
    /// <summary>
    /// Nullable, so a factor may have no customer id.
    /// </summary>
    public int? CustomerID { get; set; }
    public string? CustomerMobile { get; set; }
    /// <summary>
    /// Index and Key have internal setters, like the remaining members below.
    /// </summary>
    public int? Index { get; internal set; }
    public string? Key { get; internal set; }
    public long PureOff { get; internal set; }
    public string PrinterFooter { get; internal set; }
    public string PrinterComment { get; internal set; }
    /// <summary>
    /// CustomerCredit is kept apart from the factor's own Credit.
    /// </summary>
    public long CustomerCredit { get; internal set; }
}

/// <summary>
/// Just the totals and time of a factor, used in per-customer lists.
/// </summary>
public class CustomerFactorReportSerializer
{
    public long Amount { get; set; }
    public long FinalAmount { get; set; }
    public long Tax { get; set; }
    public long Off { get; set; }
    public long Ts { get; set; }
    public DateTime Date { get; set; }
}

/// <summary>
/// Mirrors FactorReportSerializer except for the item type and the final PureOff, printer and
/// CustomerCredit members.
/// </summary>
public class SwitchFactorReportSerializer
{
    public int ID { get; set; }
    public string? BusinessTitle { get; set; }
    public string? BusinessAddress { get; set; }
    public string? BusinessTel { get; set; }
    public long Amount { get; set; }
    public long FinalAmount { get; set; }
    public long Tax { get; set; }
    public long Off { get; set; }
    public long OffFactor { get; set; }
    public long Ts { get; set; }
    public DateTime Date { get; set; }
    public string? Serial { get; set; }
    public int ClientID { get; set; }
    public string? Title { get; set; }
    public List<SwitchFactorItemReport>? Items { get; set; }
    public bool IsModify { get; set; }

    public bool CustomerPrint { get; set; }

    /// <summary>
    /// CustomerAddress is nullable here but not in FactorReportSerializer.
    /// </summary>
    public string? CustomerAddress { get; set; }
    public string CustomerName { get; set; }
    public string Delivery { get; set; }
    public DeliveryTypeEnum DeliveryType { get; set; }
    public string Comment { get; set; }
    public PayState State { get; set; }
    public string? UUID { get; set; }
    public InvoiceNumberType InvoiceNumberType { get; set; }
    public OffTypeEnum OffType { get; set; }
    public long ExtraOff { get; set; }
    public long Credit { get; set; }
    public long Pos { get; set; }
    public long Cash { get; set; }
    public int? CustomerID { get; set; }
    public string? CustomerMobile { get; set; }
    public int? Index { get; internal set; }
    public string? Key { get; internal set; }
}

/// <summary>
/// Smaller shape with Date as a string rather than a DateTime.
/// </summary>
public class FactorCloudReportSerializer
{
    public int ID { get; set; }
    public string? BusinessTitle { get; set; }
    public string? BusinessAddress { get; set; }
    public string? BusinessTel { get; set; }
    public long Amount { get; set; }
    public long FinalAmount { get; set; }
    public long Tax { get; set; }
    public long Off { get; set; }
    public long OffFactor { get; set; }
    public long Ts { get; set; }
    public string Date { get; set; }
    public string? Serial { get; set; }
    public int ClientID { get; set; }
    public string? Title { get; set; }
    /// <summary>
    /// Reuses FactorItemReport, so cloud items carry the same line fields.
    /// </summary>
    public List<FactorItemReport>? Items { get; set; }
    public bool IsModify { get; set; }
    public string CustomerName { get; set; }
    public string Delivery { get; set; }
    public string Comment { get; set; }
    public string CustomerAddress { get; set; }
}
