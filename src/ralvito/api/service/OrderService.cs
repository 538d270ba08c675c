/*
 * Loads the open bills and turns each one into an invoice serializer that carries its customer
 * details and order lines, using the class's dbContext. The query runs once. Each result is then
 * changed in memory: the customer's stored credit string is decrypted and parsed, and the invoice
 * number type is checked against the tables of the first business record. The method returns the
 * list wrapped in a ListFactorsSerilizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.ComponentModel;
using ralvito.Domains;
using quavivo.Serializer;
using System.IO.Ports;
using System.Drawing.Imaging;
using restClient.helper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using ralvito.util;
using ralvito.Serializer;
using quavivo.Model;
namespace ralvito.api.service
{
    /// <summary>
    /// سرویس مربوط به محاسبات مربوط به سفارشات
    /// </summary>
    public partial class OrderService : IDisposable
    {
        #region Method
        public async Task<ListFactorsSerilizer> GetLastFactorAsync()
        {
            // FirstAsync throws when no business row exists. The tables are read into a list once,
            // so the later check for each bill runs in memory.
            var localBusinessTables = (await dbContext.Businesses.FirstAsync()).Tables.ToList();
            // A bill is kept only while it is open and at least one of these holds: it was created
            // today, its amount is positive, or it has a customer. An order line is kept when its
            // count is positive, or when it is time-based with players. Price is the per-unit
            // price: a price of 300 with a count of 3 gives 100. With a count of 0, the stored
            // price is used as it is. Default items take the negated order-line ID, so sorting by
            // ID puts them first.
            List<NewItemFactorSerializer> factors = (await dbContext.ItemBill.Where(x => x.PayState == PayState.OPENED && (x.Create.Date == DateTime.Now.Date || x.Amount > 0 || x.CustomerID.HasValue)).Select(x => new NewItemFactorSerializer
            {
                Amount = x.Amount,
                ClientID = x.ClientID,
                CreateAt = x.Create.ToUnixTime(),
                CustomerID = x.CustomerID.HasValue ? x.CustomerID.Value : 0,
                CustomerAddress = x.CustomerID.HasValue ? x.Customer.Address : "",
                CustomerMobile = x.CustomerID.HasValue ? x.Customer.Tel : "",
                CustomerName = x.CustomerID.HasValue ? x.Customer.Name : "",
                CustomerRawCreditStr = x.CustomerID.HasValue ? x.Customer.Credit : "",
                CustomerCredit = x.CustomerID.HasValue ? x.CustomerCredit : 0,
                Credit = x.Credit,
                UseCredit = x.CustomerCredit > 0,
                Comment = x.Comment,
                DeliveryType = x.DeliveryType,
                FactorID = x.ID,
                FinalAmount = x.FinalAmount,
                InvoiceNumberType = x.InvoiceNumberType,
                IsOpen = true,
                Items = x.Orders.Where(x => x.Count > 0 || (x.IsTimeBase == true && x.PlayerCount > 0)).Select(i => new _Item
                {
                    Count = i.IsTimeBase == true ? i.PlayerCount : i.Count,
                    Description = i.Comment,
                    ID = i.Item.IsDefaultItem ? (-1 * i.ID) : i.Item.ID,
                    IsDefaultItem = i.Item.IsDefaultItem,
                    Off = i.Item.Off,
                    Price = i.Count > 0 ? (long)(i.Price / i.Count) : (long)i.Price,
                    Title = i.Item.IsDefaultItem ? i.Title : i.Item.Title,
                    Tax = i.Item.Tax ,
                    Duration = i.IsTimeBase == true ? i.Duration : 0,
                    IsTimeBase = i.IsTimeBase,
                    WhenEnd = i.IsTimeBase == true ? i.WhenEnd : DateTime.Now,
                    WhenStart = i.IsTimeBase == true ? i.WhenStart : DateTime.Now,
                    IsPlay = i.IsPlay
                }).OrderBy(x=>x.ID).ToList(),
                Off = x.Off,
                Pin = x.Pin,
                Serial = x.Serial,
                Tax = x.Tax,
                Title = x.Title,
                UUID = x.UUID,
                OffType = x.OffType,
                OffFactor = x.OffFactor,
                Index = x.Index,
                Key = x.Key
            }).ToListAsync());

            foreach (var item in factors)
            {
                // Only bills with a customer have a non-empty credit string.
                if (!string.IsNullOrEmpty(item.CustomerRawCreditStr))
                {
                    try
                    {
                        // The customer's mobile is passed as the second argument to Decrypt. If
                        // Decrypt throws, the catch below leaves CustomerRawCredit unchanged.
                        string res = StringCipher.Decrypt(item.CustomerRawCreditStr, item.CustomerMobile);
                        long val = 0;
                        // When the text does not parse, val stays 0, so CustomerRawCredit becomes
                        // 0.
                        long.TryParse(res, out val);
                        item.CustomerRawCredit = val;
                    }
                    catch
                    {
                        //ignore
                    }
                }
                //تائید نوع دسترسی به فاکتور           
                if (!localBusinessTables.Any(t => t.UUID == item.Key))
                {
                    // A bill whose Key matches none of the business's table UUIDs is forced to
                    // Public numbering.
                    item.InvoiceNumberType = InvoiceNumberType.Public;
                }
            }


            // The list is returned even when it is empty.
            return new ListFactorsSerilizer(factors,"", true);
        }


        #endregion
    }
}
