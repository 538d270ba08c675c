/*
 * Describes one business table entry by index and title, with UUID and Key written under lowercase
 * JSON names.
 */
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using System;

namespace ralvito.Serializer
{
    public class BusinessTableSerializer
    {
        public ushort Index { get; set; }
        public string Title { get; set; }


        [JsonProperty("uuid")]
        public string UUID { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }
    }
}
