/*
 * Runs a real Server and Client over loopback TCP. A client subclass signals its connection and
 * queues responses, and a server subclass sets the listening port and exposes the number of client
 * sockets. The tests cover request and response, broadcast, concurrent large messages, and
 * broadcasting while clients connect and leave. The first test relies on a plain Server being
 * reachable on port 100, and the others use 101 and 102 so their listeners stay apart.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MiteRix.Networking.Client;
using MiteRix.Networking.Server;
using Xunit;

namespace MiteRix.Tests
{
    public class NetworkingTests
    {
        private class ListeningClient : Client
        {
            /// <summary>
            /// Set by the connection event so tests can wait with a timeout instead of sleeping.
            /// </summary>
            public readonly ManualResetEvent connected = new ManualResetEvent(false);
            /// <summary>
            /// Responses raised by the client's event queue here so the test thread can take them
            /// in order with a timeout.
            /// </summary>
            public readonly BlockingCollection<string> responses = new BlockingCollection<string>();

            public ListeningClient(string url, int port) : base(url, port)
            {
                OnCOnnected += (sender, e) => connected.Set();
                OnReceivedResponse += (sender, e) => responses.Add(e.message);
            }
        }

        private class PortServer : Server
        {
            public PortServer(int port)
            {
                // Setting port before Init chooses the port the server listens on.
                this.port = port;
            }

            public int Count
            {
                // Reads the count under a lock on clientsockets so the test thread can poll it
                // while connections change.
                get { lock (clientsockets) return clientsockets.Count; }
            }
        }

        [Fact]
        public void ServerAndClientTalkAndServerStopsWithClientConnected()
        {
            var requests = new BlockingCollection<string>();
            var stopped = false;
            var server = new Server();
            // The handler replies on the same socket the request came from.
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
            // The request arrives lowercased, so "Hello" is received as "hello".
            Assert.Equal("hello", text);
            Assert.True(client.responses.TryTake(out text, 5000));
            Assert.Equal("welcome", text);
            server.SendToAll("news");
            Assert.True(client.responses.TryTake(out text, 5000));
            Assert.Equal("news", text);

            server.destroy();
            // destroy must raise OnServerStop before it returns, even with a client still
            // connected.
            Assert.True(stopped);
            client.destroy();
        }

        [Fact]
        public void RequestsSentAtOnceKeepTheirOwnText()
        {
            var server = new PortServer(101);
            server.OnReceiveRequest += (sender, e) => server.SendResponse(e.message, e.socket);
            server.Init();
            var clients = Enumerable.Range(0, 4).Select(i => new ListeningClient("127.0.0.1", 101)).ToList();
            string text;

            ConnectOneByOne(server, clients);
            // In each of the 30 rounds, all four clients send before any response is read.
            for (var round = 0; round < 30; round++)
            {
                for (var i = 0; i < clients.Count; i++)
                    clients[i].Send(("client " + i + " round " + round).PadRight(1500, '.'));
                for (var i = 0; i < clients.Count; i++)
                {
                    Assert.True(clients[i].responses.TryTake(out text, 5000));
                    Assert.Equal(("client " + i + " round " + round).PadRight(1500, '.'), text);
                }
            }

            server.destroy();
            clients.ForEach(c => c.destroy());
        }

        [Fact]
        public void SendToAllWhileClientsComeAndGo()
        {
            var server = new PortServer(102);
            server.Init();
            var clients = Enumerable.Range(0, 4).Select(i => new ListeningClient("127.0.0.1", 102)).ToList();

            // Connecting runs on another task while this thread keeps broadcasting empty messages,
            // so SendToAll overlaps with sockets being added.
            var connecting = Task.Run(() => ConnectOneByOne(server, clients));
            while (!connecting.IsCompleted)
                server.SendToAll("");
            connecting.Wait();
            clients.ForEach(c => c.destroy());

            // After every client is destroyed, the server must drop all their sockets within five
            // seconds.
            Assert.True(SpinWait.SpinUntil(() => server.Count == 0, 5000));
            server.destroy();
        }

        private static void ConnectOneByOne(PortServer server, List<ListeningClient> clients)
        {
            foreach (var client in clients)
            {
                // The count is taken before Init so the wait below proves this client's socket was
                // registered before the next client connects.
                var count = server.Count;
                client.Init();
                Assert.True(client.connected.WaitOne(5000));
                Assert.True(SpinWait.SpinUntil(() => server.Count > count, 5000));
            }
        }
    }
}
