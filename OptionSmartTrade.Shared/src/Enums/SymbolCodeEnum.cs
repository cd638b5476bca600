/*
 * Enumerates the index, futures and options symbols handled, each carrying a Chinese Description
 * attribute as its display name.
 */
using System.ComponentModel;

namespace OptionSmartTrade.Shared.Model.Enums
{
    /// <summary>
    /// 標的編號
    /// </summary>
    public enum SymbolCodeEnum
    {
        [Description("台灣加權股價指數")]
        TWII,
        [Description("台指期貨近一")]
        TX00,
        [Description("小型臺指期貨近一")]
        MTX00,
        [Description("臺指選擇權")]
        TXO,
        [Description("櫃買中心指數")]
        TWO,
    }
}
