/*
 * List responses for factor reports. Defaults give an empty message, success true and status 200,
 * so a list alone builds a success response.
 */
using ralvito.Domains;
using ralvito.Serializer;

namespace quavivo.Serializer
{
    public class FactorsReportSerializer : BaseResponse
    {
        public FactorsReportSerializer(List<FactorReportSerializer> transactions, string message = "",
            bool success = true, int status = 200) : base(message, success, status)
        {
            Transactions = transactions;
        }

        public List<FactorReportSerializer> Transactions { get; set; }
    }

    public class CustomerFactorsReportSerializer : BaseResponse
    {
        public CustomerFactorsReportSerializer(List<CustomerFactorReportSerializer> transactions, string message = "",
            bool success = true, int status = 200) : base(message, success, status)
        {
            Transactions = transactions;
        }

        public List<CustomerFactorReportSerializer> Transactions { get; set; }

        /// <summary>
        /// The constructor does not set Count, so it stays 0 unless the caller assigns it.
        /// </summary>
        public int Count { get; set; }
    }
}
