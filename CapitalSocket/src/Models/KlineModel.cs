/*
 * A plain data holder for one candlestick bar: its period, timestamp, open, high, low and close
 * prices, and traded volume.
 */
using HungwinLibrary.Base;

namespace CapitalSocket.Models
{
    public class KlineModel
    {
        public int KlinePeriod { get; set; }
        public DateTime KlineDatetime { get; set; }
        public double OpenPrice { get; set; }
        public double HighPrice { get; set; }
        public double LowPrice { get; set; }
        public double ClosePrice { get; set; }
        public int TransVolume { get; set; }
    }
}
