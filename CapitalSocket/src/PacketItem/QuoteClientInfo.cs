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
            /// Excluded from binary serialization only. This attribute has no effect on Json.NET.
            /// </summary>
            [System.NonSerialized]
            public TcpClient Client;
            public QuoteClientInfo(string id)
            {
                this.SocketId = id;
            }
        }
    }
