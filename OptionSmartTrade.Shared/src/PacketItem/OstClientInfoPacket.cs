/*
 * Pairs a socket id, which the only constructor requires, with a user id and the live TcpClient of
 * that connection.
 */
using HungwinLibrary.Base;
using System;
using System.Net.Sockets;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    /// <summary>
    /// 20240118 用來通知Middleman，ClientGo.dll甚至EasyScClient.dll需要傳遞哪些參數給OST Client端。
    /// </summary>
    public class OstClientInfoPacket : PacketBase
    {
        public OstClientInfoPacket(string id)
        {
            SocketId = id;
        }
        /// <summary>
        /// A public field marked NonSerialized, so formatters that honour the attribute leave the
        /// live connection out of the payload.
        /// </summary>
        [NonSerialized]
        public TcpClient? Client;
        public string? UserId { get; set; }

    }
}
