/*
 * Body for creating a business. Newtonsoft rejects it when FaTitle, Tel or the "iban" key is
 * missing.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace ralvito.Serializer
{
    public class NewBusinessSerializer
    {
        [JsonRequired]
        public string FaTitle { get; set; }
        public string Title { get; set; }

        public string Address { get; set; }
        [JsonRequired]
        public string Tel { get; set; }
        public string Category { get; set; }

        [JsonProperty("iban")]
        [JsonRequired]
        public string IBAN { get; set; }
        public bool HasTax { get; set; }
        /// <summary>
        /// Nullable, so it can be left out, unlike the plain int EndOfDay on
        /// ObjectBusinessSerializer.
        /// </summary>
        public int? EndOfDay { get; set; }
    }
}
