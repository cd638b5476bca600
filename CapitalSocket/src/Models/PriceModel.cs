/*
 * Holds one symbol's price snapshot: average, close, best bid and ask, and daily change, all
 * starting at zero.
 */
namespace CapitalSocket.Models
{
    public class PriceModel
    {
        public string Symbol { get; set; }
        public double PriceAvg { get; set; } = 0;
        public double PriceClose { get; set; } = 0;

        public double Bid1Price { get; set; } = 0;
        public double Ask1Price { get; set; } = 0;

        public double DailyChange { get; set; } = 0;

    }

  
}
