/*
 * SMS login request carrying only a username, which Newtonsoft requires to be present.
 */
using Newtonsoft.Json;

namespace ralvito.Serializer.v1_7.auth
{
    public class SmsTokenRequestSerializer
    {
        [JsonRequired]
        [JsonProperty("username")]
        public string Username { get; set; }
    }
}
