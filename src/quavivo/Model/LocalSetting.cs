/*
 * Entities for stored settings: the refresh token, an app token, the point-of-sale address and
 * type, sync time records and printers.
 */
using ralvito.Domains;

namespace quavivo.Model;

public class LocalSetting
{
    public int ID { get; set; }
    /// <summary>
    /// Read from the first settings row at startup; the context seeds that row with ID 1 and no
    /// token.
    /// </summary>
    public string RefreshToken { get; set; }
}

public class AppToken
{
    public int ID { get; set; }
    public string Token { get; set; }
}

public class PosSetting
{
    public int ID { get; set; }
    public string Address { get; set; }
    public PosType Pos { get; set; }
}

public class SyncInformation
{
    /// <summary>
    /// Nested, so it is referenced as SyncInformation.SyncInformationType.
    /// </summary>
    public enum SyncInformationType
    {
        Employee,
        Item
    }

    public int ID { get; set; }
    public SyncInformationType SyncType { get; set; }
    public string TerminalID { get; set; }
    public DateTime Time { get; set; }
}

/// <summary>
/// Separate from the PrinterTypes enum that items use.
/// </summary>
public enum PrinterType
{
    LocalComputer
}

public class LocalPrinter
{
    public int ID { get; set; }
    public string Name { get; set; }
    public PrinterType PrinterType { get; set; }
}
