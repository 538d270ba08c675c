/*
 * Category request bodies: title, base-material flag, off, tax and index; InsertCategorySerializer
 * reuses these fields unchanged, and _OrderSerializer pairs an ID with a new Index.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace ralvito.Serializer
{
    public class UpdateCategorySerializer
    {
        /// <summary>
        /// Title is read as "title"; the other fields keep their C# names.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        public bool BaseMaterial { get; set; }
        
        public int Off { get; set; }
        public int Tax { get; set; }
        public int Index { get; set; }
    }

    public class _OrderSerializer
    {
        public int ID { get; set; }
        public int Index { get; set; } 
    }


    public class InsertCategorySerializer : UpdateCategorySerializer { }
}
