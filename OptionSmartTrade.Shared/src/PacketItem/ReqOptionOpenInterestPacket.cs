/*
 * Open-interest request and reply. The request takes the socket id in its constructor and both
 * dates as strings. The reply returns Option12Join rows.
 */
using HungwinLibrary.Base;
using OptionSmartTrade.Shared.Model.Table;
using System.Collections.Generic;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    public class ReqOptionOpenInterestPacket : PacketBase
    {
        public ReqOptionOpenInterestPacket(string id)
        {
            SocketId = id;
        }
        public string? AnnoDate { get; set; }
        public string? ContractDate { get; set; }

    }

    public class RespOptionOpenInterestPacket : PacketBase
    {
        public RespOptionOpenInterestPacket() { }

        /// <summary>
        /// Starts as an empty list, so a freshly built reply with no rows holds an empty list, not
        /// null.
        /// </summary>
        public List<Option12Join> listOptionOpenInterest = new();
    }


}
