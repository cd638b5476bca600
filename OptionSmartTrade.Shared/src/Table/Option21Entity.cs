/*
 * Row holding an integer WeekTimeValue per RecordDatetime; NextWeekTimeValue and FuturePrice are
 * nullable and may be absent, unlike the other value columns.
 */
using System;
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Option21Entity : EntityBase
{
    public string Exchange { get; set; } = null!;

    public string AssetType { get; set; } = null!;

    public string SymbolCode { get; set; } = null!;

    public DateTime RecordDatetime { get; set; }

    public int WeekTimeValue { get; set; }

    public int? NextWeekTimeValue { get; set; }

    public int? FuturePrice { get; set; }
}
