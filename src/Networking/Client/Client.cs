/*
 * Connects asynchronously to a TCP server over IPv4 and exchanges ASCII text with it. Init starts
 * BeginConnect. The connect callback allocates the receive buffer, posts the first read and raises
 * the connected event. Each receive callback decodes the bytes, raises the response event and
 * posts the next read, so one read is pending at a time. Socket errors are logged rather than
 * thrown, and destroy nulls the socket, which the callbacks check for.
 */
using System;
using System.Net.Sockets;
using System.Text;
using MiteRix.Logging;

namespace MiteRix.Networking.Client
{
    public class Client
    {

        protected string url;
        protected int PORT;
        protected byte[] buffer;
        
        /// <summary>
        /// Both events are protected, so only subclasses can subscribe; they are raised from the
        /// socket callbacks.
        /// </summary>
        protected event ReceivedServerResponseEventHandler OnReceivedResponse;
        protected event EventHandler OnCOnnected;

       protected Socket socket = null;

        public Client(string url, int port)
        {
            this.url = url;
            this.PORT = port;
            // A closed socket cannot reconnect, and destroy sets this field to null, so an
            // instance serves a single connection; calling Init after destroy throws.
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }

        public void Init()
        {
            if (!socket.Connected)
            {
                Connect();
            }
            else
            {
                Log.Warning("[CLIENT] - Allready connected");
            }
        }

        public void destroy()
        {
            socket.Close();
            socket = null;
        }

        private void Connect()
        {
            try
            {
                socket.BeginConnect(url, PORT, ConnectCallback, null);
            }
            catch(SocketException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }
            catch(ObjectDisposedException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }
        } 

        private void ConnectCallback(IAsyncResult AR)
        {
            try
            {
                if (socket == null)
                {
                    Log.Networking("[CLIENT] - Connect Callback ERROR - Socket was null");
                    return;
                }
                socket.EndConnect(AR);
                // The buffer is sized once from the socket's receive buffer size and reused for
                // every read.
                buffer = new byte[socket.ReceiveBufferSize];
                socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, ReceiveCallback, null);
                Connected(null);
                Log.Networking("[CLIENT] - Connected");
            }
            catch (SocketException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }
        }

        private void Connected(EventArgs e)
        {
            EventHandler handler = OnCOnnected;

            if (handler != null)
            {
                handler(this, e);
            }
            return;
        }

        private void ReceiveCallback(IAsyncResult AR)
        {
            try
            {
                if (socket == null)
                {
                    Log.Networking("[CLIENT] - Socket is null");
                    return;
                }

                int received = socket.EndReceive(AR);
                // Zero bytes means the server closed the connection; returning without posting
                // another read ends the receive loop.
                if (received == 0)
                {
                    return;
                }


                // Each completed read is treated as one message with no framing, so one server
                // send may arrive split over several events, or several sends may arrive merged
                // into one; spaces and NUL characters are trimmed from both ends.
                string text = Encoding.ASCII.GetString(buffer, 0, received).Trim(new char[] { ' ', '\0' });
                Log.Networking("[RECIEVED] - " + text);
                    Received(new ReceivedServerResponseEventArgs(text));
                // The next read is posted only after the handlers return, so a slow handler delays
                // further reads.
                socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, ReceiveCallback, null);
            }
            catch (SocketException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }

        }

        public void Received(ReceivedServerResponseEventArgs e)
        {
            ReceivedServerResponseEventHandler handler = OnReceivedResponse;

            if (handler != null)
            {
                handler(this, e);
            }
            return;
        }

        public void Send(string request)
        {
            try
            {
                // ASCII encoding replaces any character above 127 with '?'.
                byte[] data = Encoding.ASCII.GetBytes(request);
                Log.Networking("[SENDING] - " + request);
                socket.BeginSend(data, 0, data.Length, SocketFlags.None, SendCallback, null);
            }
            catch (SocketException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }
        }

        private void SendCallback(IAsyncResult AR)
        {
            try
            {
                socket.EndSend(AR);
            }
            catch (SocketException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                Log.Error("[CLIENT]" + ex.Message);
            }
        }

    }


    public delegate void ReceivedServerResponseEventHandler(object sender, ReceivedServerResponseEventArgs e);

    /// <summary>
    /// Carries the trimmed text of one received chunk to OnReceivedResponse handlers.
    /// </summary>
    public class ReceivedServerResponseEventArgs : EventArgs
    {
        public string message = string.Empty;
        public ReceivedServerResponseEventArgs(string message)
        {
            this.message = message;
        }
    }
}
