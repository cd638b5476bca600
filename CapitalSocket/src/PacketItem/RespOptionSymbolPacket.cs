/*
 * Packet carrying a product, a last trade day and its option symbol list, which starts empty.
 */
using CapitalSocket.Models;
using HungwinLibrary.Base;

namespace CapitalSocket.PacketItem
{
    public class RespOptionSymbolPacket : PacketBase
    {
        public string Product { get; set; }
        public string LastTradeDay { get; set; }

        public List<OptionSymbol> listOptionSymbol { get; set; } = new List<OptionSymbol>();
    }
}
