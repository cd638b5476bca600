/*
 * Requests option symbols for a product and last trade day, stamped with the asking connection's
 * SocketId.
 */
using HungwinLibrary.Base;

    namespace CapitalSocket.PacketItem
    {
        public class ReqOptionSymbolPacket :PacketBase
        {
            public ReqOptionSymbolPacket(string id)
            {
                this.SocketId = id;
            }
            public string Product { get; set; }
            public string LastTradeDay { get; set; }
        }
    }
