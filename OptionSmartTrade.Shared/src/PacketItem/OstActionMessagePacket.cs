/*
 * Message stays a raw string, so the receiver must use Action to decide how to parse it; HubConnId
 * marks the hub connection involved.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// 用來傳遞ActionName 和 其對應的Json餵進來的Message
    /// </summary>
    public class OstActionMessagePacket : PacketBase
    {
        public string? Action { get; set; }
        public string? Message { get; set; }
        public string? HubConnId { get; set; }
    }
}
