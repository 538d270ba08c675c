/*
 * Entity classes for businesses, their tables, item categories, stores and staff, kept in the
 * local database through the context that exposes them. Collections and references are virtual, so
 * the lazy-loading proxies set up at startup can load them on first access.
 */
namespace quavivo.Model;

public class LocalBusiness
{
    public int ID { get; set; }
    public string Title { get; set; }
    public int CategoryID { get; set; }
    /// <summary>
    /// Starts as an empty list, so tables can be added to a new business without a null check.
    /// </summary>
    public virtual ICollection<LocalTable> Tables { get; set; } = new List<LocalTable>();
}

public class LocalTable
{
    public int ID { get; set; }
    public int Index { get; set; }
    public string Title { get; set; }
    public string UUID { get; set; }
    public string Key { get; set; }
}

public class LocalCategory
{
    public int ID { get; set; }
    public string Title { get; set; }
    public bool IsDelete { get; set; }
}

public class LocalStore
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string Address { get; set; }
    public string Phone { get; set; }
    public bool IsDelete { get; set; }
    public int BusinessID { get; set; }
    /// <summary>
    /// Paired with BusinessID by the Entity Framework naming convention and loaded from that
    /// business row when first read.
    /// </summary>
    public virtual LocalBusiness Business { get; set; }
    public virtual ICollection<LocalItem> Items { get; set; } = new List<LocalItem>();
}

public class LocalStaff
{
    public int ID { get; set; }
    public int BusinessID { get; set; }
    public string Name { get; set; }
    public string LastName { get; set; }
    public string UserName { get; set; }
    public string NationalCode { get; set; }
    public string ProfileImage { get; set; }
    public string Pin { get; set; }
    public bool IsDelete { get; set; }
    /// <summary>
    /// Access level from the shared enumeration, stored by default as its underlying integer.
    /// </summary>
    public ralvito.Domains.Access Access { get; set; }
}
