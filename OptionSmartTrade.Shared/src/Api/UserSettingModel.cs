/*
 * Holds one user's trading settings as plain settable properties with no behaviour: account
 * strings, a strike high and low kept as text, period and amount thresholds, separate Sc, Sp and
 * buy settings, stop switches with their amounts, price benchmarks, and a point-sum stop. Nothing
 * here checks ranges or how fields relate to each other, so any such check must happen where the
 * values are read.
 */
namespace OptionSmartTrade.Shared.Model.Api;

public class UserSettingModel
{
    #region 帳號
    public string CapitalAcct { get; set; }

    /// <summary>
    /// Unlike the other account strings, CapitalPwd is declared nullable, so a settings object may
    /// leave it out.
    /// </summary>
    public string? CapitalPwd { get; set; }
    public string FutureAcct { get; set; }
    public string TradeItem { get; set; }

    #endregion

    #region 大台
    /// <summary>
    /// Both strike bounds are strings, so any numeric comparison must parse them first.
    /// </summary>
    public string StrikePriceHigh { get; set; }
    public string StrikePriceLow { get; set; }
    #endregion

    public int MA { get; set; }
    public int SellerMargin { get; set; }
    public int PeriodSeconds { get; set; }
    public int CanTradeAmt { get; set; }
    public int MinPriceLimit { get; set; }
    public double DuplexReducePrice { get; set; }

    public double TvPeriodCompareSell { get; set; }
    public double TvPeriodCompareBuy { get; set; }
    public double CtvPeriodCompareSC { get; set; }
    public double PtvPeriodCompareSP { get; set; }
    #region 賣
    public bool UseSc { get; set; }
    public int ScTimeDivide { get; set; }
    public string ScPriceSelect { get; set; }
    public bool UseScDuplex { get; set; }
    public int ScDuplexOut { get; set; }

    public bool UseSp { get; set; }
    public int SpTimeDivide { get; set; }
    public string SpPriceSelect { get; set; }
    public bool UseSpDuplex { get; set; }
    public int SpDuplexOut { get; set; }

    #endregion

    #region 買
    public int BuyTimeDivide { get; set; }
    public string BuyPriceSelect { get; set; }
    public bool UseBuyDuplex { get; set; }
    public int BuyDuplexOut { get; set; }

    #endregion

    #region 其他
    public bool AutoStrike { get; set; }
    public int AutoStrikeRange { get; set; }
    public bool TestOrder { get; set; }

    #region 停損停利開關
    /// <summary>
    /// Each switch pairs with the amount of the same suffix in the next region; for example,
    /// UseStopLossSc goes with StopLossSc.
    /// </summary>
    public bool UseStopLossSc { get; set; }
    public bool UseStopLossSp { get; set; }
    public bool UseStopLossB { get; set; }
    public bool UseStopProfitSc { get; set; }
    public bool UseStopProfitSp { get; set; }
    public bool UseStopProfitB { get; set; }
    #endregion
    #region 停損停利金額
    public double StopLossSc { get; set; }
    public double StopLossSp { get; set; }
    public double StopLossB { get; set; }
    public double StopProfitSc { get; set; }
    public double StopProfitSp { get; set; }
    public double StopProfitB { get; set; }
    #endregion
    public int StopMethod { get; set; }
    #endregion

    #region 賣方自動選價
    public double ScPriceBenchmark { get; set; }
    public double SpPriceBenchmark { get; set; }
    public double BuyPriceBenchmark { get; set; }
    public int MaxTimingSecond { get; set; }
    public int MaxEntrust { get; set; }
    public bool AutoConn { get; set; }
    #endregion

    #region 盈虧總和停損功能
    public bool UseStopNowPointSum { get; set; }
    /// <summary>
    /// Nullable, so an unset threshold is null rather than zero; read it together with
    /// UseStopNowPointSum.
    /// </summary>
    public int? StopNowPointSum { get; set; }
    /// <summary>
    /// A new instance starts at 1, while every other non-nullable number here starts at zero.
    /// </summary>
    public double StopGapSecond { get; set; } = 1d; //優倉平倉間隔秒數，20240528 Moved to active.setting.userId20.json  
    #endregion

}
