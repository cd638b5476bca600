/*
 * Groups the option quote payload under a nested QuoteModel namespace, with OptionSmartQuoteModel
 * as the packet that ties the other types together. That packet bundles three parts: the option
 * series and underlying future price (OptionSymbolPrice), one row of call and put figures per
 * strike (OptionSmartQuotePriceModel), and quote-wide statistics with per-side focus lists
 * (OptionQuoteStatModel). Every nested object and list is created empty on construction, so a new
 * packet can be filled or read without null checks. Only the outer packet and OptionSymbolPrice
 * derive from PacketBase; the row, statistics and focus types are plain classes.
 */
using HungwinLibrary.Base;
using Newtonsoft.Json;

namespace CapitalSocket.Models
{
    namespace QuoteModel
    {
        /// <summary>
        /// Each member starts as a fresh empty instance, so strike rows can be added and stats set
        /// right after construction; assigning null through a setter removes that guarantee.
        /// </summary>
        public class OptionSmartQuoteModel : PacketBase
        {
            public OptionSymbolPrice optionSymbolPrice { get; set; } = new OptionSymbolPrice();
            public List<OptionSmartQuotePriceModel> listOptionSmartPrice { get; set; } = new List<OptionSmartQuotePriceModel>();
            public OptionQuoteStatModel optionQuoteStat { get; set; } = new OptionQuoteStatModel();
        }

        /// <summary>
        /// Describes the option series (product, contract date, contract week) alongside a snapshot
        /// of the underlying future's prices and update time.
        /// </summary>
        public class OptionSymbolPrice : PacketBase
        {
            /// <summary> 商品別，如：TXO </summary>
            public string OptionProduct { get; set; }
            /// <summary> 到期日 </summary>
            public DateTime ContractDate { get; set; }
            /// <summary> 到期週次，週選擇權(TX4-W5) </summary>
            public string ContractWeek { get; set; }
            /// <summary> 期貨商品別 </summary>
            public string FutureSymbol { get; set; }
            /// <summary> 均價 </summary>
            public double FuturePriceAvg { get; set; }
            /// <summary> 收盤價 </summary>
            public double FuturePriceClose { get; set; }
            /// <summary> 與前一交易日比較差價 </summary>
            public double FuturePriceChange { get; set; }
            /// <summary> 前一交易日收盤價格 </summary>
            public double YesterdayClose { get; set; }
            /// <summary> 內盤價 </summary>
            public double Bid1Price { get; set; }
            /// <summary> 外盤價 </summary>
            public double Ask1Price { get; set; }
            /// <summary> 期貨內外盤最小 </summary>
            public double FutureMinPutCallSum { get; set; }
            /// <summary> 更新時間 </summary>
            public DateTime PriceDatetime { get; set; }
        }

        /// <summary>
        /// One strike's row, with call and put fields mirrored name for name, so each call metric
        /// has a put counterpart.
        /// </summary>
        public class OptionSmartQuotePriceModel
        {
            public int StrikePrice { get; set; }
            public double CallPrice { get; set; }
            public double CallBid { get; set; }
            public double CallAsk { get; set; }
            public double CallAvg { get; set; }
            /// <summary>
            /// Quantities, ratios, ranks and open interest are stored as whole numbers, while
            /// prices, averages and time value are doubles.
            /// </summary>
            public int CallInOutQty { get; set; }
            public int CallInOutRatio { get; set; }
            public int CallInOutRatioRank { get; set; }
            public int CallTotalQty { get; set; }
            public int CallOpenInterest { get; set; }
            public int CallOpenInterestMax { get; set; }
            public int CallEstimateOpenQty { get; set; }
            public int CallEstimateOpenRatio { get; set; }
            public int CallEstimateOpenRank { get; set; }
            public double CallTimeValue { get; set; }
            public double PutPrice { get; set; }
            public double PutBid { get; set; }
            public double PutAsk { get; set; }
            public double PutAvg { get; set; }
            public int PutInOutQty { get; set; }
            public int PutInOutRatio { get; set; }
            public int PutInOutRatioRank { get; set; }
            public int PutTotalQty { get; set; }
            public int PutOpenInterest { get; set; }
            public int PutOpenInterestMax { get; set; }
            public int PutEstimateOpenQty { get; set; }
            public int PutEstimateOpenRatio { get; set; }
            public int PutEstimateOpenRank { get; set; }
            public double PutTimeValue { get; set; }
            /// <summary>
            /// PutCallSum is the one price field in the row not split by side; it belongs to the
            /// strike as a whole.
            /// </summary>
            public double PutCallSum { get; set; }
            public DateTime UpdateTime { get; set; }

            /// <summary>
            /// These three strings default to empty, so a new row never holds null in them.
            /// </summary>
            public string StrikePriceCss { get; set; } = "";
            public string CallSymbol { get; set; } = "";
            public string PutSymbol { get; set; } = "";
        }

        /// <summary>
        /// Quote-wide aggregates, with call and put counters kept in matching pairs.
        /// </summary>
        public class OptionQuoteStatModel
        {
            public int CallInOutQtyTotal { get; set; }
            public int PutInOutQtyTotal { get; set; }
            public int CallInOutQtyAccu { get; set; }
            public int PutInOutQtyAccu { get; set; }
            public double Temperature { get; set; }
            /// <summary>
            /// TimeValue and TimeValuePrevious are ints, unlike the double CallTimeValue and
            /// PutTimeValue on each row, so storing a row-level figure here needs an explicit
            /// conversion.
            /// </summary>
            public int TimeValue { get; set; }
            public int TimeValuePrevious { get; set; }
            public double TimeValuePreviousRate { get; set; }

            public double WeekTimeValue { get; set; }
            public double WeekTimeValueAvg { get; set; }
            public double WeekTimeValueAvgChangeRate { get; set; }

            /// <summary>
            /// Separate focus lists per side, each starting empty.
            /// </summary>
            public List<OptionQuoteFocusModel> CallQuoteFocus { get; set; } = new List<OptionQuoteFocusModel>();
            public List<OptionQuoteFocusModel> PutQuoteFocus { get; set; } = new List<OptionQuoteFocusModel>();
        }

        /// <summary>
        /// A trimmed per-strike entry that shares StrikePrice and StrikePriceCss with the row type
        /// but has no call/put split, so which side an entry describes depends on whether it sits
        /// in CallQuoteFocus or PutQuoteFocus.
        /// </summary>
        public class OptionQuoteFocusModel
        {
            public int StrikePrice { get; set; }
            public int InOutRatioRank { get; set; }
            public int EstimateOpenRank { get; set; }
            public double PriceAvg { get; set; }
            public string StrikePriceCss { get; set; } = "";
        }
    }
}
