/*
 * Response wrapping a list of NewItemFactorSerializer entries; the caller gives message and
 * success, and the code is always 200.
 */
using ralvito.Serializer;

namespace quavivo.Serializer
{
    public class ListFactorsSerilizer : BaseResponse
    {
        public List<NewItemFactorSerializer> Factors { get; set; }

        public ListFactorsSerilizer(List<NewItemFactorSerializer> factors, string message, bool success) : base(
            message, success, 200)
        {
            Factors = factors;
        }
    }
}
