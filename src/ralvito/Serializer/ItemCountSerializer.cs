/*
 * Item stock levels: each entry gives an item ID, its count and an unlimited flag, and
 * ItemCountSerializer wraps the list in BaseResponse.
 */
using System.Collections.Generic;

namespace ralvito.Serializer
{
    public class _ItemCountSerializer
    {
        public int ID { get; set; }
        public double Count { get; set; }
        public bool Unlimited { get; set; }
    }
    public class ItemCountSerializer:BaseResponse
    {
        public List<_ItemCountSerializer> Items { get; set; }
        public ItemCountSerializer(List<_ItemCountSerializer> items, string message,bool success ,int status) : base(message, success, status)
        {
            this.Items = items;
        }

    }
}
