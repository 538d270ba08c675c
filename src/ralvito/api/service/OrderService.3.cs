namespace ralvito.api.service;

public partial class OrderService : IDisposable
{
}
