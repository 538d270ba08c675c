/*
 * Business profile shapes: ObjectBusinessSerializer holds identity, contact details, loyalty and
 * wallet figures, tax and print settings, licence and device types, and the business's time-based
 * items. TimeBaseItemsSerializer describes one such item by price and time, and
 * SetLoyaltyRateSeriaizer is a small body carrying a loyalty rate and amount scope.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ralvito.Serializer
{
    public class ObjectBusinessSerializer
    {
        public int ID { get; set; }
        public string UUID { get; set; }
        public string FaTitle { get; set; }
        public string Title { get; set; }
        public string Address { get; set; }
        public string Tel { get; set; }
        public string Category { get; set; }
        public string IBAN { get; set; }
        /// <summary>
        /// Loyalty, Pending and Wallet are set explicitly to their type defaults, so a new instance
        /// starts as not loyal, not pending and with an empty wallet.
        /// </summary>
        public bool Loyalty { get; set; } = false;
        public bool Pending { get; set; } = false;

        public double Wallet { get; set; } = 0;
        public Domains.InvoiceNumberType FactorType { get; set; }
        public bool Changed { get; set; }
        public bool HasTax { get; set; }
        public string Access { get; set; }
        public int EndOfDay { get; set; }
        /// <summary>
        /// LicenceType and DeviceType are held as raw ushort numbers here, not as an enum.
        /// </summary>
        public ushort LicenceType { get; set; }
        public ushort DeviceType { get; set; }

        public List<TimeBaseItemsSerializer> TimeBaseItems { get; set; }
        public string Owner { get; set; }
        public string Footer { get; set; }
        public string PrintComment { get; set; }

        public bool AllowPrintFromOtherDevice { get; set; }
        public bool IsDecreaseAllowed { get; set; }
        public int AmountScope { get; set; }
        public double LoyaltyRate { get; set; }


        public int CategoryID { get; set; }
    }


    public class TimeBaseItemsSerializer
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public long Price { get; set; }
        public long Time { get; set; }

    }

    /// <summary>
    /// Rate is a double and AmountScope an int, matching LoyaltyRate and AmountScope on
    /// ObjectBusinessSerializer.
    /// </summary>
    public class SetLoyaltyRateSeriaizer
    {
        public double Rate { get; set; }
        public int AmountScope { get; set; }
    }
}
