/*
 * Shapes for a payment call. PaymentSerializer is the request, with amount, terminal and PosType.
 * PaymentResponseSerializer is the reply, with success, message, terminal and card trace fields,
 * and amounts.
 */
using ralvito.Domains;

namespace quavivo.Serializer;
public class PaymentSerializer
{
    /// <summary>
    /// Amount is sent as a string, not a number.
    /// </summary>
    public string? Amount { get; set; }
    public string? Terminal { get; set; }
    public PosType PosType { get; set; }
}

public class PaymentResponseSerializer
{
    public bool Success { get; set; }
    public string? Message { get; set; }

    /// <summary>
    /// type and typeTitle sit beside each other as a code and its title.
    /// </summary>
    public int type { get; set; }
    public string? typeTitle { get; set; }
    public int pos { get; set; }
    public int cash { get; set; }
    public int billID { get; set; }

    public string? terminalNo { get; set; }

    public string? merchantId { get; set; }
    public string? posSerial { get; set; }
    public string? reserveNumber { get; set; }
    public string? traceNumber { get; set; }
    public string? RNN { get; set; }
    public string? refrenece { get; set; }
    public string? maskedPan { get; set; }
    public string? panHash { get; set; }
    /// <summary>
    /// create_at is a long, not a DateTime.
    /// </summary>
    public long create_at { get; set; }
    /// <summary>
    /// off, amount and final_amount are int, unlike the long amounts in the other serializers.
    /// </summary>
    public int off { get; set; }
    public int amount { get; set; }
    public int final_amount { get; set; }
    public int customerID { get; set; }
    public bool isCreditUsed { get; set; }
    int credit { get; set; }
}
