/*
 * Asks for a user's trade records, with the socket id fixed by the constructor. Unlike the
 * open-interest request, ContractDate is a DateTime, which stays DateTime.MinValue if left unset.
 */
using HungwinLibrary.Base;
using System;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// 取得OST使用者的帳戶交易記錄
    /// </summary>
    public class ReqOstTradeRecordPacket : PacketBase
    {
        public ReqOstTradeRecordPacket(string id)
        {
            SocketId = id;
        }
        public int UserId { get; set; }
        public string? UserLoginId { get; set; }
        public string? FutureAcct { get; set; }
        public DateTime ContractDate { get; set; }
    }
}
