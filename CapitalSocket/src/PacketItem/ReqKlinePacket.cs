/*
 * Requests kline data for one symbol and date, stamped with the asking connection's SocketId.
 */
using System;
using HungwinLibrary.Base;

namespace CapitalSocket.PacketItem
{
    public class ReqKlinePacket : PacketBase
    {
        public ReqKlinePacket(string id)
        {
            this.SocketId = id;
        }
        public string AssetType { get; set; }
        public string SymbolCode { get; set; } = "";
        public DateTime Date { get; set; }
    }
}
