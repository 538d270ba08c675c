/*
 * Bundles categories, items, item counts, staff and the business object into one payload for a
 * full sync.
 */
using ralvito.Serializer;

namespace ralvito.api.service
{
    public class SyncAllSerializer
    {
        public List<quavivo.Model.LocalCategory> Categories { get; set; }
        public List<ItemSyncSerializer> Items { get; set; }
        public List<_ItemCountSerializer> ItemCount { get; set; }
        public List<EmployeeObjectSerializer> Staff { get; set; }
        public ObjectBusinessSerializer Business { get; set; }
    }
}
