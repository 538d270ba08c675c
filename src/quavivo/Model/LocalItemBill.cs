/*
 * Entities for a bill, its order lines, its customer and its payment transactions. A bill keeps
 * its money totals as long values and its lines in Orders, each line pointing to the item it sold.
 * Port lists three payment channels named like the bill's Cash, Credit and Pos amounts, and a
 * transaction records one of them with its amount.
 */
using ralvito.Domains;

namespace quavivo.Model;

public class LocalItemBill
{
    public int ID { get; set; }
    public string UUID { get; set; }
    public string Title { get; set; }
    public string Serial { get; set; }
    public string Pin { get; set; }
    public string Cashier { get; set; }
    public string Comment { get; set; }
    public string Key { get; set; }
    /// <summary>
    /// Nullable, so a bill can be saved without an index.
    /// </summary>
    public int? Index { get; set; }
    public int ClientID { get; set; }
    public DateTime Create { get; set; }
    public PayState PayState { get; set; }
    public OffTypeEnum OffType { get; set; }
    public DeliveryTypeEnum DeliveryType { get; set; }
    public InvoiceNumberType InvoiceNumberType { get; set; }
    public long Amount { get; set; }
    public long FinalAmount { get; set; }
    public long Off { get; set; }
    public long OffFactor { get; set; }
    public long Tax { get; set; }
    public long Cash { get; set; }
    public long Pos { get; set; }
    public long Credit { get; set; }
    public long CustomerCredit { get; set; }
    public bool SendToCloud { get; set; }
    /// <summary>
    /// Nullable; a bill with no customer leaves Customer null.
    /// </summary>
    public int? CustomerID { get; set; }
    public virtual LocalCustomer Customer { get; set; }
    /// <summary>
    /// Starts empty, so order lines can be added to a new bill directly.
    /// </summary>
    public virtual ICollection<LocalOrder> Orders { get; set; } = new List<LocalOrder>();
}

public class LocalOrder
{
    public int ID { get; set; }
    public string Title { get; set; }
    public string Comment { get; set; }
    public long Price { get; set; }
    public double Count { get; set; }
    public bool IsTimeBase { get; set; }
    public bool IsPlay { get; set; }
    public int PlayerCount { get; set; }
    public double Duration { get; set; }
    public DateTime WhenStart { get; set; }
    public DateTime WhenEnd { get; set; }
    public int ItemID { get; set; }
    public virtual LocalItem Item { get; set; }
}

public class LocalCustomer
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string Tel { get; set; }
    public string Address { get; set; }
    /// <summary>
    /// A string here, unlike the long CustomerCredit on the bill.
    /// </summary>
    public string Credit { get; set; }
}

public enum Port
{
    CASH,
    CREDIT,
    POS
}

public class LocalTransaction
{
    public int ID { get; set; }
    public string Cashier { get; set; }
    public Port Port { get; set; }
    public long DbAmount { get; set; }
    /// <summary>
    /// Stays null until a completion time is set.
    /// </summary>
    public DateTime? Done { get; set; }
}
