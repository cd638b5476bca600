/*
 * Row with exchange, asset type and symbol code, a LastTradeDay, a RecordDatetime timestamp and an
 * integer TimeValue.
 */
using System;
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Option20Entity : EntityBase
{
    public string Exchange { get; set; } = null!;

    public string AssetType { get; set; } = null!;

    public string SymbolCode { get; set; } = null!;

    public DateTime LastTradeDay { get; set; }

    public DateTime RecordDatetime { get; set; }

    public int TimeValue { get; set; }
}
