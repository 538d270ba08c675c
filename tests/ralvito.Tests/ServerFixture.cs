/*
 * Starts two servers for integration tests: the CloudStub app on a free loopback port, then the
 * program through WebApplicationFactory on Kestrel. The program is pointed at the CloudStub URL,
 * and at a SQLite file and resources folder inside a new temporary directory. InitializeAsync must
 * run before anything else, because CloudUrl, HubUrl and the service accessors read Cloud and
 * Factory, which are unset until then.
 */
using System.Net;
using System.Net.Sockets;
using cloud;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using quavivo.Repository;
using ralvito.api.Context;
using ralvito.api.service;
using ralvito.Serializer.auth;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ralvito.Tests;

/// <summary>
/// the program, started as its Program.cs starts it on Kestrel, against the cloud's stand-in on a free loopback port
/// </summary>
public class ServerFixture : IAsyncLifetime
{
    public WebApplication Cloud { get; private set; }
    public WebApplicationFactory<SignalHub> Factory { get; private set; }
    public string Folder { get; } = Directory.CreateTempSubdirectory("ralvito").FullName;
    public string CloudUrl => Cloud.Urls.First() + "/";
    public CloudData CloudData => Cloud.Services.GetRequiredService<CloudData>();
    public IServiceProvider Services => Factory.Services;
    public restClient.IHttpClientFactory HttpFactory => Services.GetRequiredService<restClient.IHttpClientFactory>();
    public IServiceScopeFactory ScopeFactory => Services.GetRequiredService<IServiceScopeFactory>();
    /// <summary>
    /// Empty here. A subclass overrides it to set Device:callerid, which InitializeAsync reads only
    /// once, before the program starts.
    /// </summary>
    protected virtual string CallerId => "";

    public string HubUrl => Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/hub";

    public virtual async Task InitializeAsync()
    {
        // Port 0 lets the OS choose a free port, and CloudUrl reads the bound address back from
        // Cloud.Urls. The cloud must therefore be started before the factory is configured with
        // CloudUrl.
        Cloud = CloudStub.Build(["--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning"]);
        await Cloud.StartAsync();
        Factory = new WebApplicationFactory<SignalHub>().WithWebHostBuilder(builder => builder
            .UseSetting("ConnectionStrings:ralvito", $"Data Source={Folder}/ralvito.db")
            .UseSetting("Cloud:BaseUrl", CloudUrl)
            .UseSetting("Upload:ResourcesPath", Path.Combine(Folder, "resources"))
            .UseSetting("Device:callerid", CallerId));
        // Hosting on Kestrel instead of the in-memory server gives IServerAddressesFeature a real
        // address, which HubUrl needs.
        Factory.UseKestrel(0);
        Factory.StartServer();
    }

    public virtual async Task DisposeAsync()
    {
        await Factory.DisposeAsync();
        await Cloud.DisposeAsync();
    }

    /// <summary>a context of its own, as the program's repositories take one</summary>
    public ralvitoDbContext NewDb() => ScopeFactory.CreateScope().ServiceProvider.GetRequiredService<ralvitoDbContext>();

    public async Task<string> Login()
    {
        var message = await new LoginRepository(HttpFactory, ScopeFactory)
            .DoLoginAsync(new TokenRequestSerializer { Username = "admin", Password = "1234" });
        return message.Data.Token;
    }

    /// <summary>
    /// Binds to a free loopback port, records it and releases it, so the returned URL points at a
    /// port that nothing listens on just after the call.
    /// </summary>
    public static string ClosedPortUrl()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return $"http://127.0.0.1:{port}/";
    }

    /// <summary>
    /// Polls every 100 ms, up to 100 times (about 10 seconds), then checks once more so the
    /// assertion reports the final state.
    /// </summary>
    public static async Task Eventually(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++)
            await Task.Delay(100);
        Assert.True(condition());
    }
}
