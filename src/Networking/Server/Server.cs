/*
 * Runs an IPv4 TCP server that accepts clients and passes each chunk of ASCII text they send to
 * OnReceiveRequest handlers. The text arrives lowercased, together with the client's socket, so a
 * handler can answer with SendResponse. Init binds the socket and starts an accept loop, in which
 * every accepted client gets its own buffer and receive loop. The client list is shared between
 * these callbacks and guarded by locking on it. destroy raises OnServerStop, shuts down every
 * client and closes the listening socket.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MiteRix.Logging;

namespace MiteRix.Networking.Server
{
    public class ReceivedClientRequestEventArgs : EventArgs
    {
        /// <summary>
        /// The sender's socket, so a handler can reply to it with SendResponse.
        /// </summary>
        public Socket socket;
        public string message = string.Empty;
        public ReceivedClientRequestEventArgs(string message, Socket socket)
        {
            this.message = message;
            this.socket = socket;
        }
    }

    public delegate void ReceivedClientRequestEventHandler(object sender, ReceivedClientRequestEventArgs e);

    public class Server
    {
        public event ReceivedClientRequestEventHandler OnReceiveRequest;
        public event EventHandler OnServerStop;

        /// <summary>
        /// Per-client read size; a longer message arrives over several reads and raises several
        /// events.
        /// </summary>
        protected int buffersize = 2048;
        /// <summary>
        /// The listening port, used by Init; a subclass can change it before Init is called.
        /// </summary>
        protected int port = 100;
        protected Socket serverSocket;
        protected readonly List<Socket> clientsockets;

        public Server()
        {
            serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            clientsockets = new List<Socket>();
        }

        public void Init()
        {
            Log.Networking("[SERVER] - Setting up server...");
            serverSocket.Bind(new IPEndPoint(IPAddress.Any, port));
            serverSocket.Listen(0);
            serverSocket.BeginAccept(AcceptCallback, null);
            Log.Networking("[SERVER] - Server setup complete");
        }

        public void destroy()
        {
            // Handlers hear of the stop while the client sockets are still open.
            StopServer(new EventArgs());

            lock (clientsockets)
            {
                foreach (Socket s in clientsockets)
                {
                    s.Shutdown(SocketShutdown.Both);
                    s.Close();
                }
            }

            // Closing the listener completes the pending accept, whose callback then finds
            // serverSocket null or gets ObjectDisposedException, and the accept loop stops.
            serverSocket.Close();
            serverSocket = null;
        }

        private void AcceptCallback(IAsyncResult AR)
        {
            Socket socket;

            try
            {
                if (serverSocket == null)
                {
                    Log.Networking("[SERVER] - Server Socket was null cannot EndAccept() ");
                    return;
                }
                socket = serverSocket.EndAccept(AR);
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            lock (clientsockets)
                clientsockets.Add(socket);
            // Each client gets its own buffer in the async state, so concurrent receives never
            // share memory.
            var state = Tuple.Create(socket, new byte[buffersize]);
            socket.BeginReceive(state.Item2, 0, buffersize, SocketFlags.None, ReceiveCallback, state);
            OnClientConnects(socket);
            Log.Networking("[SERVER] - Client connected, waiting for request...");
            // Accept is re-armed only after this client is set up, keeping exactly one accept
            // pending.
            serverSocket.BeginAccept(AcceptCallback, null);
        }


        private void ReceiveCallback(IAsyncResult AR)
        {
            var state = (Tuple<Socket, byte[]>)AR.AsyncState;
            Socket current = state.Item1;
            int received;

            try
            {
                received = current.EndReceive(AR);
                // Zero bytes means the client closed its side; the socket is closed and dropped
                // from the list, which ends its loop.
                if (received == 0)
                {
                    lock (clientsockets)
                    {
                        current.Close();
                        clientsockets.Remove(current);
                    }
                    return;
                }
            }
            catch (SocketException)
            {
                Log.Networking("Client forcefully disconnected");
                lock (clientsockets)
                {
                    current.Close();
                    clientsockets.Remove(current);
                }
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            // Only the received bytes are decoded; e.g. a 5-byte read decodes 5 characters, not
            // the whole 2048-byte buffer.
            byte[] recBuf = new byte[received];
            Array.Copy(state.Item2, recBuf, received);
            string text = Encoding.ASCII.GetString(recBuf);
            Log.Networking("Received Text: " + text);

            // Handlers see lowercased text and run on this callback thread before the next read is
            // posted.
            handleRequest(current, text.ToLower());
            try
            {
                current.BeginReceive(state.Item2, 0, buffersize, SocketFlags.None, ReceiveCallback, state);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void SendResponse(string message, Socket target)
        {
                byte[] data = Encoding.ASCII.GetBytes(message);
                Log.Networking("[SENDING] - " + message);
                // This is a blocking send on the caller's thread, and socket errors propagate to
                // the caller.
                target.Send(data, 0, data.Length, SocketFlags.None);
        }

        public void SendToAll(string message)
        {
            Socket[] targets;
            // The list is copied under the lock so that the sends happen without holding it.
            lock (clientsockets)
                targets = clientsockets.ToArray();
            foreach(Socket s in targets)
                {
                    if (s != null)
                    {
                        SendResponse(message, s);
                    }

            }
        }

        private void handleRequest(Socket s, string req)
        {
            ReceiveRequest(new ReceivedClientRequestEventArgs(req, s));
        }


        private void ReceiveRequest(ReceivedClientRequestEventArgs e)
        {
            ReceivedClientRequestEventHandler handler = OnReceiveRequest;

            if (handler != null)
            {
                handler(this, e);
            }
            return;
        }
        private void StopServer(EventArgs e)
        {
            EventHandler handler = OnServerStop;

            if (handler != null)
            {
                handler(this, e);
            }
            return;
        }


        /// <summary>
        /// Hook for subclasses, called after the first read for a new client has been posted.
        /// </summary>
        protected virtual void OnClientConnects(Socket socket)
        {

        }
    }
}
