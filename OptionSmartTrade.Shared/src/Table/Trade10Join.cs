/*
 * Extends the Trade10Entity row with extra values: an oriTradeId string, a current price, profit
 * in points and percent, a distance, and two flags that start false.
 */
namespace OptionSmartTrade.Shared.Model.Table
{
    /// <summary>
    /// 03,501媒合後 user收到的交易紀錄封包
    /// </summary>
    public class Trade10Join : Trade10Entity
    {
        public string? oriTradeId { get; set; }
        public bool IsStopOrder { get; set; } = false;
        public double? NowPrice { get; set; }
        public double? ProfitPoint { get; set; }
        public double? ProfitPercent { get; set; }
        public int? Distance { get; set; }
        public bool IsSendReplyCheck { get; set; } = false;
    }
}
