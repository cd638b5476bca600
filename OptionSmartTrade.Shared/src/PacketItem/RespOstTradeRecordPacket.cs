/*
 * Returns trade records as a Trade10Join list that starts empty, so a new reply without records
 * still has a non-null list.
 */
using HungwinLibrary.Base;
using OptionSmartTrade.Shared.Model.Table;
using System.Collections.Generic;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// 取得OST使用者的交易記錄List
    /// </summary>
    public class RespOstTradeRecordPacket : PacketBase
    {
        public RespOstTradeRecordPacket() { }

        public List<Trade10Join> listTradeRecord = new();

    }

}
