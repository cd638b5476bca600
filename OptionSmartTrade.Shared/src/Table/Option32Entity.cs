/*
 * Row with exchange, asset type, symbol code, ContractDate, RecordDatetime and a required
 * FutureSymbolCode. FuturePriceAvg, FuturePriceChange, the call and put in-out totals,
 * Temperature, TimeValue, WeekTimeValueAvg and WeekTimeValueAvgChangeRate are all integers, so
 * none of them can hold a fractional value.
 */
using System;
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Option32Entity : EntityBase
{
    public string Exchange { get; set; } = null!;

    public string AssetType { get; set; } = null!;

    public string SymbolCode { get; set; } = null!;

    public DateTime ContractDate { get; set; }

    public DateTime RecordDatetime { get; set; }

    public string FutureSymbolCode { get; set; } = null!;

    public int FuturePriceAvg { get; set; }

    public int FuturePriceChange { get; set; }

    public int CallInOutQtyTotal { get; set; }

    public int PutInOutQtyTotal { get; set; }

    public int Temperature { get; set; }

    public int TimeValue { get; set; }

    public int WeekTimeValueAvg { get; set; }

    public int WeekTimeValueAvgChangeRate { get; set; }
}
