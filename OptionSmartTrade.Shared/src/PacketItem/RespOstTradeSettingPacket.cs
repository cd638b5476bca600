/*
 * Returns one Trade01Join as the trade setting, created at construction so a fresh instance never
 * holds null there.
 */
using HungwinLibrary.Base;
using OptionSmartTrade.Shared.Model.Table;

namespace OptionSmartTrade.Shared.Model.PacketItem
{
    public class RespOstTradeSettingPacket : PacketBase
    {
        public RespOstTradeSettingPacket() { }
        public Trade01Join TradeSetting { get; set; } = new();
    }

}
