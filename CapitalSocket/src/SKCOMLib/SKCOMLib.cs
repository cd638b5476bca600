/*
 * Declares interop types for the SKCOMLib COM library: two structures carrying quote summary and
 * futures-order data, and three delegate types for order and reply events. Sequential layout with
 * 8-byte packing keeps the field order and alignment as declared, so fields cannot be reordered,
 * added or removed unless the native definition matches. String fields are marshaled as BSTRs. The
 * TypeIdentifier attributes give type equivalence with the library's own types through a GUID and
 * a type name.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
namespace SKCOMLib
{
/// <summary>彙總數據公用結構</summary>
[StructLayout(LayoutKind.Sequential, Pack=8)]
public struct SKSTOCKLONG 
{
    public int nStockIdx;
    public short sDecimal;
    public short sTypeNo;
    /// <summary>
    /// String fields are marshaled as BSTRs, matching the COM string type.
    /// </summary>
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrMarketNo;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrStockNo;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrStockName;
    public int nOpen;
    public int nHigh;
    public int nLow;
    public int nClose;
    public int nTickQty;
    public int nRef;
    public int nBid;
    public int nBc;
    public int nAsk;
    public int nAc;
    public int nTBc;
    public int nTAc;
    /// <summary>未平倉</summary>
    public int nFutureOI;
    /// <summary>成交數量</summary>
    public int nTQty;
    /// <summary>昨日庫存</summary>
    public int nYQty;
    public int nUp;
    public int nDown;
    public int nSimulate;
    public int nDayTrade;
    public int nTradingDay;
    public int nTradingLotFlag;
}

/// <summary>期貨下單公用結構</summary>
[StructLayout(LayoutKind.Sequential, Pack=8)]
[TypeIdentifier("75aad71c-8f4f-4f1f-9aee-3d41a8c9ba5e", "SKCOMLib.FUTUREORDER")]
public struct FUTUREORDER 
{
    /// <summary>完整帳號</summary>
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrFullAccount;
    /// <summary>期貨代碼(Ex:台期指代碼TXF、小台期指代碼MXF、微台期指代碼UXF)</summary>
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrStockNo;
    /// <summary>
    /// Prices, triggers, moving point and strike are text fields in this order structure, not
    /// numbers.
    /// </summary>
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrStockNo2;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrPrice;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrPrice2;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrTrigger;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrTrigger2;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrMovingPoint;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrDealPrice;
    /// <summary>ROD = 0， IOC = 1，FOK = 2 (新下單、改價可輸入此參數)</summary>
    public short sTradeType;
    /// <summary>期貨委託買賣別，買進= 0，賣出= 1</summary>
    public short sBuySell;
    public short sBuySell2;
    public short sDayTrade;
    public short sNewClose;
    /// <summary>期貨委託口數</summary>
    public int nQty;
    /// <summary>保留參數</summary>
    public short sReserved;
    public int nTimeFlag;
    public int nOrderPriceType;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrCIDTandem;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrOrderSign;
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrSettlementMonth;
    /// <summary>履約價</summary>
    [MarshalAs(UnmanagedType.BStr)]
    public string bstrStrikePrice;
    /// <summary>Call/Put (0: Call, 1: Put)</summary>
    public int nCallPut;
    public int nCurrency;
    public int nTriggerDirection;
    public int nFlag;
}

/// <summary>
/// These delegates match the event callback signatures; each takes its string arguments as BSTRs
/// marked [In].
/// </summary>
[TypeIdentifier("75aad71c-8f4f-4f1f-9aee-3d41a8c9ba5e", "SKCOMLib._ISKOrderLibEvents_OnFutureRightsEventHandler")]
public delegate void _ISKOrderLibEvents_OnFutureRightsEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrData);
[TypeIdentifier("75aad71c-8f4f-4f1f-9aee-3d41a8c9ba5e", "SKCOMLib._ISKReplyLibEvents_OnCompleteEventHandler")]
public delegate void _ISKReplyLibEvents_OnCompleteEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrUserID);
/// <summary>
/// sConfirmCode is an out parameter, so every handler must assign it before returning. The value
/// goes back to the code raising the event.
/// </summary>
[TypeIdentifier("75aad71c-8f4f-4f1f-9aee-3d41a8c9ba5e", "SKCOMLib._ISKReplyLibEvents_OnReplyMessageEventHandler")]
public delegate void _ISKReplyLibEvents_OnReplyMessageEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrUserID, [In, MarshalAs(UnmanagedType.BStr)] string bstrMessage, out short sConfirmCode);
}
