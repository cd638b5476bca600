/*
 * Lists the markets the code can name; only Taiwan is defined here.
 */
using System.ComponentModel;

namespace OptionSmartTrade.Shared.Model.Enums
{
    /// <summary>
    /// 市場
    /// </summary>
    public enum ExchangeEnum
    {
        [Description("台灣")]
        TW,
       
    }
}
