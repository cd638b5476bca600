/*
 * Client request for a user's trade setting, identified by user id, login id and futures account;
 * the constructor takes the socket id, so there is no parameterless form.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// 20240126 由Client請求 server拿Trade01User 資料。
    /// </summary>
    public class ReqOstTradeSettingPacket : PacketBase
    {
        public ReqOstTradeSettingPacket(string id)
        {
            SocketId = id;
        }
        public int UserId { get; set; }
        public string? UserLoginId { get; set; }
        public string? FutureAcct { get; set; }
    }
}
