/*
 * Describes one order row over EntityBase: owner, contract date, product, symbol, side, strike,
 * quantity, and trigger and entrust prices, then status, trade price and time, message, and stop
 * data. Fields ending in 2 repeat the symbol, side and strike a second time. The result fields are
 * nullable, so a row can exist before any trade price, time or stop is known.
 */
using HungwinLibrary.Base;
using System;

namespace OptionSmartTrade.Shared.Model.Table
{
    public class Trade10Entity : EntityBase
    {
        public int UserId { get; set; }
        public string? FutureAcct { get; set; }
        public string? TradeId { get; set; }
        public DateTime ContractDate { get; set; } = DateTime.MinValue;
        public string? OptionProduct { get; set; }
        public string? CommType { get; set; }
        public DateTime EntrustTime { get; set; }
        public string? SymbolCode { get; set; }
        public string? SymbolCode2 { get; set; }
        public string? BuySell { get; set; }
        public string? BuySell2 { get; set; }
        public string? BuySellName { get; set; }
        public int? StrikePrice { get; set; }
        public int? StrikePrice2 { get; set; }
        public int Qty { get; set; }
        public double TriggerPrice { get; set; }
        public double EntrustPrice { get; set; }
        public string? EntrustType { get; set; }
        public string? EntrustNewClose { get; set; }
        public string? EntrustNo { get; set; }
        public string? TradeStatus { get; set; }
        public double? TradePrice { get; set; }
        public DateTime? TradeTime { get; set; }
        public string? TradeMsg { get; set; }
        /// <summary>
        /// A nullable int rather than a bool, so null means no value was set.
        /// </summary>
        public int? IsTradeError { get; set; }
        public double? StopPrice { get; set; }
        public DateTime? StopTime { get; set; }
        public string? ActionName { get; set; }
    }
}
