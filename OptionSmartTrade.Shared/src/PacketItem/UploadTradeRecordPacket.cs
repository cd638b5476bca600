/*
 * Carries one new trade record in a public Trade10Join field, created empty at construction so it
 * starts non-null.
 */
using HungwinLibrary.Base;
using OptionSmartTrade.Shared.Model.Table;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// 03中心向501通知有新交易紀錄
    /// </summary>
    public class UploadTradeRecordPacket : PacketBase
    {
        public Trade10Join TradeRecord = new();
    }
}
