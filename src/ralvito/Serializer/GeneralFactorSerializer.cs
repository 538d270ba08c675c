/*
 * Defines the JSON shapes for invoices, their line items and payment splits, plus a converter into
 * the flat transaction view. ItemFactorSerializer wraps a bill (_ItemFactorSerializer) with
 * business, device, customer and payment fields. Its ToCustomerTransactionSerializer flattens both
 * levels into one CustomerTransactionSerializer, turning each _ItemSerializer of the bill into an
 * _Item. NewItemFactorSerializer is the incoming invoice shape, with TransactionPort holding the
 * payment split. Its attributes make Newtonsoft reject JSON that lacks FactorID or UUID.
 */
using ralvito.Domains;
using Newtonsoft.Json;
using restClient.helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace ralvito.Serializer
{
    /// <summary>
    /// Flat invoice summary whose Items reuse the catalogue shape _ItemSerializer rather than
    /// _Item.
    /// </summary>
    public class _InvoiceSerializer
    {
        public long FinalAmount { get; set; }
        public long Amount { get; set; }
        public DateTime CreateAt { get; set; }
        public string Description { get; set; }
        public long Cash { get; set; }
        public long Pos { get; set; }
        public long Credit { get; set; }
        public string CustomerName { get; set; }
        public string CustomerMobile { get; set; }
        public string Business { get; set; }
        public int ID { get; set; }
        public long Tax { get; set; }
        public long Off { get; set; }
        public ICollection<_ItemSerializer> Items { get; set; }
        public string Delivery { get; set; }
        public string Cashier { get; set; }
        public long UsedCustomerCredit { get; set; }
        public long AyandehDar { get; set; }
    }

    /// <summary>
    /// Bill body that ItemFactorSerializer nests under "bill". ToCustomerTransactionSerializer
    /// reads id, Amount, Value, CreateAt and Items from it, so Items must not be null there. Only
    /// Items has an explicit JSON name; every other property keeps its C# name.
    /// </summary>
    public class _ItemFactorSerializer
    {
        public int id { get; set; }
        public string Staff { get; set; }
        public long Value { get; set; }
        public long Amount { get; set; }
        public DateTime CreateAt { get; set; }
        public DateTime Modify { get; set; }
        public long ModifyTs { get; set; } 

        public string UUID { get; set; }
        public PayState State { get; set; }
        [JsonProperty("items")]
        public ICollection<_ItemSerializer> Items { get; set; }
        public DeliveryTypeEnum DeliveryType { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public OrderStatesEnum OrderState { get; set; }

        public string CustomerMobile { get; set; }
        public string CustomerName { get; set; }
        public int DeliveryCost { get; set; }
        public string PostalCode { get; set; }
        public PaymentTypes PaymentType { get; set; }
        public string Description { get; set; }
        public long Ts { get; set; }
        public long UsedCustemerCredit { get; set; }
        public string InvoiceImage { get; set; }
        public long Off { get; set; }
        public long Tax { get; set; }
    }

    /// <summary>
    /// These Tax and Off hide the base properties of the same name rather than override them. Code
    /// holding the object as _ItemFactorSerializer reads and writes the base pair, so the two pairs
    /// can hold different values.
    /// </summary>
    public class OnlineItemFactorSerializer: _ItemFactorSerializer
    {
        public long Tax { get; set; }
        public long Off { get; set; }
    }

    /// <summary>
    /// Response envelope around a bill. Properties marked with JsonProperty use the camel-case
    /// names given; all others keep their C# names.
    /// </summary>
    public class ItemFactorSerializer : BaseResponse
    {
        [JsonProperty("_id")]
        public string _id { get; set; }

        [JsonProperty("bill")]
        public _ItemFactorSerializer Bill { get; set; }

        [JsonProperty("businessID")]
        public int BusinessID { get; set; }

        [JsonProperty("pin")]
        public string Pin { get; set; }

        public string Business { get; set; }

        [JsonProperty("deviceID")]
        public string DeviceID { get; set; }

        public int CustomerID { get; set; }
        public string Customer { get; set; }

        public string Cashier { get; set; }
      
        public string Title { get; set; }

        public string Delivery { get; set; }

        public long Pos { get; set; }
        public long Cash { get; set; }
        public long Online { get; set; }
        public long Credit { get; set; }
        public long Tax { get; set; }
        public long Off { get; set; }
        public string Serial { get; set; }

        [JsonProperty("clientID")]
        public int ClientID { get; set; }
        public long Cost { get; set; }
        public string Comment { get; set; }
        public bool Cancel { get; set; }
        public int DeliveryCost { get; set; }
        public bool Loyalty { get; set; }
        public string CustomerMobile { get; set; }
        public long CustomerCredit { get; set; }
        public string CreditComment  { get; set; }

        public long UsedCustomerCredit { get; set; }
        public long AyandehDar { get; set; }

        public double Lat { get; set; }
        public double Lon { get; set; }

        public long EarnCredit { get; set; }
        public string BusinessTel { get; set; }

        /// <summary>
        /// Sets only the bill, identity and display fields. Payment amounts, Serial, ClientID and
        /// the credit fields keep their defaults until assigned. Optional arguments default to
        /// customer ID 0 and empty strings.
        /// </summary>
        public ItemFactorSerializer(_ItemFactorSerializer factor, int bid, string devid, string pin, string business, string message, bool success,int status,int customerID=0,string customer="",string delivery="",string title="") : base(message, success, status)
        {
            Bill = factor;
            Pin = pin;
            Customer = customer;
            CustomerID = customerID;
            BusinessID = bid;
            DeviceID = devid;
            Business = business;
            Delivery = delivery;
            Title = title;
        }

        /// <summary>
        /// Passes an empty message, success true and status 200 to BaseResponse, so Newtonsoft or
        /// callers can create the object and fill its properties afterwards.
        /// </summary>
        public ItemFactorSerializer():base(string.Empty, true, 200)
        {
            
        }

        /// <summary>
        /// Builds a transaction view from this envelope and its Bill. Bill and Bill.Items must be
        /// non-null, otherwise a NullReferenceException or an ArgumentNullException is thrown.
        /// Amount, ID and Date come from the bill, FinalAmount from Bill.Value, and Ts is CreateAt
        /// passed through ToUnixTime. Payment, customer and delivery fields are copied from this
        /// object, while DateJalali and PayType are not assigned.
        /// </summary>
        public CustomerTransactionSerializer ToCustomerTransactionSerializer()
        {
            // Serial is cut to its first 8 characters when longer, so "ABCDEFGHIJ" becomes
            // "ABCDEFGH"; null, empty or short serials pass through. A ClientID of 0 falls back to
            // the bill id. ItemPrice is Price divided by Count and truncated: Price 1000 with
            // Count 3 gives 333, and Count 0 keeps Price. Each item ID comes from GetHashCode of
            // the source object, not from its ID property.
            var item = new CustomerTransactionSerializer
            {
                Amount = this.Bill.Amount,
                Date = this.Bill.CreateAt.ToString(),
                Ts = this.Bill.CreateAt.ToUnixTime(),
                ID = this.Bill.id,
                Cashier = this.Cashier,
                Delivery = this.Delivery,
                
                Cash = this.Cash,
                Credit = this.Credit,
                Pos = this.Pos,
                Online = this.Online,
                Off = this.Off,
                Tax = this.Tax,
                Serial = string.IsNullOrEmpty(this.Serial) || this.Serial.Length <= 8 ? this.Serial : this.Serial.Remove(8),
                ClientID = this.ClientID == 0 ? this.Bill.id : this.ClientID,
                Comment = this.Comment,
                Cancel = this.Cancel,
                
                UsedCustomerCredit = this.UsedCustomerCredit,
                CustomerCredit  = this.CustomerCredit,
                CustomerMobile = this.CustomerMobile,
                CustomerName = this.Customer,
                CustomerEarnCredit = this.EarnCredit,
                CreditComment  = this.CreditComment,
                DeliveryCost = this.DeliveryCost,
                Title = this.Title,
                FinalAmount = this.Bill.Value,
                Items = Bill.Items.Select(x=> new _Item {Count = x.Count,Description = x.Description,Off = x.Off,Price = x.Price,Tax = x.Tax,Title = x.Title,ItemPrice=x.Count!=0? (long)(x.Price / x.Count):x.Price, ID = x.GetHashCode()}).ToList()
            };
            return item;
        }
    }

    /// <summary>
    /// Line item used in transaction views and incoming invoices; only ID and Price carry explicit
    /// lowercase JSON names.
    /// </summary>
    public class _Item
    {
        [JsonProperty("id")]
        public long ID { get; set; }

        [JsonProperty("price")]
        public long Price { get; set; }
        public long Tax { get; set; }
        public long Off { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsDefaultItem { get; set; }
        public double Count { get; set; }
        /// <summary>
        /// Per-unit price when filled by ToCustomerTransactionSerializer, while Price holds the
        /// line total it was divided from.
        /// </summary>
        public long ItemPrice { get; set; }

        public int? FeatureID { get; set; }

        public bool IsTimeBase { get; set; }
        public DateTime WhenStart { get; set; }
        public DateTime WhenEnd { get; set; }
        public double Time { get; set; }
        public double Duration { get; set; }
        public bool IsPlay { get; set; }
        public ItemKind Kind { get; set; }

        public double LastCount { get; set; }
    }

    /// <summary>
    /// Incoming invoice payload. Newtonsoft fails while reading it if FactorID is missing or UUID
    /// is missing or null.
    /// </summary>
    public class NewItemFactorSerializer
    {
  
        /// <summary>
        /// Joins eight fields with colons in a fixed order. For example, Amount 1000, FinalAmount
        /// 900, CreateAt 0, no customer, Serial "S1", StaffID 5, Title "T" and Pin "P" give
        /// "1000:900:0::S1:5:T:P"; null values show as empty segments.
        /// </summary>
        public override string ToString()
        {
            var str = string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}:{7}",
                this.Amount, this.FinalAmount, this.CreateAt, this.CustomerID, this.Serial, this.StaffID, this.Title,
                this.Pin);
            return str;
        }
        [DefaultValue(false)]
        /// <summary>
        /// آیا فاکتور با این مشخصات ایجاد شود
        /// </summary>
        public bool JustSave { get; set; }
        public long Tax { get; set; }
        public long Off { get; set; }
        public long OffFactor { get; set; }
        public int? Index { get; set; }
        public string Key { get; set; }
        public OffTypeEnum OffType { get; set; }
        public long Amount { get; set; }
        public long FinalAmount { get; set; }
        public bool IsOpen { get; set; }
        public bool Cancel { get; set; }
        public int StaffID { get; set; }
        public long CreateAt { get; set; }
        public ICollection<_Item> Items { get; set; }

        public TransactionPort PaymentInfo { get; set; }
        public string Pin { get; set; }
        public string Cashier { get; set; }
        public int? CustomerID { get; set; }
        public string CustomerMobile { get; set; }

        public bool UseCredit { get; set; }

        /// <summary>
        /// ذخیره اعتباراتی که مشتری قرار است استفاده کند
        /// </summary>
        public long Credit { get; set; }


        /// <summary>
        /// JsonRequired makes the key mandatory, so a missing FactorID fails deserialization
        /// instead of becoming 0.
        /// </summary>
        [JsonRequired]
        public int FactorID { get; set; }
        public InvoiceNumberType InvoiceNumberType { get; set; }

        /// <summary>
        /// Required.Always rejects both an absent UUID and an explicit null.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string UUID { get; set; }

        public DeliveryTypeEnum DeliveryType { get; set; }
        public int Delivery { get; set; }
        public string Title { get; set; }


        [JsonProperty("serial")]
        public string Serial { get; set; }
        [DefaultValue(0)]
        public int ClientID { get; set; }
        public string SocketID { get; set; }
        public string Comment { get; set; }
        public int DeliveryCost { get; set; }


        public string PostalCode { get; set; }

        public double Lat { get; set; }
        public double Lon { get; set; }

        public string CustomerName { get; set; }
        public string CustomerAddress { get; set; }

        /// <summary>
        /// نگه دارنده مقدار اعتبار مشتری
        /// </summary>
        public long CustomerCredit { get; internal set; }

        /// <summary>
        /// Kept out of JSON in both directions, so it only carries a value inside the process.
        /// </summary>
        [JsonIgnore]
        public string CustomerRawCreditStr { get; set; }


        public long CustomerRawCredit { get; set; }


       
    }

    /// <summary>
    /// Payment split for an invoice: cash, pos, credit, online and AyandehDar amounts with terminal
    /// and reference details. Properties without JsonProperty keep their C# names.
    /// </summary>
    public class TransactionPort
    {
        [JsonProperty("cash")]
        public long Cash { get; set; }

        [JsonProperty("pos")]
        public long Pos { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("terminalID")]
        public string TerminalID { get; set; }

        [JsonProperty("maskPan")]
        public string MaskPan { get; set; }

        public string ReferenceID { get; set; }
        public string MerchantId { get; set; }
        public string PosSN { get; set; }

        /// <summary>
        /// Read and written under the JSON name "rrn", not "RNN".
        /// </summary>
        [JsonProperty("rrn")]
        public string RNN { get; set; }
        public string ReserveNumber { get; set; }
        public string TraceNumber { get; set; }
        public string PanHash { get; set; }


        [JsonProperty("credit")]
        public long Credit { get; set; }
        
        public string CreditDescription { get; set; }

        [JsonProperty("online")]
        public long Online { get; set; }

        public long AyandehDar { get; set; }

        public ushort SwitchFlag { get; set; }
    }

    /// <summary>
    /// Records one stock change as old value, new value and the change amount at a date.
    /// </summary>
    public class ItemHistorySerializer
    {
        public double OldValue { get; set; }
        public double NewValue { get; set; }
        public double Value { get; set; }
        public DateTime Date { get; set; }
    }
}
