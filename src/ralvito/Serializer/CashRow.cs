/*
 * Pairs a Port with an amount; only this assembly can set them.
 */
using quavivo.Model;

namespace ralvito.Serializer
{
    public class CashRow
    {
        public Port Port { get; internal set; }
        public long Amount { get; internal set; }
    }
}
