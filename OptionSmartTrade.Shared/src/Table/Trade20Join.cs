/*
 * Extends the status row with a socket id, an order-connection marker and an able-amount ratio
 * kept as strings, plus a record time and a view count.
 */
using System;

namespace OptionSmartTrade.Shared.Model.Table
{
    public class Trade20Join : Trade20Entity
    {
        public string? SocketId { get; set; }
        public string? IsOrderConn { get; set; }
        public string? AbleAmtRatio { get; set; }
        public DateTime RecordTime { get; set; }
        public int WebViews { get; set; }
    }
}
