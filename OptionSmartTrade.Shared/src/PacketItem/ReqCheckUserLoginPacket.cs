/*
 * Login check request whose constructor requires the socket id; the body holds the hub connection
 * id, the login id and the password as plain strings.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    public class ReqCheckUserLoginPacket : PacketBase
    {
        public ReqCheckUserLoginPacket(string id)
        {
            SocketId = id;
        }
        public string? HubConnId { get; set; }
        public string? UserLoginId { get; set; }
        public string? UserLoginPwd { get; set; }
    }
}
