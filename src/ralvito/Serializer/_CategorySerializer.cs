/*
 * Full category record as sent to clients, with id and title in lowercase JSON and flags for
 * deletion, status and default category.
 */
using Newtonsoft.Json;
using System;

namespace ralvito.Serializer
{
    public class _CategorySerializer
    {
        /// <summary>
        /// A public field rather than a property; Newtonsoft still reads and writes it, under the
        /// name "modify".
        /// </summary>
        public DateTime modify;

        [JsonProperty("id")]
        public int ID { set; get; }

        [JsonProperty("title")]
        public string Title { set; get; }
        
        public string uuid { set; get; }
        /// <summary>
        /// Tax, Off and Index are plain ints, matching the category request bodies.
        /// </summary>
        public int Tax { set; get; }
        public int Off { get; set; }
        public int Index { get; set; }
        public bool BaseMaterial { get; set; }
        public int BusinessID { get; set; }
        public bool IsDelete { get; set; }
        public bool Status { get; set; }
        public bool IsDefaultCategory { get; set; }
    }
}
