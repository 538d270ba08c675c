/*
 * Customer record plus two response wrappers, one for a single customer and one for a list. Both
 * pass message, success flag and code to BaseResponse and keep the payload alongside.
 */
using ralvito.Serializer;

namespace quavivo.Serializer;

public class _CustomerSerializer
{
    public int ID { get; set; }
    public string FullName { get; set; }
    public string Address { get; set; }
    public string Tel { get; set; }
    public string Code { get; set; }
    /// <summary>
    /// Credit is a whole-number long, like the other money fields in these serializers.
    /// </summary>
    public long Credit { get; set; }
}

public class CustomerSerializer : BaseResponse
{
    public _CustomerSerializer Customer { get; set; }

    /// <summary>
    /// Argument order is payload, message, success, code; BaseResponse receives them as message,
    /// success, code.
    /// </summary>
    public CustomerSerializer(_CustomerSerializer obj, string message, bool success, int code) : base(message,
        success, code)
    {
        Customer = obj;
    }
}

public class CustomersSerializer : BaseResponse
{
    public List<_CustomerSerializer> Customers { get; set; }

    /// <summary>
    /// The list is stored as given, without a copy or a null check.
    /// </summary>
    public CustomersSerializer(List<_CustomerSerializer> obj, string message, bool success, int code) : base(message,
        success, code)
    {
        Customers = obj;
    }
}
