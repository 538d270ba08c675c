/*
 * A partial service holding an injected database context; Dispose leaves that context untouched.
 */
namespace ralvito.api.service;

public partial class OrderService : IDisposable
{
    private ralvito.api.Context.ralvitoDbContext dbContext;

    public OrderService(ralvito.api.Context.ralvitoDbContext db)
    {
        dbContext = db;
    }

    public void Dispose()
    {
    }
}
