using HungwinLibrary.Base;
using System.Net.Sockets;

    namespace CapitalSocket.PacketItem
    {
        /// <summary>
        /// Exchanged at connect in both directions, and identifies this socket by SocketId.
        /// </summary>
        public class QuoteClientInfo : PacketBase
        {
            public string UserId { get; set; }
            public int ConnQty { get; set; }
            public string SourceIp { get; set; }
            /// <summary>
            /// NonSerialized keeps the live TcpClient out of the packets sent; Json.NET honours it too.
            /// </summary>
            [System.NonSerialized]
            public TcpClient Client;
            public QuoteClientInfo(string id)
            {
                this.SocketId = id;
            }
        }
    }
