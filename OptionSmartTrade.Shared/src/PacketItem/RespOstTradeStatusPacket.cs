/*
 * Unlike the other reply packets, this status reply takes the socket id in its constructor; it
 * adds the hub connection id and a Trade20Join created up front.
 */
using HungwinLibrary.Base;
using OptionSmartTrade.Shared.Model.Table;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// user為下單客戶端時，主機判斷後回應下單功能所需的狀況資訊
    /// </summary>
    public class RespOstTradeStatusPacket : PacketBase
    {
        public RespOstTradeStatusPacket(string id)
        {
            SocketId = id;
        }
        public string? HubConnId { get; set; }
        public Trade20Join TradeStatus { get; set; } = new();
    }
}
