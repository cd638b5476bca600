/*
 * Settings row for a UserId and FutureAcct. UserId, FutureAcct and StartStatus are required, and
 * every other property is nullable, so code reading them must handle unset values. Each
 * Use-prefixed string except UsePutCallTransBehavior sits just before the values that share its
 * name stem, such as UseStopLossSc before StopLossSc, or UseDayTimingClose before its hour, minute
 * and exceed values.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Trade01Entity : EntityBase
{
    public int UserId { get; set; }

    public string FutureAcct { get; set; } = null!;

    public int StartStatus { get; set; }

    public string? ContractWeek { get; set; }

    public int? InvestCost { get; set; }

    public int? CanTradeAmt { get; set; }

    public int? TradeCheckCycle { get; set; }

    /// <summary>
    /// The price limits, DuplexReducePrice, TvPeriodCompare and KeepProfit are doubles, while the
    /// other numeric settings are integers.
    /// </summary>
    public double? MinPriceLimit { get; set; }

    public double? MaxPriceLimit { get; set; }

    public double? DuplexReducePrice { get; set; }

    public int? StopGapSecond { get; set; }

    public string? UsePutCallTransBehavior { get; set; }

    public string? UseTemperature { get; set; }

    public int? TemperatureLong { get; set; }

    public int? TemperatureShort { get; set; }

    public string? UseInOutVolumn { get; set; }

    public int? InOutVolumnLong { get; set; }

    public int? InOutVolumnShort { get; set; }

    public double? TvPeriodCompare { get; set; }

    public int? SpTvDivide { get; set; }

    public int? SpDuplexOut { get; set; }

    public int? ScTvDivide { get; set; }

    public int? ScDuplexOut { get; set; }

    public string? UseStopLossSc { get; set; }

    public int? StopLossSc { get; set; }

    public string? UseStopLossSp { get; set; }

    public int? StopLossSp { get; set; }

    public string? UseStopProfitSc { get; set; }

    public int? StopProfitSc { get; set; }

    public string? UseStopProfitSp { get; set; }

    public int? StopProfitSp { get; set; }

    public string? UseStopNowPointSum { get; set; }

    public int? StopNowPointSum { get; set; }

    public string? UseTemperatureAdj { get; set; }

    public int? TemperatureAdjOutputIntensity { get; set; }

    public int? TemperatureAdjAllowableRange { get; set; }

    public string? UseDayTimingClose { get; set; }

    /// <summary>
    /// Hour and minute are stored as strings, not numbers, so they must be parsed before any time
    /// arithmetic.
    /// </summary>
    public string? DayTimingCloseHour { get; set; }

    public string? DayTimingCloseMinute { get; set; }

    public int? DayTimingCloseExceed { get; set; }

    public string? UseNightTimingClose { get; set; }

    public string? NightTimingCloseHour { get; set; }

    public string? NightTimingCloseMinute { get; set; }

    public int? NightTimingCloseExceed { get; set; }

    public string? UseKeepProfit { get; set; }

    public double? KeepProfit { get; set; }
}
