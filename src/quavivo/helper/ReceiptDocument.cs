/*
 * Prints a receipt from a FactorReceiptData on a named printer. Print selects the printer,
 * optionally sizes the page to the receipt's height, then starts the standard print run, which
 * calls OnPrintPage. That override draws the receipt's fields from top to bottom as right-to-left
 * text, skipping empty ones, all on a single page.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace quavivo.helper
{
    /// <summary>
    /// a receipt drawn from a FactorReceiptData; printing needs Windows (System.Drawing printing)
    /// </summary>
    public class ReceiptDocument : PrintDocument
    {
        private readonly FactorReceiptData data;

        public ReceiptDocument(FactorReceiptData data)
        {
            this.data = data;
            DocumentName = data.DocumentName;
        }

        /// <summary>
        /// Returns false when the printer name is not valid or printing throws, and true once the
        /// job has started; no exception escapes.
        /// </summary>
        public bool Print(string printerName, bool cutPaper)
        {
            try
            {
                // Must be set before IsValid is read, since validity is checked for this name.
                PrinterSettings.PrinterName = printerName;
                if (!PrinterSettings.IsValid)
                    return false;
                if (cutPaper)
                {
                    // the page is the receipt's own height, so the printer's cutter cuts after it
                    DefaultPageSettings.PaperSize = new PaperSize("Receipt", DefaultPageSettings.PaperSize.Width, data.GetPaperHeight());
                }
                // The base PrintDocument.Print, which raises OnPrintPage for the drawing.
                Print();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            // The fonts and format are disposed when the page handler returns.
            using var font = new Font("Tahoma", 8);
            using var bold = new Font("Tahoma", 10, FontStyle.Bold);
            using var format = new StringFormat(StringFormatFlags.DirectionRightToLeft);
            float width = e.MarginBounds.Width;
            float left = e.MarginBounds.Left;
            float y = e.MarginBounds.Top;

            // Draws one wrapped line at the current y, then moves y down by its measured height;
            // blank text draws nothing and takes no space.
            void Line(string text, Font lineFont)
            {
                if (string.IsNullOrWhiteSpace(text))
                    return;
                // Measuring at the margin width gives the wrapped height, so a long title takes
                // several rows and the next line starts below them.
                var size = e.Graphics.MeasureString(text, lineFont, (int)width, format);
                e.Graphics.DrawString(text, lineFont, Brushes.Black, new RectangleF(left, y, width, size.Height), format);
                y += size.Height;
            }

            Line(data.Business, bold);
            Line(data.BusinessAddress, font);
            Line(data.FactorTitle, bold);
            Line(data.FactorNumber, font);
            Line(data.DateAndTime, font);
            Line(data.Delivery, font);
            Line(data.PaymentType, font);
            foreach (var item in data.Items)
            {
                // Example: title Tea, count 2 and amount 5000 print as "Tea  2 × 5000".
                Line($"{item.Title}  {item.Count} × {item.Amount}", font);
                Line(item.Description, font);
            }
            Line(data.Amount, font);
            Line(data.ItemDiscount, font);
            Line(data.FactorDiscount, font);
            Line(data.Tax, font);
            Line(data.FinalAmount, bold);
            Line(data.PrinterComment, font);
            Line(data.PrinterFooter, font);
            // Everything goes on one page; lines past the bottom margin do not flow to another
            // page.
            e.HasMorePages = false;
        }
    }
}
