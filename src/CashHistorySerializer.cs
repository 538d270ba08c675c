/// <summary>
/// Plain data holder for a cash history entry: Start and Close as strings, Pos, Cash and Credit
/// amounts, send and print flags, Name, Pin, Terminal, and a Total only assembly code may set.
/// </summary>
public class CashHistorySerializer
{
    public int ID { get; set; }
    public string? Start { get; set; }
    public string? Close { get; set; }
    public long Pos { get; set; }
    public long Cash { get; set; }
    public long Credit { get; set; }
    public bool SendToServer { get; set; }
    public bool IsPrint { get; set; }
    public string? Name { get; set; }
    public string? Pin { get; set; }
    public string? Terminal { get; set; }
    public long Total { get; internal set; }
}
