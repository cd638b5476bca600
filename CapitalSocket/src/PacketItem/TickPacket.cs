/*
 * Packet for one trade tick: symbol, close price, quantity, trade time and an InOutPlateEnum
 * value.
 */
using CapitalSocket.Models;
using HungwinLibrary.Base;

namespace CapitalSocket.PacketItem
{
    public class TickPacket:PacketBase
    {
        public string Symbol { get; set; }
        public double Close { get; set; }
        public int Qty { get; set; }
        public DateTime TradeDateTime { get; set; }
        public InOutPlateEnum InOut { get; set; }
    }
}
