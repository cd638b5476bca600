/*
 * Wraps the SKCOMLib center, quote, reply and order objects behind one class: log in, connect and
 * subscribe to quotes, set up ordering, send and cancel futures and option orders, and relay
 * status text. Almost every call stores its return code in the shared nCode field and passes it to
 * GetCapitalMessage, which builds a readable message and raises it through OnMessageReply.
 * CapitalLogin must succeed first, because the order and reply calls use the login id it saves.
 * OrderInit then reads the certificate, may ask for futures rights, and opens the reply link.
 * Futures rights arrive later through a library callback that parses them and raises
 * OnFutureRights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SKCOMLib;
using HungwinLibrary.Model;
using HungwinLibrary.Util;
using CapitalSocket.Models;

namespace CapitalSocket
{
    public class CapitalUtil
    {
        /// <summary>
        /// The four library objects are created with the instance and set to null only by Close;
        /// after Close, any method here that touches them throws NullReferenceException.
        /// </summary>
        public SKQuoteLib m_SKQuoteLib = new SKQuoteLib();
        public SKCenterLib m_pSKCenter = new SKCenterLib();
        public SKReplyLib m_pSKReply = new SKReplyLib();
        public SKOrderLib m_pSKOrder = new SKOrderLib();
        /// <summary>
        /// Page value passed by ref to RequestStocks; it starts at -1 and keeps whatever the
        /// library writes back for the next request.
        /// </summary>
        private short QuotePage = -1;
        /// <summary>
        /// Holds the page of the latest RequestTickBest5 call, copied from tickPageNo and then
        /// passed by ref to RequestTicks.
        /// </summary>
        public short TickPage = -1;
        /// <summary>
        /// Last library return code; every call overwrites it, so it only means something right
        /// after the call that set it.
        /// </summary>
        private int nCode;
        /// <summary>
        /// Full futures account sent with every order and cancel; while it is empty, OrderInit
        /// skips the rights query, and the rights callback matches it against the last field of
        /// each record.
        /// </summary>
        public string UserFutureAcct = "";
        /// <summary>
        /// Set only by a successful CapitalLogin; the certificate, order and reply calls all pass
        /// it.
        /// </summary>
        private string CapitalLoginId = "";
        /// <summary>
        /// Time of the last rights query; GetFutureRights compares against it to keep queries more
        /// than 60 minutes apart.
        /// </summary>
        private DateTime GetFutureRightsTime = DateTime.Now.AddHours(-1);
        /// <summary>
        /// Time of the last strike-price request; it is public, so callers can move it back to let
        /// GetStrikePrices run again before 10 seconds pass.
        /// </summary>
        public DateTime GetOptionListTime = DateTime.Now.AddHours(-1);
        /// <summary>
        /// Maps each symbol to the tick page it was first given; page numbers restart from 0
        /// whenever ConnQuote replaces the map.
        /// </summary>
        public Dictionary<string, short> tickPageNo = new Dictionary<string, short>();

        /// <summary>
        /// Hooks the library callbacks for futures rights, reply completion and reply messages;
        /// these are the only paths that raise OnFutureRights and the completion notice.
        /// </summary>
        public CapitalUtil()
        {
            m_pSKOrder.OnFutureRights += new _ISKOrderLibEvents_OnFutureRightsEventHandler(m_pSKOrder_OnFutureRights);
            m_pSKReply.OnComplete += new _ISKReplyLibEvents_OnCompleteEventHandler(m_pSKReply_OnComplete);
            m_pSKReply.OnReplyMessage += new _ISKReplyLibEvents_OnReplyMessageEventHandler(m_pSKReply_OnAnnouncement);
        }

        /// <summary>
        /// Raised with every status string this class builds, for success as well as failure.
        /// </summary>
        public event EventHandler<string> OnMessageReply;
        public event EventHandler<FutureRightsModel> OnFutureRights;
        /// <summary>
        /// Returns true when login yields 0 or 2003, both treated as success; 507 first adds a
        /// certificate-check notice and then falls through to the generic error message.
        /// </summary>
        public bool CapitalLogin(string loginId, string loginPwd)
        {
            m_pSKCenter.SKCenterLib_SetAuthority(1);  // 1=一般權限(v300轉正) <非同步模式，support server-push>
            nCode = m_pSKCenter.SKCenterLib_Login(loginId, loginPwd);
            if (nCode != 0 && nCode != 2003)
            {
                if (nCode == 507)
                {
                    if (OnMessageReply != null) OnMessageReply(this, "請檢查群益憑證安裝狀態");
                }
                GetCapitalMessage("登入", nCode);
                return false;
            }
            else
            {
                if (OnMessageReply != null) OnMessageReply(this, "群益登入成功");
                CapitalLoginId = loginId;
                return true;
            }
        }

        /// <summary>
        /// Opens the quote monitor only when IsConnected reports 0 or less, so calling again while
        /// connected does nothing.
        /// </summary>
        public void ConnQuote()
        {
            if (m_SKQuoteLib.SKQuoteLib_IsConnected() <= 0)
            {
                nCode = m_SKQuoteLib.SKQuoteLib_EnterMonitorLONG();  // 進入國內報價監控
                GetCapitalMessage("國內報價連線", nCode);
                tickPageNo = new Dictionary<string, short>();
            }
        }

        /// <summary>
        /// Leaves the monitor only while IsConnected reports 1 or more.
        /// </summary>
        public void CancelQuote()
        {
            if (m_SKQuoteLib.SKQuoteLib_IsConnected() >= 1)
            {
                nCode = m_SKQuoteLib.SKQuoteLib_LeaveMonitor();  // 離開國內報價監控
                GetCapitalMessage("國內報價中斷連線", nCode);
            }
        }

        /// <summary>
        /// Throttled: a call within 10 seconds of the last request returns without calling the
        /// library. The time is stamped before the request, so a failed request also starts the
        /// wait.
        /// </summary>
        public void GetStrikePrices()
        {
            if (DateUtil.DateDiff(DateDiffCompareTypeEnum.Second, GetOptionListTime, DateTime.Now) < 10)
            {
                return;
            }
            GetOptionListTime = DateTime.Now;
            nCode = m_SKQuoteLib.SKQuoteLib_GetStrikePrices();
            GetCapitalMessage("取得選擇權商品列表", nCode);
        }

        /// <summary>
        /// Synchronized methods lock on this instance, so these subscription calls run one at a
        /// time; the methods without the attribute still write nCode without that lock.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public int GetStockByNoLONG(string symbol, ref SKSTOCKLONG pSKStockLONG)
        {
            // Fills the caller's SKSTOCKLONG by ref; only a nonzero code is reported, and the raw
            // code is returned for the caller to check.
            nCode = m_SKQuoteLib.SKQuoteLib_GetStockByNoLONG(symbol, ref pSKStockLONG);
            if (nCode != 0)
            {
                GetCapitalMessage("訂閱商品報價 [" + symbol + "]", nCode);
            }
            return nCode;
        }

        [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void RequestQuote(string symbol)
        {
            nCode = m_SKQuoteLib.SKQuoteLib_RequestStocks(ref QuotePage, symbol);  // 訂閱報價
            if (nCode != 0)
            {
                GetCapitalMessage("訂閱商品報價 [" + symbol + "]", nCode);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void RequestTickBest5(string symbol)
        {
            if (!tickPageNo.ContainsKey(symbol))
            {
                // A new symbol gets the current map size as its page, so the first symbol gets 0
                // and the second 1; Convert.ToInt16 throws once the count passes 32767.
                tickPageNo.Add(symbol, Convert.ToInt16(tickPageNo.Count));
            }
            TickPage = tickPageNo[symbol];
            // TickPage goes by ref, so after the call it holds whatever page the library wrote,
            // while the map keeps the page first assigned.
            nCode = m_SKQuoteLib.SKQuoteLib_RequestTicks(ref TickPage, symbol);  //  訂閱 Tick & Best5
            if (nCode != 0)
            {
                GetCapitalMessage("訂閱商品 Tick & Best5 [" + symbol + "]", nCode);
            }
        }

        public void RequestKline(string symbolCode, DateTime date)
        {
            // Start and end are the same date, formatted as yyyyMMdd, so a single day is
            // requested.
            nCode = m_SKQuoteLib.SKQuoteLib_RequestKLineAMByDate(symbolCode, 0, 1, 0, date.ToString("yyyyMMdd"), date.ToString("yyyyMMdd"), 1);
            if (nCode != 0)
            {
                GetCapitalMessage($"取得 1 分鐘 kline [{symbolCode}/{date.ToString("yyyyMMdd")}]", nCode);
            }
        }

        /// <summary>
        /// Builds a message of the form 【type】【code text】 and appends the library's last log info
        /// only for a nonzero code. It raises the message through OnMessageReply and returns it, so
        /// a code of 0 still produces a message.
        /// </summary>
        public string GetCapitalMessage(string strType, int nCode)
        {
            string logInfo = "";
            if (nCode != 0)
            {
                logInfo = "【" + m_pSKCenter.SKCenterLib_GetLastLogInfo() + "】";
            }
            string message = "【" + strType + "】【" + m_pSKCenter.SKCenterLib_GetReturnCodeMessage(nCode) + "】" + logInfo;
            if (OnMessageReply != null) OnMessageReply(this, message);
            return message;
        }

        /// <summary>
        /// Needs CapitalLogin first, because the certificate is read by the saved login id. The
        /// initialise result is only reported; the certificate read decides the return value, and
        /// both 0 and 2005 count as success.
        /// </summary>
        public bool OrderInit()
        {
            nCode = m_pSKOrder.SKOrderLib_Initialize();  //  下單物件初始化<SKOrderMessage會被呼叫>
            GetCapitalMessage("下單物件初始化", nCode);

            nCode = m_pSKOrder.ReadCertByID(CapitalLoginId);  //  讀取下單憑證
            if (nCode != 0 && nCode != 2005)
            {
                GetCapitalMessage("讀取憑證", nCode);
                return false;

            }
            else
            {
                // The rights query runs only once an account is set, and it is still subject to
                // the 60-minute throttle.
                if (UserFutureAcct != "")
                {
                    GetFutureRights();
                }
                ReplyConn();
                return true;
            }
        }

        public void GetUserAccount()
        {
            nCode = m_pSKOrder.GetUserAccount();  //  取得下單帳號
            GetCapitalMessage("取得下單帳號", nCode);
        }

        /// <summary>
        /// Returns false without any request when the last query was within 60 minutes. Otherwise
        /// it stamps the time, sends the request and returns true even if the library returned an
        /// error, since the data itself arrives through m_pSKOrder_OnFutureRights.
        /// </summary>
        public bool GetFutureRights()
        {
            if (DateUtil.DateDiff(DateDiffCompareTypeEnum.Minute, GetFutureRightsTime, DateTime.Now) <= 60)
            {
                return false;
            }
            GetFutureRightsTime = DateTime.Now;
            nCode = m_pSKOrder.GetFutureRights(CapitalLoginId, UserFutureAcct, 1);
            GetCapitalMessage("取得期貨權益數", nCode);
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void CancelRequestQuote(string Symbols)
        {
            // Unlike CancelQuote, this requires IsConnected to be exactly 1.
            if (m_SKQuoteLib.SKQuoteLib_IsConnected() == 1)  // 報價連線狀態
            {
                nCode = m_SKQuoteLib.SKQuoteLib_CancelRequestStocks(Symbols);  //  取消訂閱國內報價
                GetCapitalMessage("取消訂閱報價: " + Symbols, nCode);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void CancelRequestBest5(string Symbols)
        {
            // Cancels each comma-separated symbol in order. The first failure reports its code and
            // stops: for A,B,C failing at B, A is already cancelled and C stays subscribed.
            string[] arr = Symbols.Split(',');
            for (int i = 0; i < arr.Length; ++i)
            {
                nCode = m_SKQuoteLib.SKQuoteLib_CancelRequestTicks(arr[i]);
                if (nCode != 0)
                {
                    GetCapitalMessage("取消訂閱 Best5", nCode);
                    return;
                }
            }
            // Reached only when every cancel returned 0, so one message lists all the symbols.
            GetCapitalMessage("取消訂閱 Best5: " + Symbols, nCode);
        }

        /// <summary>
        /// Maps the text arguments onto FUTUREORDER codes: Buy 0, Sell 1; ROD 0, IOC 1; New 0,
        /// Close 1, Auto 2. Day trade and reserved are fixed at 0, and a value matching none of
        /// these leaves that field as the new FUTUREORDER had it.
        /// </summary>
        public int SendFutureEntrust(ref string orderNo, TradeCommTypeEnum CommType, string SymbolCode, string BuySell, string EntrustPrice, int Qty, string EntrustType, string EntrustNewClose)
        {
            FUTUREORDER FutureOrder = new FUTUREORDER();
            FutureOrder.bstrFullAccount = UserFutureAcct;
            FutureOrder.bstrPrice = EntrustPrice;
            FutureOrder.bstrStockNo = SymbolCode;
            FutureOrder.nQty = Qty;

            if (BuySell == TradeBuySellEnum.Buy.ToString())
                FutureOrder.sBuySell = 0;
            else if (BuySell == TradeBuySellEnum.Sell.ToString())
                FutureOrder.sBuySell = 1;

            FutureOrder.sDayTrade = 0;  // 是否當沖(0:否 、1:是)

            if (EntrustType == "ROD")
                FutureOrder.sTradeType = 0;
            else if (EntrustType == "IOC")
                FutureOrder.sTradeType = 1;

            if (EntrustNewClose == "New")  // New
                FutureOrder.sNewClose = 0;
            else if (EntrustNewClose == "Close")  // Close
                FutureOrder.sNewClose = 1;
            else if (EntrustNewClose == "Auto") // Auto
                FutureOrder.sNewClose  = 2;

            FutureOrder.sReserved = 0;  // 預約單否(0:否 、1:是)

            // Future and Option use different library calls with the same order record, and the
            // order number comes back through orderNo.
            if (CommType == TradeCommTypeEnum.Future)
            {
                nCode = m_pSKOrder.SendFutureOrder(CapitalLoginId, false, ref FutureOrder, out orderNo);
            }
            else if (CommType == TradeCommTypeEnum.Option)
            {
                nCode = m_pSKOrder.SendOptionOrder(CapitalLoginId, false, ref FutureOrder, out orderNo);
            }
            if (nCode != 0)
            {
                string Params = $"{CommType} / {SymbolCode} / {EntrustPrice} / {Qty} / {BuySell} / {EntrustType} / {EntrustNewClose}";
                // The failure notice includes whatever the library wrote to orderNo.
                if (OnMessageReply != null) OnMessageReply(this, $"nCode={nCode} 群益委託失敗 [{Params}]: {orderNo}");
            }

            return nCode;
        }

        /// <summary>
        /// Builds a two-leg option order with a separate buy/sell code for each leg; isAsync is
        /// passed straight to SendDuplexOrder, and its return code is handed back unchanged.
        /// </summary>
        public int SendOptionDuplex(bool isAsync, ref string orderNo, string SymbolCode, string SymbolCode2, string BuySell, string BuySell2, string EntrustPrice, int Qty, string BuySellName, string EntrustType, string EntrustNewClose)
        {
            FUTUREORDER FutureOrder = new FUTUREORDER();
            FutureOrder.bstrFullAccount = UserFutureAcct;
            FutureOrder.bstrPrice = EntrustPrice;
            FutureOrder.bstrStockNo = SymbolCode;
            FutureOrder.bstrStockNo2 = SymbolCode2;
            FutureOrder.nQty = Qty;

            if (BuySell == TradeBuySellEnum.Buy.ToString())
                FutureOrder.sBuySell = 0;
            else if (BuySell == TradeBuySellEnum.Sell.ToString())
                FutureOrder.sBuySell = 1;

            if (BuySell2 == TradeBuySellEnum.Buy.ToString())
                FutureOrder.sBuySell2 = 0;
            else if (BuySell2 == TradeBuySellEnum.Sell.ToString())
                FutureOrder.sBuySell2 = 1;

            // Presetting 1 means an EntrustType other than ROD or IOC still sends the IOC code.
            FutureOrder.sTradeType = 1;
            if (EntrustType == "ROD")
                FutureOrder.sTradeType = 0;
            else if (EntrustType == "IOC")
                FutureOrder.sTradeType = 1;

            if (EntrustNewClose == "New")  // New
                FutureOrder.sNewClose = 0;
            else if (EntrustNewClose == "Close")  // Close
                FutureOrder.sNewClose = 1;
            else if (EntrustNewClose == "Auto") // Auto
                FutureOrder.sNewClose = 2;

            nCode = m_pSKOrder.SendDuplexOrder(CapitalLoginId, isAsync, ref FutureOrder, out orderNo);
            if (nCode != 0)
            {
                // BuySellName appears only in this failure notice; the order itself uses the two
                // leg codes.
                string Params = $"{SymbolCode} / {SymbolCode2} / {EntrustPrice} / {BuySellName} / {EntrustType} / {EntrustNewClose}";
                if (OnMessageReply != null) OnMessageReply(this, $"nCode={nCode} 選擇權複式單委託錯誤 [{Params}]: {orderNo}");
            }

            return nCode;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null or empty order number before calling the
        /// library.
        /// </summary>
        public int CancelOrderBySeqNo(string orderNo)
        {
            if (String.IsNullOrEmpty(orderNo))
            {
                throw new ArgumentNullException(nameof(orderNo));
            }
            else
            {
                string strMessage = "";

                nCode = m_pSKOrder.CancelOrderBySeqNo(CapitalLoginId, false, UserFutureAcct, orderNo, out strMessage);
                // 判斷成功失敗
                if (nCode != 0 && nCode != 4)  // nCode == 4 已刪除
                {
                    if (OnMessageReply != null) OnMessageReply(this, $"nCode={nCode} 取消委託單 [{orderNo}]: {strMessage}");
                    if (strMessage.IndexOf("[071]") > -1)  // 代號{0}兌換<{1}>失敗
                    {
                        // Closes and then reopens the reply link for this login id; the cancel
                        // itself is not retried, and its code is still returned.
                        ReplyClose();
                        ReplyConn();
                    }
                }
                return nCode;
            }
        }

        public void ReplyConn()
        {
            nCode = m_pSKReply.SKReplyLib_ConnectByID(CapitalLoginId);
            GetCapitalMessage("回報連線", nCode);
        }

        public void ReplyClose()
        {
            // Trims the saved login id here, while ReplyConn passes it as stored.
            nCode = m_pSKReply.SKReplyLib_SolaceCloseByID(CapitalLoginId.Trim());
            GetCapitalMessage("中斷回報", nCode);
        }

        /// <summary>
        /// Drops the references to all four library objects; the handlers hooked in the constructor
        /// are not removed.
        /// </summary>
        public void Close()
        {
            m_pSKReply = null;
            m_SKQuoteLib = null;
            m_pSKCenter = null;
            m_pSKOrder = null;
        }

        private void m_pSKReply_OnAnnouncement(string strUserID, string bstrMessage, out short nConfirmCode)
        {
            nConfirmCode = -1;  // -1不顯示，0顯示
        }

        /// <summary>
        /// Forwards the completion notice only for the id this instance logged in with.
        /// </summary>
        private void m_pSKReply_OnComplete(string strUserID)
        {
            if (strUserID == CapitalLoginId)
            {
                if (OnMessageReply != null) OnMessageReply(this, "交易記錄回補完成");
            }
        }

        /// <summary>
        /// Parses each comma-separated rights record. Records starting with ## are skipped, and a
        /// record is used only if it has exactly 41 fields, field 25 is NTD and field 40 equals
        /// UserFutureAcct. Fields 19 and 31 become Equity and AbleAmt, divided by 100 when field 19
        /// begins with +: for example, +1234567 gives 12345.67, which Convert.ToInt32 rounds to
        /// 12346.
        /// </summary>
        private void m_pSKOrder_OnFutureRights(string bstrData)
        {
            try
            {
                if (bstrData.Substring(0, 2) != "##")
                {
                    string[] sl = bstrData.Split(',');
                    if (sl.Length == 41 && sl[25] == "NTD" && sl[40] == UserFutureAcct)
                    {
                        int Ratio = 1;
                        if (sl[19].Substring(0, 1) == "+") // 小台指
                        {
                            Ratio = 100;
                        }
                        FutureRightsModel rights = new();
                        rights.Equity = Convert.ToInt32(Convert.ToDouble(sl[19]) / Ratio);
                        rights.AbleAmt = Convert.ToInt32(Convert.ToDouble(sl[31]) / Ratio);
                        if (OnFutureRights != null) OnFutureRights(this, rights);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse failure is reported here instead of leaving the callback, including a
                // record shorter than two characters or a field that is not numeric.
                if (OnMessageReply != null) OnMessageReply(this, "權益數回傳發生錯誤：" + ex.Message);
            }
        }
    }
}
