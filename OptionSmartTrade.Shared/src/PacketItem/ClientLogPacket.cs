/*
 * Carries one client log entry tagged with user id, login id and futures account; LogTime travels
 * as text, not as a DateTime.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    public class ClientLogPacket : PacketBase
    {
        public int UserId { get; set; }
        public string? UserLoginId { get; set; }
        public string? FutureAcct { get; set; }
        public string? ActionName { get; set; }
        public string? LogTime { get; set; }
        public string? Message { get; set; }
    }
}
