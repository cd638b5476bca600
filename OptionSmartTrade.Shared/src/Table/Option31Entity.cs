/*
 * Holds one strike price of a symbol and last trade day, an optional StrikePriceCss string and two
 * mirrored halves. Each Call property has a Put property with the same suffix and type, so a
 * change to one side needs the matching change on the other to keep them aligned.
 */
using HungwinLibrary.Base;
using System;

namespace OptionSmartTrade.Shared.Model.Table;

public class Option31Entity : EntityBase
{
    public string Exchange { get; set; } = null!;

    public string AssetType { get; set; } = null!;

    public string SymbolCode { get; set; } = null!;

    public DateTime LastTradeDay { get; set; }

    public int StrikePrice { get; set; }

    public string? StrikePriceCss { get; set; }

    public string? CallSymbol { get; set; }

    public double CallAvg { get; set; }

    public int CallInOutQty { get; set; }

    public int CallInOutRatio { get; set; }

    public int CallInOutRatioRank { get; set; }

    public int CallOpenInterestMax { get; set; }

    public int CallEstimateOpenQty { get; set; }

    public int CallEstimateOpenRatio { get; set; }

    public int CallEstimateOpenRank { get; set; }

    public double CallTimeValue { get; set; }

    /// <summary>
    /// Put properties start here, in the same order and with the same types as the Call properties
    /// above.
    /// </summary>
    public string? PutSymbol { get; set; }

    public double PutAvg { get; set; }

    public int PutInOutQty { get; set; }

    public int PutInOutRatio { get; set; }

    public int PutInOutRatioRank { get; set; }

    public int PutOpenInterestMax { get; set; }

    public int PutEstimateOpenQty { get; set; }

    public int PutEstimateOpenRatio { get; set; }

    public int PutEstimateOpenRank { get; set; }

    public double PutTimeValue { get; set; }
}
