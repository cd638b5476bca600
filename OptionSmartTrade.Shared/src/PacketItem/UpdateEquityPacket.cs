/*
 * Names the user, by id and futures account, whose equity should be refreshed; it carries no
 * amounts.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// 用來請求更新權益數的封包。
    /// </summary>
    public class UpdateEquityPacket : PacketBase
    {
        public int UserId { get; set; }
        public string? FutureAcct { get; set; }
    }
}
