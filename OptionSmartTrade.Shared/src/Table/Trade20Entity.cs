/*
 * Holds one user's account status for a contract date and product. Equity and AbleAmt are whole
 * numbers, and the profit, cost and point totals are doubles. It also counts ScCnt, SpCnt, BcCnt,
 * BpCnt and stop events.
 */
using HungwinLibrary.Base;
using System;

namespace OptionSmartTrade.Shared.Model.Table
{
    public class Trade20Entity : EntityBase
    {
        public int UserId { get; set; }
        public string? FutureAcct { get; set; }
        public DateTime ContractDate { get; set; } = DateTime.MinValue;
        public string? OptionProduct { get; set; }
        public int Equity { get; set; }
        public int AbleAmt { get; set; }
        public double ProfitPoint { get; set; }
        public double OpenCost { get; set; }
        public double NowPoint { get; set; }
        public double ScPoint { get; set; }
        public double SpPoint { get; set; }
        public double OpenTemperature { get; set; }
        public int ScCnt { get; set; }

        public int SpCnt { get; set; }
        public int BcCnt { get; set; }
        public int BpCnt { get; set; }
        public int StopLossCnt { get; set; }
        public int StopProfitCnt { get; set; }
        /// <summary>
        /// The only nullable number, so it can stay unset while the other totals default to zero.
        /// </summary>
        public double? EquityProfit { get; set; }
    }

}
