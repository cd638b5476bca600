using System;
using System.ComponentModel;

namespace OptionSmartTrade.Shared.Model.Enums;
/// <summary>
/// 資產類型
/// </summary>
public enum AssetTypeEnum
{
    /// <summary>
    /// 股票
    /// </summary>
    Stock,
    /// <summary>
    /// 指數
    /// </summary>
    Index,
    /// <summary>
    /// ETF
    /// </summary>
    ETF,
    /// <summary>
    /// 期貨
    /// </summary>
    Future,
    /// <summary>
    /// 選擇權
    /// </summary>
    Option

}

/// <summary>
/// 認購認售
/// </summary>
public enum CallPutEnum
{
    /// <summary>
    /// Descriptions are the labels for call and put options.
    /// </summary>
    [Description("認購")]
    Call,
    [Description("認售")]
    Put

}
