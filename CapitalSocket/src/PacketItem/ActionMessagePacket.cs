/*
 * Pairs an action name with its status message text.
 */
using HungwinLibrary.Base;

namespace CapitalSocket.PacketItem
{
    public class ActionMessagePacket : PacketBase
    {
        public string Action { get; set; }
        public string Message { get; set; }
    }
}
