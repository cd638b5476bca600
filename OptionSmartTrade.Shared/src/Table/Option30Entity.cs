/*
 * Row with exchange, asset type, symbol code, LastTradeDay and RecordDatetime, plus four integer
 * columns: CallInOutQtySum, PutInOutQtySum, InOutQtySumMinus and InOutQtySumDiff.
 */
using HungwinLibrary.Base;
using System;

namespace OptionSmartTrade.Shared.Model.Table;

public class Option30Entity : EntityBase
{
    public string Exchange { get; set; } = null!;

    public string AssetType { get; set; } = null!;

    public string SymbolCode { get; set; } = null!;

    public DateTime LastTradeDay { get; set; }

    public DateTime RecordDatetime { get; set; }

    public int CallInOutQtySum { get; set; }

    public int PutInOutQtySum { get; set; }

    public int InOutQtySumMinus { get; set; }

    public int InOutQtySumDiff { get; set; }
}
