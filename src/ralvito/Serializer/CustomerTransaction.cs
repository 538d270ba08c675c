/*
 * Transaction and device views for the API. CustomerTransactionSerializer is a flat record of one
 * sale, with amounts split by payment type, customer credit figures and its line items.
 * ItemFactorSerializer.ToCustomerTransactionSerializer fills it from a stored bill.
 * DevicesSerializer wraps either a list of devices or a single one in the shared response
 * envelope.
 */
using ralvito.Domains;
using restClient;
using System.Collections.Generic;

namespace ralvito.Serializer
{
    /// <summary>
    /// Serial arrives here cut to at most 8 characters, and FinalAmount comes from the bill's Value
    /// when built by ToCustomerTransactionSerializer.
    /// </summary>
    public class CustomerTransactionSerializer
    {
        public int ID { get; set; }
        public string  Date { get; set; }
        public string DateJalali { get; set; }
        public long Ts { get; set; }
        public long Amount { get; set; }
        public long FinalAmount { get; set; }
        public List<_Item> Items { get; set; }
        public string Title { get; set; }
        public string Delivery { get; set; }
        public int DeliveryCost { get; set; }
        public string Cashier { get; set; }
        public long Pos { get; set; }
        public long Cash { get; set; }
        public long Credit { get; set; }
        public long Online { get; set; }
        public long Tax { get; set; }
        public long Off { get; set; }
        public string Serial { get; set; }
        public int ClientID { get; set; }
        public string Comment { get; set; }
        public bool Cancel { get; set; }

        public string CustomerName { get; set; }
        public string CustomerMobile { get; set; }

        public string CreditComment { get; set; }
        public long CustomerCredit { get; set; }
        public long UsedCustomerCredit { get; set; }
        public int PayType { get; set; }
        public long CustomerEarnCredit { get; set; }
    }

    /// <summary>
    /// One device with its licence type and loyalty settings.
    /// </summary>
    public class DeviceSerializer
    {
        public int ID { get; set; }
        public string TerminalID { get; set; }
        public LicenceType  DeviceType { get; set; }
        public bool Active { get; set; }

        public bool ActiveLoyalty { get; set; }
        public double LoyaltyRate { get; set; }
    }

    public class DevicesSerializer: BaseResponse
    {
        public List<DeviceSerializer> Devices { get; set; }
        public DevicesSerializer(List<DeviceSerializer> devices, string message, bool success, int code): base(message, success, code)
        {
            this.Devices = devices;
        }
        /// <summary>
        /// Wraps a single device in a new one-element list; passing null yields a list holding one
        /// null entry.
        /// </summary>
        public DevicesSerializer(DeviceSerializer devices, string message, bool success, int code) : base(message, success, code)
        {
            this.Devices = new List<DeviceSerializer>();
            this.Devices.Add(devices);
        } 
    }
}
