/*
 * Defines a sellable item and its tags as entities; an item links to its category, its business
 * and an optional store, each link paired with a foreign-key property.
 */
using ralvito.Domains;

namespace quavivo.Model;

public class LocalItem
{
    public int ID { get; set; }
    public string Title { get; set; }
    public string UUID { get; set; }
    public string Image { get; set; }
    public string Description { get; set; }
    public string BarCode { get; set; }
    public long Price { get; set; }
    public long Cost { get; set; }
    public long Tax { get; set; }
    public long Off { get; set; }
    /// <summary>
    /// A double, so stock counts can be fractional.
    /// </summary>
    public double Count { get; set; }
    public int Index { get; set; }
    public bool UnLimited { get; set; }
    public bool IsDefaultItem { get; set; }
    public bool IsDelete { get; set; }
    public bool Status { get; set; }
    public DateTime Modify { get; set; }
    public PrinterTypes PrinterType { get; set; }
    public int CategoryID { get; set; }
    public virtual LocalCategory Category { get; set; }
    public int BusinessID { get; set; }
    public virtual LocalBusiness Business { get; set; }
    /// <summary>
    /// Nullable, so an item can exist without a store; Store is then null.
    /// </summary>
    public int? StoreID { get; set; }
    public virtual LocalStore Store { get; set; }
    /// <summary>
    /// Starts empty, so tags can be added without a null check.
    /// </summary>
    public virtual ICollection<LocalTag> Tags { get; set; } = new List<LocalTag>();
}

public class LocalTag
{
    public int ID { get; set; }
    public string Title { get; set; }
}
