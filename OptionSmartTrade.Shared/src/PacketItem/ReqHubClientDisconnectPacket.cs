/*
 * Names only the hub connection id whose client should be disconnected.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    public class ReqHubClientDisconnectPacket : PacketBase
    {
        public string? HubConnId { get; set; }
    }
}
