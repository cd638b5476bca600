// Stand-in for the quote server and the trade hub that QuoteTcpClientUtil and OstTcpClientUtil
// connect to. It reads the frames (8 ASCII digits with the body's length, then "Type|json"); a
// client-info packet registers its connection under its SocketId and is sent back, a
// QuoteClientInfo with SourceIp and ConnQty filled in; any other frame goes to the connection its
// SocketId names, else to every other connection.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public class StubHub
    {
        private readonly TcpListener listener;
        private readonly ConcurrentDictionary<TcpClient, byte> connections = new ConcurrentDictionary<TcpClient, byte>();
        private readonly ConcurrentDictionary<string, TcpClient> registered = new ConcurrentDictionary<string, TcpClient>();

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>Listens on 127.0.0.1; port 0 takes a free one.</summary>
        public StubHub(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                connections[client] = 0;
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            byte[] head = new byte[8];
            try
            {
                while (true)
                {
                    stream.ReadExactly(head);
                    byte[] body = new byte[int.Parse(Encoding.ASCII.GetString(head))];
                    stream.ReadExactly(body);
                    Route(client, Encoding.UTF8.GetString(body));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is FormatException || ex is JsonException)
            {
            }
            connections.TryRemove(client, out _);
            foreach (var pair in registered.Where(pair => pair.Value == client))
            {
                registered.TryRemove(pair.Key, out _);
            }
            client.Close();
        }

        private void Route(TcpClient from, string body)
        {
            string type = body.Substring(0, body.IndexOf('|'));
            JObject packet = JObject.Parse(body.Substring(type.Length + 1));
            string socketId = (string?)packet["SocketId"] ?? "";
            Console.WriteLine($"hub: {type} {socketId}");
            if (type == "QuoteClientInfo" || type == "OstClientInfoPacket")
            {
                registered[socketId] = from;
                if (type == "QuoteClientInfo")
                {
                    packet["SourceIp"] = ((IPEndPoint)from.Client.RemoteEndPoint!).Address.ToString();
                    packet["ConnQty"] = registered.Count;
                }
                Send(from, type + "|" + packet.ToString(Formatting.None));
            }
            else if (registered.TryGetValue(socketId, out TcpClient? to))
            {
                Send(to, body);
            }
            else
            {
                foreach (TcpClient other in connections.Keys.Where(client => client != from))
                {
                    Send(other, body);
                }
            }
        }

        private static void Send(TcpClient to, string body)
        {
            byte[] data = Encoding.UTF8.GetBytes(body);
            byte[] frame = Encoding.ASCII.GetBytes(data.Length.ToString("D8")).Concat(data).ToArray();
            lock (to)
            {
                try
                {
                    to.GetStream().Write(frame);
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                }
            }
        }

        public void Stop()
        {
            listener.Stop();
        }
    }
}
