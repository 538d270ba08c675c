/*
 * Enumerations shared by the models; entities store them as underlying integers by default, so
 * reordering or inserting members changes what saved rows mean.
 */
namespace ralvito.Domains;

public enum InvoiceNumberType
{
    Public,
    Private
}

public enum Unit
{
    Number
}

public enum PrinterTypes
{
    Cashier
}

public enum DeliveryTypeEnum
{
    InPlace
}

public enum PayState
{
    OPENED,
    CLOSED
}

public enum OffTypeEnum
{
    Amount,
    Percent
}

public enum LicenceType
{
    Prime
}

public enum Access
{
    Guest,
    Cashier,
    Administrator,
    SuperAdministrator
}

public enum PosType
{
    AsaniPardakht
}

public enum VisibleState
{
    Visible
}

public enum PaymentTypes
{
    Cash
}

public enum OrderStatesEnum
{
    New
}

public enum ItemKind
{
    Product
}

public enum DeviceType
{
    Pos
}
