// Stand-in for the Photon client library's PhotonPeer: a small working TCP client (loopback only) that
// speaks WireProtocol.cs's framing. Socket work runs on a background thread; everything it receives waits in a
// thread-safe queue until Service() hands it to the listener on the caller's thread, in order.
// PHOTON_SERVER=host:port, when set, replaces the address the caller names.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        readonly IPhotonPeerListener listener;
        readonly ConcurrentQueue<object> queue = new ConcurrentQueue<object>();
        readonly object gate = new object();
        TcpClient client;        // the current connection; null when disconnected
        NetworkStream stream;    // set once connected
        ECDiffieHellman keyPair; // while a key exchange is under way
        byte[] key;              // AES key once encryption is established

        public PeerStateValue PeerState { get; private set; } = PeerStateValue.Disconnected;
        public ConnectionProtocol UsedProtocol { get; }

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocol)
        {
            this.listener = listener;
            UsedProtocol = protocol; // TCP either way
        }

        // Starts connecting on a background thread: StatusCode.Connect on success, Disconnect on failure.
        public bool Connect(string address, string app)
        {
            string env = Environment.GetEnvironmentVariable("PHOTON_SERVER");
            if (!string.IsNullOrEmpty(env)) address = env;
            var tcp = new TcpClient();
            lock (gate)
            {
                if (PeerState != PeerStateValue.Disconnected) return false;
                client = tcp;
                stream = null;
                key = null;
                PeerState = PeerStateValue.Connecting;
            }
            new Thread(() => Run(tcp, address, app)) { IsBackground = true, Name = "PhotonPeer" }.Start();
            return true;
        }

        void Run(TcpClient tcp, string address, string app)
        {
            try
            {
                int colon = address.LastIndexOf(':');
                string host = address.Substring(0, Math.Max(colon, 0)).Trim('[', ']');
                int port = int.Parse(address.Substring(colon + 1));
                IPAddress ip = host == "localhost" ? IPAddress.Loopback : IPAddress.TryParse(host, out var parsed) ? parsed : null;
                if (ip == null || !IPAddress.IsLoopback(ip)) throw new ArgumentException("only loopback addresses are reached (set PHOTON_SERVER=127.0.0.1:port)");
                tcp.Connect(ip, port);
                NetworkStream s = tcp.GetStream();
                WireProtocol.WriteFrame(s, WireProtocol.Hello, Encoding.UTF8.GetBytes(app));
                // Connected only once the server has answered the app's name
                WireProtocol.ReadFrame(s, out byte helloKind);
                if (helloKind != WireProtocol.Hello) throw new System.IO.InvalidDataException("no answer to hello");
                lock (gate)
                {
                    if (client != tcp) return; // Disconnect() came first
                    stream = s;
                    PeerState = PeerStateValue.Connected;
                    queue.Enqueue(StatusCode.Connect);
                }
                while (true)
                {
                    byte[] payload = WireProtocol.ReadFrame(s, out byte kind);
                    if (kind == WireProtocol.KeyExchange) FinishKeyExchange(tcp, payload);
                    else
                    {
                        var parameters = WireProtocol.ReadOperation(kind, payload, key, out byte code);
                        Post(tcp, new OperationResponse { OperationCode = code, Parameters = parameters });
                    }
                }
            }
            catch (Exception e)
            {
                Post(tcp, (DebugLevel.INFO, "connection to " + address + " ended: " + e.Message));
            }
            finally
            {
                tcp.Close();
                lock (gate)
                {
                    if (client == tcp) Close(); // not when Disconnect() already closed it
                }
            }
        }

        void FinishKeyExchange(TcpClient tcp, byte[] serverPublicKey)
        {
            lock (gate)
            {
                if (client != tcp || keyPair == null) return;
                try
                {
                    key = WireProtocol.DeriveKey(keyPair, serverPublicKey);
                    queue.Enqueue(StatusCode.EncryptionEstablished);
                }
                catch (CryptographicException)
                {
                    queue.Enqueue(StatusCode.EncryptionFailedToEstablish);
                }
                keyPair.Dispose();
                keyPair = null;
            }
        }

        // Queues an item unless its connection is no longer the current one (under the lock, so nothing
        // from an old connection lands after its Disconnect status).
        void Post(TcpClient tcp, object item)
        {
            lock (gate)
            {
                if (client == tcp) queue.Enqueue(item);
            }
        }

        // Called with the lock held.
        void Close()
        {
            client?.Close();
            client = null;
            stream = null;
            key = null;
            keyPair?.Dispose();
            keyPair = null;
            PeerState = PeerStateValue.Disconnected;
            queue.Enqueue(StatusCode.Disconnect);
        }

        public void Disconnect()
        {
            lock (gate)
            {
                if (client != null) Close();
            }
        }

        // Sends our public key; the server's answer gives the AES key → StatusCode.EncryptionEstablished.
        public bool EstablishEncryption()
        {
            lock (gate)
            {
                if (stream == null) return false;
                keyPair?.Dispose();
                keyPair = WireProtocol.NewKeyPair();
                try { WireProtocol.WriteFrame(stream, WireProtocol.KeyExchange, WireProtocol.PublicKey(keyPair)); }
                catch (Exception) { return false; } // the reading thread reports the closed connection
                return true;
            }
        }

        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
        {
            NetworkStream s;
            byte[] k;
            lock (gate)
            {
                s = stream;
                k = encrypt ? key : null;
            }
            if (s == null) return false;
            try { WireProtocol.WriteOperation(s, k, customOpCode, customOpParameters); }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException) { return false; }
            return true;
        }

        // Hands every queued status, response and debug message to the listener, on the caller's thread.
        public void Service()
        {
            while (queue.TryDequeue(out object item))
            {
                switch (item)
                {
                    case StatusCode status: listener.OnStatusChanged(status); break;
                    case OperationResponse response: listener.OnOperationResponse(response); break;
                    case EventData eventData: listener.OnEvent(eventData); break;
                    case ValueTuple<DebugLevel, string> debug: listener.DebugReturn(debug.Item1, debug.Item2); break;
                }
            }
        }
    }
}
