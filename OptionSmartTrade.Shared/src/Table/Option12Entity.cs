/*
 * Row naming exchange, asset type and symbol code, with AnnoDate and ContractDate, optional
 * ContractMonthWeek and CallPut text, an integer StrikePrice, and OpenInterest with
 * OpenInterestDiff as integers.
 */
using HungwinLibrary.Base;
using System;

namespace OptionSmartTrade.Shared.Model.Table;

public class Option12Entity : EntityBase
{
    public string Exchange { get; set; } = null!;

    public string AssetType { get; set; } = null!;

    public string SymbolCode { get; set; } = null!;

    public DateTime AnnoDate { get; set; }

    public string? ContractMonthWeek { get; set; }

    public DateTime ContractDate { get; set; }

    public int StrikePrice { get; set; }

    public string? CallPut { get; set; }

    public int OpenInterest { get; set; }

    public int OpenInterestDiff { get; set; }
}
