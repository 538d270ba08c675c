/*
 * POS device settings returned inside a BaseResponse whose status is fixed at 200.
 */
using ralvito.Domains;
using ralvito.Serializer;

namespace ralvito.api.service
{
    public class PosSettingSerializer
    {
        public PosType Pos { get; set; }
        public string Address { get; set; }
    }
    public class PosSettingRsponseSerializer:BaseResponse
    {
        /// <summary>
        /// The parameters come as success then message, the reverse of the base constructor, so
        /// callers must keep that order.
        /// </summary>
        public PosSettingRsponseSerializer(PosSettingSerializer pos,bool success, string message):base(message, success, 200)
        {
            this.Pos = pos;
        }

        public PosSettingSerializer Pos { get; set; }
    }
}
