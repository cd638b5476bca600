/*
 * Holds one five-level order-book snapshot for a symbol as a packet, with a price and a quantity
 * for each level on both sides. QuotePacketConverter rebuilds it from text tagged "Best5Packet".
 */
using HungwinLibrary.Base;
using System;

namespace CapitalSocket.PacketItem
{
    /// <summary>
    /// Five levels of order-book depth. Level 1 is the best bid and the best ask.
    /// </summary>
    public class Best5Packet : PacketBase
    {
        /// <summary>
        /// Time of the snapshot the levels describe.
        /// </summary>
        public DateTime Datetime { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null when no symbol has been set.
        /// </summary>
        public string Symbol { get; set; } = "";

        /// <summary>
        /// Bid levels run from 1 to 5, with level 1 first. Quantities are held as double, like the
        /// prices.
        /// </summary>
        public double Bid1Price { get; set; }
        public double Bid1Qty { get; set; }

        public double Bid2Price { get; set; }
        public double Bid2Qty { get; set; }

        public double Bid3Price { get; set; }
        public double Bid3Qty { get; set; }

        public double Bid4Price { get; set; }
        public double Bid4Qty { get; set; }

        public double Bid5Price { get; set; }
        public double Bid5Qty { get; set; }

        /// <summary>
        /// Ask levels follow the same order as the bid levels.
        /// </summary>
        public double Ask1Price { get; set; }
        public double Ask1Qty { get; set; }

        public double Ask2Price { get; set; }
        public double Ask2Qty { get; set; }

        public double Ask3Price { get; set; }
        public double Ask3Qty { get; set; }

        public double Ask4Price { get; set; }
        public double Ask4Qty { get; set; }

        public double Ask5Price { get; set; }
        public double Ask5Qty { get; set; }
    }
}
