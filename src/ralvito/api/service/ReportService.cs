/*
 * Holds an injected database context for reports; Dispose leaves that context untouched.
 */
using ralvito.api.Context;
using ralvito.Serializer;

namespace ralvito.api.service;

public class ReportService : IDisposable
{
    private ralvitoDbContext _db;

    public ReportService(ralvito.api.Context.ralvitoDbContext db)
    {
        _db = db;
    }

    public void Dispose()
    {

    }
}
