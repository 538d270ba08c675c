/*
 * Builds per-cashier money summaries from open bills and pending transactions and returns them
 * wrapped in a CashByCashierSerializer. Each method filters rows that have a cashier, groups and
 * sums them in the database query, materializes the result with ToList, then folds the rows into a
 * dictionary keyed by cashier. The bill method reads ItemBill rows whose PayState is OPENED. The
 * transaction method reads rows whose Done is null, grouped by cashier and port.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using restClient;
using Microsoft.EntityFrameworkCore;
using System.Collections.Concurrent;
using System.Linq;

using Newtonsoft.Json;
using quavivo.Serializer;
using Microsoft.Extensions.Logging;
using quavivo.Model;
using ralvito.Domains;
using ralvito.api.service;

namespace ralvito.api.service
{
    public partial class OrderService : IDisposable
    {
        public async Task<CashByCashierSerializer> GetCashByCashierAsync()
        {
            var query = from g in dbContext.ItemBill
                        where g.PayState == PayState.OPENED && g.Cashier != null
                        group g by new
                        {
                            g.Cashier
                        }
                        into key
                        select new
                        {
                            Cashier = key.Key.Cashier,
                            Amount = key.Sum(x => x.FinalAmount),
                            Pos = key.Sum(x => x.Pos),
                            Cash = key.Sum(x => x.Cash),
                            Credit = key.Sum(x => x.CustomerCredit),
                            OffFactor = key.Sum(x => x.OffType == 0 ? x.OffFactor : (x.OffFactor*0.01)* x.Amount),
                            Off = key.Sum(x => x.Off),
                            Other = key.Where(x => x.Cash == 0 && x.Pos == 0 && x.FinalAmount > 0).Sum(x => x.FinalAmount - x.CustomerCredit)
                        };

            var response = query.ToList();
              Dictionary<string, _CashByCashierSerializer> cashiers = new Dictionary<string, _CashByCashierSerializer>();

            foreach (var item in response)
            {
                // Grouping is by cashier alone, so each cashier occurs once in the response and a
                // new entry is created for every row.
                var cashier = cashiers.GetValueOrDefault(item.Cashier);
                if (cashier == null) { cashier = new _CashByCashierSerializer(); }
                cashier.Cash = item.Cash;
                // Credit takes the derived Other sum, while the customer-credit sum goes to
                // RealCredit. The computed Amount is not copied.
                cashier.Credit =item.Other;
                cashier.RealCredit = item.Credit;
                cashier.Pos = item.Pos;
                // The cast drops any fraction left by the percentage calculation.
                cashier.OffFactor =(long)item.OffFactor;
                cashier.Off = item.Off;
                cashiers[item.Cashier] = cashier;
            }

            return new CashByCashierSerializer(cashiers);
        }

        public async Task<CashByCashierSerializer> GetTransactionByCashierAsync()
        {
       
            var query = from g in dbContext.Transactions
                        where g.Done == null && g.Cashier != null
                        group g by new
                        {
                            g.Cashier,
                            g.Port
                        }
                        into key
                        select new
                        {
                            Cashier = key.Key.Cashier,
                            PORT = key.Key.Port,
                            Amount = key.Sum(x => x.DbAmount),
                        };

            var response = query.ToList();

            Dictionary<string, _CashByCashierSerializer> cashiers = new Dictionary<string, _CashByCashierSerializer>();

            foreach (var item in response)
            {
                // One cashier can have a row per port, so an existing entry is reused and its port
                // sums accumulate.
                var cashier = cashiers.GetValueOrDefault(item.Cashier);
                if (cashier == null) { cashier = new _CashByCashierSerializer(); }
                // A port other than CASH, CREDIT or POS matches no case. Its amount is left out,
                // but the cashier still gets an entry.
                switch (item.PORT)
                {
                    case Port.CASH: cashier.Cash += item.Amount; break;
                    case Port.CREDIT: cashier.Credit += item.Amount; break;
                    case Port.POS: cashier.Pos += item.Amount; break;
                }
                cashiers[item.Cashier] = cashier;

            }
            return new CashByCashierSerializer(cashiers);
        }
    }
}
