/*
 * JSON option pair that is written out under the lowercase names "value" and "label".
 */
using Newtonsoft.Json;

namespace ralvito.Serializer
{
    public class BusinessCategorySerializer
    {

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "label")]
        public string Label { get; set; }
    }
}
