/*
 * Carries account equity and available amount, both as whole numbers.
 */
using HungwinLibrary.Base;

namespace CapitalSocket.PacketItem
{
    public class MarginPacket : PacketBase
    {
        public int Equity { get; set; }
        public int AbleAmt { get; set; }
    }
}
