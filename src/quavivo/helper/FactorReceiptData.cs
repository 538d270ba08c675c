/*
 * Holds the text fields and line items of one printed invoice receipt, and estimates the paper
 * length it needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace quavivo.helper
{
    public sealed class FactorReceiptData
    {
        public string DocumentName { get; set; }

        public string Business { get; set; }

        public string FactorNumber { get; set; }

        public string FactorTitle { get; set; }

        public string DateAndTime { get; set; }

        public string Delivery { get; set; }

        public string PaymentType { get; set; }

        public string Amount { get; set; }

        public string ItemDiscount { get; set; }

        public string FactorDiscount { get; set; }

        public string Tax { get; set; }

        public string FinalAmount { get; set; }

        public string PrinterComment { get; set; }

        public string BusinessAddress { get; set; }

        public string PrinterFooter { get; set; }

        /// <summary>
        /// Items with a description take 1.2 cm, others 0.6 cm, plus 12.9 cm fixed. The total is
        /// multiplied by 100/2.54, giving hundredths of an inch, rounded up with a floor of 550.
        /// For example, two plain items and one described item give 2.4 + 12.9 = 15.3 cm, which
        /// becomes 603; an empty list gives 508, raised to 550.
        /// </summary>
        internal int GetPaperHeight()
        {
            // based on factors average rows.
            double itemsHeightInCm = Items.Sum(item => string.IsNullOrWhiteSpace(item.Description) ? .6 : 1.2);
            double heightInCm = 12.9 + itemsHeightInCm;
            int height = Math.Max(550, (int)Math.Ceiling(heightInCm * 39.3700787));
            return height;
        }
        /// <summary>
        /// Starts as an empty list so GetPaperHeight works with no items; setting it to null makes
        /// Sum throw.
        /// </summary>
        public List<FactorReceiptItem> Items { get; set; } = new List<FactorReceiptItem>();
    }

    public sealed class FactorReceiptItem
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string Count { get; set; }

        public string Amount { get; set; }
    }
}
