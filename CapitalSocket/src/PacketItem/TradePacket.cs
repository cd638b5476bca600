/*
 * Packet reporting one order's state: identifiers, symbol, side, price, quantity and fill results.
 * Unlike TradeModel, BuySell here is an int and EntrustPrice a string.
 */
using HungwinLibrary.Base;
using System;

namespace CapitalSocket.PacketItem
{
    public class TradePacket: PacketBase
    {
        /// <summary>
        /// The only constructor takes a socket id and stores it in the inherited SocketId, so
        /// callers must supply an id to create one.
        /// </summary>
        public TradePacket(string id) 
        {
            SocketId = id;
        }

        public string TradeId { get; set; }
        public string SymbolCode { get; set; }
        public int BuySell { get; set; }
        public string EntrustPrice { get; set; }
        public int Qty { get; set; }
        public string EntrustType { get; set; }
        public string EntrustNewClose { get; set; }
        public string EntrustNo { get; set; }
        public string TradeStatus { get; set; }
        public double TradePrice { get; set; }
        public DateTime TradeTime { get; set; }
        public string TradeMsg { get; set; }
        public string ElectNo { get; set; }
        public string WebId { get; set; }
    }
}
