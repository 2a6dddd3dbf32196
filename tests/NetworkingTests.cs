using System.Collections.Concurrent;
using System.Threading;
using MiteRix.Networking.Client;
using MiteRix.Networking.Server;
using Xunit;

namespace MiteRix.Tests
{
    public class NetworkingTests
    {
        private class ListeningClient : Client
        {
            public readonly ManualResetEvent connected = new ManualResetEvent(false);
            public readonly BlockingCollection<string> responses = new BlockingCollection<string>();

            public ListeningClient(string url, int port) : base(url, port)
            {
                OnCOnnected += (sender, e) => connected.Set();
                OnReceivedResponse += (sender, e) => responses.Add(e.message);
            }
        }

        [Fact]
        public void ServerAndClientTalkAndServerStopsWithClientConnected()
        {
            var requests = new BlockingCollection<string>();
            var stopped = false;
            var server = new Server();
            server.OnReceiveRequest += (sender, e) =>
            {
                requests.Add(e.message);
                server.SendResponse("welcome", e.socket);
            };
            server.OnServerStop += (sender, e) => stopped = true;
            server.Init();
            var client = new ListeningClient("127.0.0.1", 100);
            string text;

            client.Init();
            Assert.True(client.connected.WaitOne(5000));
            client.Send("Hello");

            Assert.True(requests.TryTake(out text, 5000));
            Assert.Equal("hello", text);
            Assert.True(client.responses.TryTake(out text, 5000));
            Assert.Equal("welcome", text);
            server.SendToAll("news");
            Assert.True(client.responses.TryTake(out text, 5000));
            Assert.Equal("news", text);

            server.destroy();
            Assert.True(stopped);
            client.destroy();
        }
    }
}
