/*
 * Background service that reads lines from the serial port named in the "Device:callerid" setting.
 * When a line marks a caller id, it normalizes the number and sends it to all SignalR clients as
 * "onRinging". While the port is open it checks every 5 seconds. When the port closes or fails to
 * open, it waits 20 seconds and builds a new port.
 */
using System.IO.Ports;
using Microsoft.AspNetCore.SignalR;
using ralvito.api.service;
using mellerio.helper;

namespace quavivo.Worker;
 
public class Worker : BackgroundService
{
    private readonly ILogger<Worker> _logger;
    private string PORT;
    private IHubContext<SignalHub> signalHub;

    public Worker(ILogger<Worker> logger, IConfiguration configuration, IHubContext<SignalHub> signalHub)
    {
        _logger = logger;
        PORT = configuration.GetSection("Device:callerid").Value;
        this.signalHub = signalHub;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // With an empty or missing port setting the loop never runs and the service ends at once.
        while (!stoppingToken.IsCancellationRequested && !string.IsNullOrEmpty(PORT))
        {
            // The using declaration disposes the port at the end of each pass, before a new one is
            // made.
            using var serial = new SerialPort(PORT);
            serial.DataReceived += (sender, e) =>
            {
                try
                {
                    var data = serial.ReadLine();
                    // The second field is compared case-insensitively and the third is the number,
                    // so "X:CALLERID:9123" sends "09123"; a line with fewer than three fields
                    // throws and the catch drops it.
                    string[] arr = data.Split(':');
                    if (arr[1].ToLower() == "callerid")
                    {
                        var mobile = arr[2];
                        var normalizedMobile = mobile.NormalizePhoneNumber();
                        signalHub .Clients.All.SendAsync("onRinging",normalizedMobile);
                        
                    }
                }
                catch (Exception)
                {
                }
            };
            try
            {
                // A failed open is caught, IsOpen stays false, and the code falls through to the
                // 20-second wait and a retry.
                serial.Open();
                
            }
            catch (System.Exception)
            {
            }
            while (serial.IsOpen)
            {
                // On shutdown Task.Delay throws OperationCanceledException, which ends
                // ExecuteAsync.
                await Task.Delay(5000, stoppingToken);
            }

            await Task.Delay(20000, stoppingToken);
        }
    }
}
