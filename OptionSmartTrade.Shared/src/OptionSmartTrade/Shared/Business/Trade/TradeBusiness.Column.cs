/*
 * Declares, as one part of the partial TradeBusiness, a nullable property for each Trade10 column
 * and a constructor that passes the BusinessSetting to BusinessBase. The other parts of the class
 * can read these properties as query values. Callers set only the properties they need before
 * calling a method.
 */
using HungwinLibrary.Base;
using HungwinLibrary.Setting;

namespace OptionSmartTrade.Shared.Business.Trade
{
    /// <summary>
    /// The Trade10 columns; each is nullable so the ones left unset are skipped.
    /// </summary>
    public partial class TradeBusiness : BusinessBase
    {
        /// <summary>
        /// UserId is the only identifier held as an int; FutureAcct, TradeId, EntrustNo and the
        /// other codes are strings.
        /// </summary>
        public int? UserId { get; set; }
        public string? FutureAcct { get; set; }
        public string? TradeId { get; set; }
        public DateTime? ContractDate { get; set; }
        public string? OptionProduct { get; set; }
        public string? CommType { get; set; }
        public DateTime? EntrustTime { get; set; }
        public string? SymbolCode { get; set; }
        public string? SymbolCode2 { get; set; }
        public string? BuySell { get; set; }
        public string? BuySell2 { get; set; }
        public string? BuySellName { get; set; }
        /// <summary>
        /// Strike prices are whole numbers here, while the trigger, entrust, trade and stop prices
        /// below are doubles.
        /// </summary>
        public int? StrikePrice { get; set; }
        public int? StrikePrice2 { get; set; }
        public int? Qty { get; set; }
        public double? TriggerPrice { get; set; }
        public double? EntrustPrice { get; set; }
        public string? EntrustType { get; set; }
        public string? EntrustNewClose { get; set; }
        public string? EntrustNo { get; set; }
        public string? TradeStatus { get; set; }
        public double? TradePrice { get; set; }
        public DateTime? TradeTime { get; set; }
        public string? TradeMsg { get; set; }
        public int? IsTradeError { get; set; }
        public double? StopPrice { get; set; }
        public DateTime? StopTime { get; set; }
        public string? ActionName { get; set; }
        public DateTime? UpdateTime { get; set; }

        /// <summary>
        /// This is the only constructor, so a TradeBusiness cannot be built without a
        /// BusinessSetting.
        /// </summary>
        public TradeBusiness(BusinessSetting setting) : base(setting)
        {
        }
    }
}
