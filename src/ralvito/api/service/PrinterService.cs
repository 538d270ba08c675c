/*
 * Lists printers in two ways: those stored in the database with their saved type, and those
 * installed on the local machine, which are tagged LocalComputer. Both methods wrap the list in a
 * response with status 200 and success set.
 */
using quavivo.Model;
using quavivo.Serializer;

namespace ralvito.api.service;

public class PrinterService : IDisposable
{
    private ralvito.api.Context.ralvitoDbContext _db;

    public PrinterService(ralvito.api.Context.ralvitoDbContext db)
    {
        _db = db;
    }
    public void Dispose()
    {

    }

    public async Task<GetPrinterListSerializer> getAllPrinters()
    {
        var prints =  _db.Printers.Select(x => new _PrinterSerializer
        {
            PrinterName = x.Name,
            Type = x.PrinterType
        }).ToList();
        return new GetPrinterListSerializer(prints, "", true, 200);
    }

    public async Task<GetPrinterListSerializer> getAllLocalPrinters()
    {
        var prints = new List<_PrinterSerializer>();
        // Any exception while enumerating is swallowed. The call still reports success, with
        // whatever printers were added before the failure, possibly none.
        try
        {
            var printers = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
            foreach (var item in printers)
            {
                prints.Add(new _PrinterSerializer{
                    PrinterName = item.ToString(),
                    Type = PrinterType.LocalComputer
                });
            }
        }
        catch (Exception e)
        {
            
        }
        return new GetPrinterListSerializer(prints, "", true, 200);
    }
}
