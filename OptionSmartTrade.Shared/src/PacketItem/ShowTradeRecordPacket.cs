/*
 * Pairs a hub connection id with one Trade10Join that may be null, unlike the pre-created rows in
 * the other packets.
 */
using HungwinLibrary.Base;
using OptionSmartTrade.Shared.Model.Table;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    public class ShowTradeRecordPacket : PacketBase
    {
        public string? HubConnId { get; set; }
        public Trade10Join? trade { get; set; }
    }
}
