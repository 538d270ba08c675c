/*
 * Checks the program's SignalR hub and its background worker. The hub test connects two clients
 * and expects a payment request, a message and a POS response from one client to reach listeners
 * on the other, with each wait capped at ten seconds. CallerIdFixture uses socat to make a linked
 * pair of pseudo-terminals, gives one end to the program as the caller-ID device, and lets the
 * test write ring lines into the other. CallerIdTests expects the numbers to reach hub clients
 * with a single leading zero, and the program to keep running when the device goes away.
 */
using System.Diagnostics;
using System.Text;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using quavivo.Serializer;

namespace ralvito.Tests;

public class HubTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture fx;

    public HubTests(ServerFixture fx) => this.fx = fx;

    [Fact]
    public async Task TheHubPassesPaymentsAndMessagesToEveryClient()
    {
        await using var till = new HubConnectionBuilder().WithUrl(fx.HubUrl).Build();
        await using var bridge = new HubConnectionBuilder().WithUrl(fx.HubUrl).Build();
        // There is one completion source per client, so the test can require Pay to reach both the
        // caller and the other client.
        var pay = new[] { new TaskCompletionSource<string>(), new TaskCompletionSource<string>() };
        var send = new TaskCompletionSource<string>();
        var response = new TaskCompletionSource<PaymentResponseSerializer>();
        // Handlers are registered before StartAsync so no message that arrives early is missed.
        till.On<string>("Pay", amount => pay[0].TrySetResult(amount));
        bridge.On<string>("Pay", amount => pay[1].TrySetResult(amount));
        till.On<string>("Send", message => send.TrySetResult(message));
        till.On<PaymentResponseSerializer>("OnPosReceivedResponse", payment => response.TrySetResult(payment));
        await till.StartAsync();
        await bridge.StartAsync();

        // Only the till joins; the bridge still expects Pay, so Pay has to go to every connected
        // client.
        await till.InvokeAsync("Join", "T-100");
        await till.InvokeAsync("pay", "120000");
        await bridge.InvokeAsync("Send", "ready");
        await bridge.InvokeAsync("PaymentResponse", new PaymentResponseSerializer { Success = true, amount = 120000, traceNumber = "778899" });

        var timeout = TimeSpan.FromSeconds(10);
        // Task.WhenAll keeps the order of its tasks, so the array reads till first, then bridge.
        Assert.Equal(new[] { "120000", "120000" }, await Task.WhenAll(pay.Select(p => p.Task.WaitAsync(timeout))));
        Assert.Equal("ready", await send.Task.WaitAsync(timeout));
        var payment = await response.Task.WaitAsync(timeout);
        Assert.Equal((true, 120000, "778899"), (payment.Success, payment.amount, payment.traceNumber));
    }

    [Fact]
    public void WithNoCallerIdPortTheWorkerOpensNothing()
    {
        // The base fixture sets no caller-ID port, so the worker's execute task must already have
        // finished without a fault.
        var worker = fx.Services.GetServices<IHostedService>().OfType<quavivo.Worker.Worker>().Single();

        Assert.True(worker.ExecuteTask!.IsCompletedSuccessfully);
    }
}

/// <summary>the program with Device:callerid on one end of a socat pseudo-terminal pair, the test writing on the other</summary>
public class CallerIdFixture : ServerFixture
{
    private Process socat;
    public string Phone => Path.Combine(Folder, "ttyPhone");
    /// <summary>
    /// Overriding CallerId hands the program the socat end in place of the base fixture's value.
    /// </summary>
    protected override string CallerId => Path.Combine(Folder, "ttyCaller");

    public override async Task InitializeAsync()
    {
        // raw with echo=0 passes the written bytes through unchanged and sends nothing back; link
        // names the two ends inside Folder.
        socat = Process.Start("socat", $"pty,raw,echo=0,link={CallerId} pty,raw,echo=0,link={Phone}");
        // socat makes the links shortly after it starts, so the program is only started once both
        // links exist.
        await Eventually(() => File.Exists(CallerId) && File.Exists(Phone));
        await base.InitializeAsync();
    }

    public override async Task DisposeAsync()
    {
        // The program is stopped before socat is killed, so the device doesn't vanish while the
        // program is still running.
        await base.DisposeAsync();
        socat.Kill();
    }

    /// <summary>
    /// Killing socat removes both terminals, which the program sees as the device going away.
    /// </summary>
    public void Unplug() => socat.Kill();
}

public class CallerIdTests : IClassFixture<CallerIdFixture>
{
    private readonly CallerIdFixture fx;

    public CallerIdTests(CallerIdFixture fx) => this.fx = fx;

    [Fact]
    public async Task ARingingNumberFromTheSerialPortReachesTheHub()
    {
        await using var till = new HubConnectionBuilder().WithUrl(fx.HubUrl).Build();
        var received = new List<string>();
        // Handlers run on another thread, so every access to received takes the lock.
        till.On<string>("onRinging", number => { lock (received) received.Add(number); });
        await till.StartAsync();

        // the worker may open the port after the first lines were written, so each is written until it comes over
        await RingUntilReceived("RING:callerid:9121234567\n", "09121234567");
        // The RING:DATE line before the number must be skipped, and 00935111223 is expected as
        // 0935111223 with a single leading zero, just as 9121234567 became 09121234567.
        await RingUntilReceived("RING:DATE:1211\nRING:callerid:00935111223\n", "0935111223");

        // Rewriting the lines can deliver a number more than once, so repeats are allowed, but any
        // other value, such as a half-read number, fails the test.
        lock (received)
            Assert.All(received, number => Assert.Contains(number, new[] { "09121234567", "0935111223" }));

        // a line cut off by the device going away leaves the program running (written past the lines still read)
        for (var i = 0; i < 5; i++)
        {
            // A FileStream is opened for each write and closed afterwards, so every fragment is
            // flushed to the terminal.
            using (var phone = new FileStream(fx.Phone, FileMode.Open, FileAccess.Write))
                phone.Write(Encoding.ASCII.GetBytes("RING:call"));
            await Task.Delay(300);
        }
        fx.Unplug();
        await Task.Delay(3000);
        // A successful answer from /Error shows the web host is still running after the unplug.
        Assert.True((await fx.Factory.CreateClient().GetAsync("/Error")).IsSuccessStatusCode);

        async Task RingUntilReceived(string lines, string number)
        {
            // Up to 40 tries half a second apart give the worker about 20 seconds to open the
            // port.
            for (var i = 0; i < 40 && !received.Contains(number); i++)
            {
                using (var phone = new FileStream(fx.Phone, FileMode.Open, FileAccess.Write))
                    phone.Write(Encoding.ASCII.GetBytes(lines));
                await Task.Delay(500);
            }
            Assert.Contains(number, received);
        }
    }
}
