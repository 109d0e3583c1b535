/*
 * Checks that AsyncSocketClient keeps a send that timed out apart from the receive that follows.
 * The peer is a raw socket accepted from a loopback listener.
 */
using System.Net;
using System.Net.Sockets;
using Commons.HEIDENHAIN;
using Xunit;

namespace Program.Tests.Commons
{
    /// <summary>The HEIDENHAIN socket client against a plain TCP peer on 127.0.0.1.</summary>
    public class HEIDENHAINTests
    {
        [Fact]
        public async Task A_send_that_completes_after_its_timeout_does_not_end_the_next_receive()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new AsyncSocketClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            await client.ConnectAsync();
            using var peer = await listener.AcceptSocketAsync();
            listener.Stop();

            // The peer reads nothing yet, so the send cannot finish within its 5 s.
            var data = new byte[64 << 20];
            await Assert.ThrowsAsync<Exception>(() => client.BeginSend(data));
            var receive = client.BeginReceive();
            var buffer = new byte[1 << 20];
            // Draining every byte lets the abandoned send finish late; 500 ms later the receive
            // must still be pending.
            for (int read = 0; read < data.Length;)
            {
                read += peer.Receive(buffer);
            }
            await Task.Delay(500);
            Assert.False(receive.IsCompleted);

            // Closing the peer's sending side ends the stream, and the pending receive then fails
            // with an Exception.
            peer.Shutdown(SocketShutdown.Send);
            await Assert.ThrowsAsync<Exception>(() => receive);
            await client.DisconnectAsync();
        }
    }
}
