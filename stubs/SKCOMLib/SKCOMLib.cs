// Stand-in for the broker's COM library (SKCOMLib): its center, quote, order and reply objects need
// the broker's Windows install, certificate and servers, which these machines lack. It keeps in
// memory the state the calls imply: the quote connection and its subscriptions, orders with
// sequence numbers, and each account's rights. The codes from 9001 up are this stand-in's own.
namespace SKCOMLib
{
    internal static class StandIn
    {
        public const int Success = 0;
        public const int AlreadyCancelled = 4;
        public const int LoginEmpty = 9001;
        public const int NoLoginId = 9002;
        public const int NotConnected = 9003;
        public const int NotSubscribed = 9004;
        public const int BadDate = 9005;
        public const int OrderRefused = 9006;
        public const int OrderUnknown = 9007;

        /// <summary>The last call and its code, as the library's log keeps it.</summary>
        public static string LastLogInfo = "";

        public static int Log(string call, int code)
        {
            LastLogInfo = call + " => " + code;
            return code;
        }
    }

    public class SKCenterLib
    {
        private static readonly Dictionary<int, string> codeMessages = new Dictionary<int, string>
        {
            { StandIn.Success, "SK_SUCCESS" },
            { StandIn.AlreadyCancelled, "委託已刪除" },
            { StandIn.LoginEmpty, "帳號或密碼空白" },
            { StandIn.NoLoginId, "登入帳號空白" },
            { StandIn.NotConnected, "報價未連線" },
            { StandIn.NotSubscribed, "商品未訂閱" },
            { StandIn.BadDate, "日期格式錯誤" },
            { StandIn.OrderRefused, "委託資料錯誤" },
            { StandIn.OrderUnknown, "查無委託" },
        };

        public int SKCenterLib_SetAuthority(int authorityFlag)
        {
            return StandIn.Log("SetAuthority " + authorityFlag, StandIn.Success);
        }

        public int SKCenterLib_Login(string loginId, string password)
        {
            // In this stub any non-empty id and password log in, whereas the broker's library
            // checks them against its servers.
            return StandIn.Log("Login " + loginId, loginId == "" || password == "" ? StandIn.LoginEmpty : StandIn.Success);
        }

        public string SKCenterLib_GetLastLogInfo()
        {
            return StandIn.LastLogInfo;
        }

        public string SKCenterLib_GetReturnCodeMessage(int code)
        {
            return codeMessages.TryGetValue(code, out string message) ? message : "未知代碼 " + code;
        }
    }

    public class SKQuoteLib
    {
        private int connected;
        private readonly List<string> stocks = new List<string>();
        private readonly Dictionary<string, short> ticks = new Dictionary<string, short>();

        public int SKQuoteLib_IsConnected()
        {
            return connected;
        }

        public int SKQuoteLib_EnterMonitorLONG()
        {
            connected = 1;
            return StandIn.Log("EnterMonitorLONG", StandIn.Success);
        }

        /// <summary>Drops the connection with every subscription.</summary>
        public int SKQuoteLib_LeaveMonitor()
        {
            connected = 0;
            stocks.Clear();
            ticks.Clear();
            return StandIn.Log("LeaveMonitor", StandIn.Success);
        }

        public int SKQuoteLib_GetStrikePrices()
        {
            return StandIn.Log("GetStrikePrices", connected == 1 ? StandIn.Success : StandIn.NotConnected);
        }

        public int SKQuoteLib_GetStockByNoLONG(string stockNo, ref SKSTOCKLONG stock)
        {
            int index = stocks.IndexOf(stockNo);
            if (index > -1)
            {
                stock.nStockIdx = index;
                stock.bstrStockNo = stockNo;
            }
            return StandIn.Log("GetStockByNoLONG " + stockNo, index > -1 ? StandIn.Success : StandIn.NotSubscribed);
        }

        /// <summary>Subscribes each symbol of the comma-separated list.</summary>
        public int SKQuoteLib_RequestStocks(ref short page, string stockNos)
        {
            if (connected == 1)
            {
                stocks.AddRange(stockNos.Split(',').Where(stockNo => !stocks.Contains(stockNo)));
            }
            return StandIn.Log($"RequestStocks {page} {stockNos}", connected == 1 ? StandIn.Success : StandIn.NotConnected);
        }

        public int SKQuoteLib_RequestTicks(ref short page, string stockNo)
        {
            if (connected == 1)
            {
                ticks[stockNo] = page;
            }
            return StandIn.Log($"RequestTicks {page} {stockNo}", connected == 1 ? StandIn.Success : StandIn.NotConnected);
        }

        public int SKQuoteLib_RequestKLineAMByDate(string stockNo, short kLineType, short outType, short tradeSession, string startDate, string endDate, short minuteNumber)
        {
            bool datesValid = DateTime.TryParseExact(startDate, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out _)
                && DateTime.TryParseExact(endDate, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out _);
            int code = connected == 0 ? StandIn.NotConnected : datesValid ? StandIn.Success : StandIn.BadDate;
            return StandIn.Log($"RequestKLineAMByDate {stockNo} {startDate}-{endDate} {minuteNumber}", code);
        }

        public int SKQuoteLib_CancelRequestStocks(string stockNos)
        {
            stocks.RemoveAll(stockNo => stockNos.Split(',').Contains(stockNo));
            return StandIn.Log("CancelRequestStocks " + stockNos, StandIn.Success);
        }

        public int SKQuoteLib_CancelRequestTicks(string stockNo)
        {
            return StandIn.Log("CancelRequestTicks " + stockNo, ticks.Remove(stockNo) ? StandIn.Success : StandIn.NotSubscribed);
        }
    }

    public class SKOrderLib
    {
        /// <summary>Every account opens with this equity; each open lot holds MarginPerLot of it.</summary>
        private const int OpeningEquity = 1000000;
        private const int MarginPerLot = 100000;

        private class Order
        {
            public string SeqNo = "";
            public string Account = "";
            public string StockNo = "";
            public int Qty;
            public bool Cancelled;
        }

        private readonly List<Order> orders = new List<Order>();

        public event _ISKOrderLibEvents_OnFutureRightsEventHandler OnFutureRights;

        public int SKOrderLib_Initialize()
        {
            return StandIn.Log("SKOrderLib_Initialize", StandIn.Success);
        }

        public int ReadCertByID(string loginId)
        {
            return StandIn.Log("ReadCertByID " + loginId, loginId == "" ? StandIn.NoLoginId : StandIn.Success);
        }

        public int GetUserAccount()
        {
            return StandIn.Log("GetUserAccount", StandIn.Success);
        }

        /// <summary>
        /// Raises one 41-field NTD record for the account (equity in field 19, available amount in
        /// 31, account in 40), then the closing "##" line. After a mini-TAIEX (MXF) order the
        /// amounts come signed and in hundredths.
        /// </summary>
        public int GetFutureRights(string loginId, string account, short coinType)
        {
            if (loginId == "")
            {
                return StandIn.Log("GetFutureRights", StandIn.NoLoginId);
            }
            List<Order> open = orders.Where(order => order.Account == account && !order.Cancelled).ToList();
            bool mini = open.Any(order => order.StockNo.StartsWith("MXF"));
            string[] fields = Enumerable.Repeat("0", 41).ToArray();
            fields[19] = mini ? "+" + OpeningEquity * 100L : OpeningEquity.ToString();
            fields[25] = "NTD";
            int ableAmt = OpeningEquity - open.Sum(order => order.Qty) * MarginPerLot;
            fields[31] = mini ? (ableAmt * 100L).ToString() : ableAmt.ToString();
            fields[40] = account;
            OnFutureRights?.Invoke(string.Join(",", fields));
            OnFutureRights?.Invoke("##");
            return StandIn.Log("GetFutureRights " + account, StandIn.Success);
        }

        public int SendFutureOrder(string loginId, bool isAsync, ref FUTUREORDER order, out string message)
        {
            return Place("SendFutureOrder", loginId, order, false, out message);
        }

        public int SendOptionOrder(string loginId, bool isAsync, ref FUTUREORDER order, out string message)
        {
            return Place("SendOptionOrder", loginId, order, false, out message);
        }

        public int SendDuplexOrder(string loginId, bool isAsync, ref FUTUREORDER order, out string message)
        {
            return Place("SendDuplexOrder", loginId, order, true, out message);
        }

        /// <summary>
        /// On success message is the order's sequence number; on refusal it is the reason.
        /// </summary>
        private int Place(string call, string loginId, FUTUREORDER order, bool duplex, out string message)
        {
            string detail = $"{call} {order.bstrFullAccount} {order.bstrStockNo}/{order.bstrStockNo2} BuySell={order.sBuySell}/{order.sBuySell2} TradeType={order.sTradeType} NewClose={order.sNewClose} {order.nQty}@{order.bstrPrice}";
            message = loginId == "" ? "登入帳號空白"
                : string.IsNullOrEmpty(order.bstrFullAccount) ? "期貨帳號空白"
                : string.IsNullOrEmpty(order.bstrStockNo) || (duplex && string.IsNullOrEmpty(order.bstrStockNo2)) ? "商品代碼空白"
                : order.nQty <= 0 ? "委託口數錯誤"
                : !double.TryParse(order.bstrPrice, out double price) || price <= 0 ? "委託價格錯誤"
                : "";
            if (message != "")
            {
                return StandIn.Log(detail + " " + message, StandIn.OrderRefused);
            }
            message = (orders.Count + 1).ToString("D6");
            orders.Add(new Order { SeqNo = message, Account = order.bstrFullAccount, StockNo = order.bstrStockNo, Qty = order.nQty });
            return StandIn.Log(detail + " No=" + message, StandIn.Success);
        }

        public int CancelOrderBySeqNo(string loginId, bool isAsync, string account, string seqNo, out string message)
        {
            Order order = orders.FirstOrDefault(item => item.SeqNo == seqNo && item.Account == account);
            int code = order == null ? StandIn.OrderUnknown : order.Cancelled ? StandIn.AlreadyCancelled : StandIn.Success;
            message = code == StandIn.Success ? "刪單成功 " + seqNo : "刪單失敗 " + seqNo;
            if (order != null)
            {
                order.Cancelled = true;
            }
            return StandIn.Log("CancelOrderBySeqNo " + seqNo, code);
        }
    }

    public class SKReplyLib
    {
        public event _ISKReplyLibEvents_OnCompleteEventHandler OnComplete;
        public event _ISKReplyLibEvents_OnReplyMessageEventHandler OnReplyMessage;

        /// <summary>Announces the connection, then reports the trade records replayed.</summary>
        public int SKReplyLib_ConnectByID(string loginId)
        {
            if (loginId == "")
            {
                return StandIn.Log("ConnectByID", StandIn.NoLoginId);
            }
            OnReplyMessage?.Invoke(loginId, "回報連線 " + loginId, out short confirmCode);
            OnComplete?.Invoke(loginId);
            return StandIn.Log("ConnectByID " + loginId, StandIn.Success);
        }

        public int SKReplyLib_SolaceCloseByID(string loginId)
        {
            return StandIn.Log("SolaceCloseByID " + loginId, StandIn.Success);
        }
    }
}
