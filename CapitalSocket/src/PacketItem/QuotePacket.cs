/*
 * Carries one market snapshot for a symbol: last, bid, ask and average prices, open, high and low,
 * previous close, change and percent, single and total volume, time and inside/outside volume.
 */
using System;
using HungwinLibrary.Base;

namespace CapitalSocket.PacketItem
{
    public class QuotePacket : PacketBase
    {
        /// <summary>
        /// Defaults to empty text, so a new packet holds no null symbol.
        /// </summary>
        public string Symbol { get; set; } = "";
        public double Close  { get; set; }  // 成交價
        public double Bid1Price { get; set; }  // 買進價
        public double Ask1Price { get; set; }  // 賣出價
        public double PriceAvg { get; set; }  // 成交均價
        public int Qty { get; set; }  // 單量
        public double Open  { get; set; }  // 開始價
        public double High  { get; set; }  // 最高價
        public double Low  { get; set; }  // 最低價
        public double YesterdayClose  { get; set; }  // 昨收價
        public double TodayChange  { get; set; }  // 漲跌點數
        public double TodayChangePercent  { get; set; }  // 漲跌幅
        public int TotalQty  { get; set; }  // 總量
        public DateTime Datetime  { get; set; }  // 時間
        public int InOutQty  { get; set; }  // 總內外盤
    }
}
