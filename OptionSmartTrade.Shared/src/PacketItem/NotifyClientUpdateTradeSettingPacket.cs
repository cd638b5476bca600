/*
 * Identifies, by numeric user id, login id and futures account, the user whose trade settings the
 * notice concerns.
 */
using HungwinLibrary.Base;
using OptionSmartTrade.Shared.Model.Api;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// 由Api傳送: NotifyClientUpdateTradeSetting
    /// </summary>
    public class NotifyClientUpdateTradeSettingPacket : PacketBase
    {
        public int UserId { get; set; }
        public string? UserLoginId { get; set; }
        public string? FutureAcct { get; set; }
    }
}
