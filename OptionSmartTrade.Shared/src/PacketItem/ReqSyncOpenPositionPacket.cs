/*
 * Carries only the user id and futures account; it holds no timing data, so the sender must limit
 * how often it goes out.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// 由主機判斷傳送hub19的次數，間隔時間大於06秒才回傳
    /// </summary>
    public class ReqSyncOpenPositionPacket : PacketBase
    {
        public int UserId { get; set; }
        public string? FutureAcct { get; set; }
    }
}
