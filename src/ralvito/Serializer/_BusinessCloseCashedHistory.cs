/*
 * Record of one cash-closing period, with start and close times both as DateTime and as numbers
 * and with totals split into pos, cashed and other payments.
 */
using System;

namespace ralvito.Serializer
{
    public class _BusinessCloseCashedHistory
    {
        public DateTime Start { get; set; }
        public DateTime Closed { get; set; }
        public long TsStart { get; set; }
        public long TsClosed { get; set; }
        public long Pos { get; set; }
        public long Cashed { get; set; }
        public long OtherPaymentType { get; set; }
        public long Total { get; set; }
        public string Name { get; set; }
        public string Pin { get; set; }
    }
}
