/*
 * Sends a bill to the remote server in the background. The bill's SendToCloud flag acts as a claim
 * against sending it twice, time-based items are turned into rounded product lines, and the flag
 * is cleared again when sending fails.
 */
using System.Text.Json.Nodes;
using ralvito;
using ralvito.api.Context;
using ralvito.Domains;
using ralvito.Serializer;
using quavivo.Model;
using quavivo.Repository;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using restClient;

namespace ralvito.api.service;

public class SendTransactionServices
{
    #region Constructor

    public SendTransactionServices()
    {
    }

    #endregion

    #region Method

    public async Task<bool> SendToServerAsync(ralvito.Serializer.NewItemFactorSerializer obj, string token, int id, restClient.IHttpClientFactory factory, IServiceScopeFactory service)
    {
        // This runs on a thread-pool thread after true has been returned, so the result only means
        // the work was queued. The fresh scope gives the work its own context.
        ThreadPool.QueueUserWorkItem(async o =>
        {
            using var scope = service.CreateScope();
            using (ralvitoDbContext _dbc = scope.ServiceProvider.GetService<ralvitoDbContext>())
            {
                var objBill = _dbc.ItemBill.Find(id);

                if (objBill == null)
                    return;

                try
                {

                    if (objBill.SendToCloud)
                    {return;}

                    // Saving the flag before the remote call makes a repeat call for this bill
                    // stop at the check above.
                    objBill.SendToCloud = true;

                    _dbc.SaveChanges();

                    OrderRepository _repo = new OrderRepository(factory, service);
                    obj.UUID = "";
                    obj.FactorID = 0;
                    // A percent discount turns the percentage into an amount: Amount 10000, Off
                    // 1000 and OffFactor 10 give 900, and Off then becomes 1900.
                    obj.OffFactor = obj.OffType == ralvito.Domains.OffTypeEnum.Percent ? (long)((obj.Amount - obj.Off) * ((double)obj.OffFactor / 100)) : obj.OffFactor;
                    obj.Off += obj.OffFactor;
                    
                    foreach (var item in obj.Items)
                    {
                        if (item.IsTimeBase)
                        {
                            var dur = (int)item.Duration / 60 + 1;
                            var course = (dur) / item.Time;
                            var price = item.Price * course;
                            var amount = (int)(price * item.Count);
                            var od = amount % 500;
                            // Rounds the line total up to a multiple of 500. For example, 2400 has
                            // remainder 400 and becomes 2500; Count and Price are then recomputed
                            // from it.
                            amount = od == 0 ? amount : amount + (500 - od);
                            item.Count = amount / price;
                            item.Price = (long)(amount / item.Count);
                            item.Kind = ralvito.Domains.ItemKind.Product;
                        }
                    }
                    var response = await _repo.SendTransactionAsync(obj, token);
                    // A 408 failure keeps the flag set, so that bill is not retried; any other
                    // failure releases it.
                    if (!response.Success && response.StatusCode != 408)
                    {
                        objBill.SendToCloud = false;
                        _dbc.SaveChanges();
                    }
                    
                    return;
                }
                catch (Exception ex)
                {
                    try
                    {
                        objBill.SendToCloud = false;
                        _dbc.SaveChanges();
                        return;
                    }
                    catch
                    {
                        return;
                    }
                }
            }
        });

        return true;
    }

    #endregion
}
