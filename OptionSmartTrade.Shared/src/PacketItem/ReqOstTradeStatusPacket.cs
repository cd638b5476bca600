/*
 * Status request naming the user by id and futures account plus the hub connection id; the
 * constructor demands the socket id, so there is no parameterless form.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// Udp傳送封包的類別，由Client向Middle發送，要求取得OST使用者的Trade20
    /// </summary>
    public class ReqOstTradeStatusPacket : PacketBase
    {
        public ReqOstTradeStatusPacket(string id)
        {
            SocketId = id;
        }
        public string? HubConnId { get; set; }
        public int UserId { get; set; }
        public string? FutureAcct { get; set; }
    }
}
