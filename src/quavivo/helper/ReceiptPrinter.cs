/*
 * Extension methods that send a receipt document to one or several printers by name.
 */
using System.Collections.Generic;
using System.IO.Ports;

namespace quavivo.helper
{
    public static class ReceiptPrinter
    {
        public static bool Print(this ReceiptDocument receipt, quavivo.Serializer._PrinterSerializer printer, bool cutPaper = false)
        {
            return receipt.Print(printer.PrinterName, cutPaper);
        }

        public static bool Print(this ReceiptDocument receipt, List<quavivo.Serializer._PrinterSerializer> printers, bool cutPaper = false)
        {
            bool result = true;
            foreach (var item in printers)
            {
                // &= evaluates the print call every time, so each printer is tried even after a
                // failure; the result is true only if all succeed, and true for an empty list.
                result &= receipt.Print(item.PrinterName, cutPaper);
            }
            return result;
        }
    }
}
