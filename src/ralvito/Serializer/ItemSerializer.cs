/*
 * Catalogue item shapes. _ItemSerializer is the full item with materials, features, properties,
 * tags, gallery and printer type, and ItemSerializer and ItemsSerializer wrap one item or a list
 * in BaseResponse. _ItemsHistorySerializer records one stock change with staff and comment.
 */
using ralvito.Domains;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ralvito.Serializer
{
    public class ItemSerializer : BaseResponse
    {
        public _ItemSerializer Item { get; set; }
        /// <summary>
        /// Status and an optional error list go straight to BaseResponse; errors defaults to null.
        /// </summary>
        public ItemSerializer(_ItemSerializer item, string message, bool success,int status, List<Error> errors=null) : base(message, success, status,errors)
        {
            Item = item;
        }

        /// <summary>
        /// Passes an empty message, success true and status 200 to BaseResponse.
        /// </summary>
        public ItemSerializer() : base(string.Empty, true, 200) { }
    }
    public class ItemsSerializer : BaseResponse
    {
        public List<_ItemSerializer> Items { get; set; }
        public ItemsSerializer(List<_ItemSerializer> items, string message, bool success, int status) : base(message, success, status)
        {
            Items = items;
        }

        public ItemsSerializer() : base(string.Empty, true, 200) { }
    }

    /// <summary>
    /// Holds the change date both as a DateTime and as the number DateTs, plus old value, new value
    /// and amount in the item's Unit.
    /// </summary>
    public class _ItemsHistorySerializer
    {
        public DateTime Date { get; set; }
        public long DateTs { get; set; }
        public double OldValue { get; set; }
        public double NewValue { get; set; }
        public double Value { get; set; }
        public Unit Unit { get; set; }
        public string Title { get; set; }
        public string Staff { get; set; }
        public string Comment { get; set; }
    }

    /// <summary>
    /// Full item. id, title, price, category and tags use lowercase JSON names, Materials is read
    /// and written as "material", and all other properties keep their C# names. This shape also
    /// appears as the bill items that ToCustomerTransactionSerializer converts into _Item.
    /// </summary>
    public class _ItemSerializer
    {
        [JsonProperty("id")]
        public int ID { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }


        [JsonProperty("price")]
        public long Price { get; set; }
        public long Cost { get; set; }

        public string Image { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("material")]
        public List<MaterialObjSerializer> Materials { get; set; }
        public ItemFeautreSerializer[] Features { get; set; }
        public List<ItemPropertySerializer> Properties { get; set; }

        [JsonProperty("tags")]
        public List<string> Tags { get; set; }
        public long Tax { get; set; }
        public long Off { get; set; }
        public string uuid { get; set; }
        /// <summary>
        /// Quantity; when it is a bill line, ToCustomerTransactionSerializer divides Price by it to
        /// get a per-unit price.
        /// </summary>
        public double Count { get; set; }
        public int BusinessID { get; set; }
        public DateTime CreateAt { get; set; }
        public string Description { get; set; }

        public int Store { get; set; }
        public int Index { get; set; }
        public int CategoryID { get; set; }
        public bool IsDefaultItem { get; set; }
        public bool UnLimited { get; set; }
        public Unit Unit { get; set; }

        public string BarCode { get; set; }
        public bool DefaultBarCode { get; set; }
        public List<GalleryOnjectSerializer> Gallery { get; set; }
        public bool ShowInShop { get; set; }

        public PrinterTypes PrinterType { get; set; }
    }


    /// <summary>
    /// One gallery image given by ID and URI.
    /// </summary>
    public class GalleryOnjectSerializer
    {
        public int ID { get; set; }
        public string Uri { get; set; }
    }
}
