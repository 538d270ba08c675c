/*
 * Configures and starts the web host. It reads the cloud and upload settings, registers the SQLite
 * context, the HTTP client factory, SignalR, Razor Pages, a background worker and an authorization
 * handler. It then prepares the database and the resource folder before serving pages, uploaded
 * files and the hub.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.FileProviders;
using ralvito.api.Context;
using ralvito.api.helper;
using ralvito.api.service;
using restClient;

var builder = WebApplication.CreateBuilder(args);

Setting.BaseUrl = builder.Configuration["Cloud:BaseUrl"];
// A relative ResourcesPath resolves against the content root; an absolute one is kept as it is.
var uploadSetting = new FileUploadSetting
{
    ResourcesPath = Path.GetFullPath(builder.Configuration["Upload:ResourcesPath"], builder.Environment.ContentRootPath)
};

builder.Services.AddDbContext<ralvitoDbContext>(options => options
    .UseLazyLoadingProxies()
    .UseSqlite(builder.Configuration.GetConnectionString("ralvito")));
builder.Services.AddSingleton<restClient.IHttpClientFactory, HttpClientFactory>();
builder.Services.AddSingleton<IFileUploadSetting>(uploadSetting);
builder.Services.AddSignalR();
builder.Services.AddRazorPages(options => options.RootDirectory = "/mellerio/Pages");
builder.Services.AddHostedService<quavivo.Worker.Worker>();
builder.Services.AddHttpContextAccessor();
builder.Services.AddSingleton<IAuthorizationHandler, ValuesCheckQueryParameterHandler>();

var app = builder.Build();

// Runs before app.Run, so the schema exists and Setting and HttpClientFactory share the stored
// refresh token before hosted services start or requests arrive.
using (var scope = app.Services.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<ralvitoDbContext>();
    db.Database.EnsureCreated();
    // First() throws on an empty settings table; the seeded row prevents that on a new database.
    Setting.RefreshToken = HttpClientFactory.Refreshtoken = db.Settings.First().RefreshToken;
}
// Must come before the static file setup, since PhysicalFileProvider throws when its root
// directory does not exist.
UploadFile.EnsureResourcesDirectory(uploadSetting);

app.UseExceptionHandler("/Error");
// Serves files saved under ResourcesPath at /resources, the prefix that NormalizeResourcePath
// builds.
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(uploadSetting.ResourcesPath),
    RequestPath = "/resources"
});
app.MapRazorPages();
app.MapHub<SignalHub>("/hub");

app.Run();
