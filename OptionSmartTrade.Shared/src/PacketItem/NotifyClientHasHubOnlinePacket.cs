/*
 * Holds the hub connection id, the numeric user id and the futures account for the hub-online
 * notice; both strings are nullable.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// Action: NotifyClientHasHubOnline
    /// 由Hub主動通知Client，已順利登入交易中心。
    /// </summary>
    public class NotifyClientHasHubOnlinePacket : PacketBase
    {
        public string? HubConnId { get; set; }
        public int UserId { get; set; }
        public string? FutureAcct { get; set; }
    }
}
