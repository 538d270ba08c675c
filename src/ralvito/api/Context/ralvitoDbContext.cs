/*
 * Entity Framework Core context for the local database, with one set per stored entity; its
 * options come from startup, where SQLite and lazy-loading proxies are configured.
 */
using Microsoft.EntityFrameworkCore;
using quavivo.Model;

namespace ralvito.api.Context;

public class ralvitoDbContext : DbContext
{
    public ralvitoDbContext(DbContextOptions<ralvitoDbContext> options) : base(options)
    {
    }

    public DbSet<LocalSetting> Settings { get; set; }
    public DbSet<AppToken> AppToken { get; set; }
    public DbSet<LocalStaff> Staffs { get; set; }
    public DbSet<SyncInformation> SyncInformations { get; set; }
    public DbSet<LocalItem> Items { get; set; }
    public DbSet<LocalCategory> Categories { get; set; }
    public DbSet<LocalStore> Stores { get; set; }
    public DbSet<PosSetting> PosSetting { get; set; }
    public DbSet<LocalPrinter> Printers { get; set; }
    public DbSet<LocalItemBill> ItemBill { get; set; }
    public DbSet<LocalTransaction> Transactions { get; set; }
    public DbSet<LocalBusiness> Businesses { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Seeds a settings row with ID 1 and no refresh token, so the startup read of the first
        // settings row finds one once EnsureCreated builds the schema.
        modelBuilder.Entity<LocalSetting>().HasData(new LocalSetting { ID = 1 });
    }
}
