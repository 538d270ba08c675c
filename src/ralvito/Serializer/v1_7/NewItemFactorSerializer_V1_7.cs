/*
 * Wraps a NewItemFactorSerializer payload together with a Hash string.
 */
namespace ralvito.Serializer.v1_7
{
    public class NewItemFactorSerializer_V1_7
    {
        public NewItemFactorSerializer Data { get; set; }
        public string Hash { get; set; }
    }
}
