/*
 * Request and sync shapes for items. InsertItemSerializer is the nested input for one new item:
 * materials, properties, feature groups and tags all hang off it. ItemSyncSerializer is the flat
 * output, carrying IDs, category name, timestamps and state flags. The remaining classes are the
 * element types of those lists.
 */
using ralvito.Domains;
using Newtonsoft.Json;

namespace ralvito.Serializer;

public class InsertItemSerializer
{
    /// <summary>
    /// Only title, price, category and material have fixed Newtonsoft names. The other properties
    /// are matched by their own names, which Newtonsoft compares case-insensitively when reading.
    /// </summary>
    [JsonProperty("title")]
    public string Title { get; set; }
    [JsonProperty("price")]
    public long Price { get; set; }
    public long Cost { get; set; }
    public int Tax { get; set; }
    public int Off { get; set; }
    public string Image { get; set; }
    [JsonProperty("category")]
    public int Category { get; set; }
    /// <summary>
    /// The JSON key is the singular "material", but it fills the whole Materials list.
    /// </summary>
    [JsonProperty("material")]
    public List<MaterialSerializer> Materials { get; set; }
    public bool isMaterial { get; set; }
    public int Count { get; set; }
    public int Threshold { get; set; }
    /// <summary>
    /// Nullable, so a request can leave out the store and get null rather than 0.
    /// </summary>
    public int? Store { get; set; }
    public string Description { get; set; }
    public string BarCode { get; set; }
    public bool UnLimited { get; set; }
    public Unit Unit { get; set; }
    public List<ItemPropertySerializer> Propertis { get; set; }
    public List<ItemFeautreSerializer> Feauters { get; set; }
    public List<string> Tags { get; set; }
    /// <summary>
    /// Only For Shop
    /// </summary>
    public VisibleState ShowInShop { get; set; }
    public PrinterTypes PrinterType { get; set; }
}

/// <summary>
/// One option inside a feature group; each option has its own price and count.
/// </summary>
public class _ItemFeautreSerializer
{
    public long Price { get; set; }
    public string Value { get; set; }
    public int Count { get; set; }
}
/// <summary>
/// A titled feature group, for example Size, holding its options in Featurs.
/// </summary>
public class ItemFeautreSerializer
{
    public string Title { get; set; }
    public _ItemFeautreSerializer[] Featurs { get; set; }
}

public class ItemPropertySerializer
{
    public string Title { get; set; }
    public string Value { get; set; }
}

public class FeautreSerializer
{
    public int ID { get; set; }
    public string Title { get; set; }
}

public class MaterialSerializer
{
    public int ID { get; set; }
    public double Value { get; set; }
}

/// <summary>
/// Same as MaterialSerializer plus the unit the amount is measured in.
/// </summary>
public class MaterialObjSerializer
{
    public int ID { get; set; }
    public double Value { get; set; }
    public Unit Unit { get; set; }
}

public class ItemSyncSerializer
{
    public int ID { get; set; }
    public string Title { get; set; }
    public long Price { get; set; }
    public long Cost { get; set; }
    public string Image { get; set; }
    /// <summary>
    /// Newtonsoft leaves Unit out of the JSON it writes.
    /// </summary>
    [JsonIgnore]
    public Unit Unit { get; set; }
    public int CategoryID { get; set; }
    public string Category { get; set; }
    public int BusinessID { get; set; }
    public bool IsDelete { get; set; }
    public string UUID { get; set; }
    public int Off { get; set; }
    public bool Status { get; set; }
    public DateTime Modify { get; set; }
    public int Tax { get; set; }
    /// <summary>
    /// A double here, while InsertItemSerializer.Count is an int, so synced counts can be
    /// fractional.
    /// </summary>
    public double Count { get; set; }
    public List<string> Tags { get; set; }
    public string Description { get; set; }
    public List<string> Materials { get; set; }
    public string BarCode { get; set; }
    public bool IsDefaultItem { get; set; }
    public bool IsLimited { get; set; }
    public bool IsUnknownPrice { get; set; }
    public int Index { get; set; }
    public PrinterTypes PrinterType { get; set; }
}
