/*
 * A SignalR hub that relays messages between connected clients. Each hub method logs to the
 * console and rebroadcasts its argument, under its own event name, to every connected client,
 * including the sender.
 */
using Microsoft.AspNetCore.SignalR;
using quavivo.Serializer;

namespace ralvito.api.service
{
    public class SignalHub : Hub
    {
        public async Task Send(string message)
        {
            Console.WriteLine(message);
            await Clients.All.SendAsync("Send", message);
        }

        public async Task pay(string amount)
        {
            Console.WriteLine("pay: " + amount);
            await Clients.All.SendAsync("Pay", amount);
        }

        public async Task PaymentResponse(PaymentResponseSerializer payment)
        {
            // The payment object is serialized and sent to all clients as the
            // OnPosReceivedResponse event.
            await Clients.All.SendAsync("OnPosReceivedResponse", payment);
        }

        public override Task OnConnectedAsync()
        {

            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            Console.WriteLine("\t{0}\t{1}", Context.ConnectionId, DateTime.UtcNow);
            if (exception != null)
            {
                Console.WriteLine(exception.Message);
            }
            return base.OnDisconnectedAsync(exception);
        }
        /// <summary>
        /// Only logs the terminal and the connection id; the connection is not added to any group.
        /// </summary>
        public async Task Join(string terminal)
        {
            Console.WriteLine($"{terminal}\t{Context.ConnectionId}");
        }
    }
}
