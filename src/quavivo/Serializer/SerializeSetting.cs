/*
 * Printer settings shapes: a response with one printer name, a request to set a printer by name
 * and PrinterType, list entries of the same two fields, and a list response. Message, success and
 * code go to BaseResponse.
 */
using System.Collections.Generic;
using ralvito.Serializer;
using quavivo.Model;

namespace quavivo.Serializer;

public class PrinterSerializer : ralvito.Serializer.BaseResponse
{
    public PrinterSerializer(string printer, string message, bool success, int code) : base(message, success, code)
    {
        // The printer argument is stored as PrinterName.
        this.PrinterName = printer;
    }

    public string PrinterName { get; set; }
}

public class SetPrinterSerializer
{
    /// <summary>
    /// Same two fields as _PrinterSerializer; one is the request and the other a list entry.
    /// </summary>
    public string PrinterName { get; set; }
    public PrinterType Type { get; set; }
}

public class _PrinterSerializer
{
    public string PrinterName { get; set; }
    public PrinterType Type { get; set; }
}

public class GetPrinterListSerializer : ralvito.Serializer.BaseResponse
{
    public GetPrinterListSerializer(List<_PrinterSerializer> printers, string message, bool success, int code) : base(
        message, success, code)
    {
        // The list is kept as given.
        this.Data = printers;
    }

    public List<_PrinterSerializer> Data { get; set; }
}
