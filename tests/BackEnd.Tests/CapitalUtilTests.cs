using CapitalSocket;
using CapitalSocket.Models;
using HungwinLibrary.Model;

namespace BackEnd.Tests;

/// <summary>
/// CapitalUtil over the SKCOMLib stand-in. One class, so its tests run one at a time and the
/// stand-in's last log line is the test's own.
/// </summary>
public class CapitalUtilTests
{
    /// <summary>
    /// Collects messages from every util a test hooks up, including the extra ones some tests
    /// create, so replies.Last() is the newest message from whichever util spoke last.
    /// </summary>
    private readonly List<string> replies = new();
    /// <summary>
    /// Each rights record raised; the OrderInit and GetFutureRights tests count these.
    /// </summary>
    private readonly List<FutureRightsModel> rights = new();

    /// <summary>
    /// The account is set before login; "F0001" then shows up in the order log lines, while an
    /// empty account makes OrderInit skip the rights request.
    /// </summary>
    private CapitalUtil LoggedIn(string account = "")
    {
        var util = new CapitalUtil { UserFutureAcct = account };
        util.OnMessageReply += (_, message) => replies.Add(message);
        util.OnFutureRights += (_, model) => rights.Add(model);
        Assert.True(util.CapitalLogin("A123456789", "pwd"));
        return util;
    }

    private static string LastLog(CapitalUtil util) => util.m_pSKCenter.SKCenterLib_GetLastLogInfo();

    [Fact]
    public void CapitalLogin_SucceedsOrReportsTheCode()
    {
        LoggedIn();
        Assert.Equal("群益登入成功", replies.Last());

        var util = new CapitalUtil();
        util.OnMessageReply += (_, message) => replies.Add(message);
        // An empty password fails: the call returns false and the reply names the blank
        // credentials, followed by the logged Login call and its code 9001.
        Assert.False(util.CapitalLogin("A123456789", ""));
        Assert.StartsWith("【登入】【帳號或密碼空白】【Login A123456789 => 9001】", replies.Last());
    }

    [Fact]
    public void RequestTickBest5_GivesPagesInOrderAndAfreshPerConnection()
    {
        var util = LoggedIn();
        util.ConnQuote();
        var pages = new List<short>();
        foreach (var symbol in new[] { "TXFA4", "MXFA4", "TXFA4" })
        {
            util.RequestTickBest5(symbol);
            pages.Add(util.TickPage);
        }
        // New symbols take the next page, 0 then 1; asking for TXFA4 again gives 0, the page it
        // had, and the log shows that request as page 0.
        Assert.Equal(new short[] { 0, 1, 0 }, pages);
        Assert.Equal("RequestTicks 0 TXFA4 => 0", LastLog(util));

        util.CancelQuote();
        // After CancelQuote and a fresh ConnQuote, MXFA4 starts over at page 0 instead of its old
        // 1, and each ConnQuote raised one success reply, hence two.
        util.ConnQuote();
        util.RequestTickBest5("MXFA4");
        Assert.Equal(0, util.TickPage);
        Assert.Equal(2, replies.Count(r => r.StartsWith("【國內報價連線】【SK_SUCCESS】")));
    }

    [Fact]
    public void GetStockByNoLONG_FillsOnlyARequestedSymbol()
    {
        var util = LoggedIn();
        util.ConnQuote();
        util.RequestQuote("MXFL6");
        var stock = new SKCOMLib.SKSTOCKLONG();
        // Only a symbol passed to RequestQuote is filled: MXFL6 returns 0 with its number in the
        // struct, while TXFL6 returns non-zero and raises a not-subscribed reply.
        Assert.Equal(0, util.GetStockByNoLONG("MXFL6", ref stock));
        Assert.Equal("MXFL6", stock.bstrStockNo);

        var unknown = new SKCOMLib.SKSTOCKLONG();
        Assert.NotEqual(0, util.GetStockByNoLONG("TXFL6", ref unknown));
        Assert.StartsWith("【訂閱商品報價 [TXFL6]】【商品未訂閱】", replies.Last());
    }

    [Fact]
    public void GetStrikePrices_SendsOneRequestWithinTenSeconds()
    {
        var util = LoggedIn();
        util.ConnQuote();
        util.GetStrikePrices();
        // Two calls in a row raise a single reply, so the second falls inside the ten-second
        // window and sends nothing.
        util.GetStrikePrices();
        Assert.Single(replies, r => r.StartsWith("【取得選擇權商品列表】"));
    }

    [Fact]
    public void RequestKline_SendsTheDayAsYyyyMMdd()
    {
        var util = LoggedIn();
        util.ConnQuote();
        // The time 13:45 is dropped: the day goes in as 20240105 for both ends of the range.
        util.RequestKline("TXFA4", new DateTime(2024, 1, 5, 13, 45, 0));
        Assert.Equal("RequestKLineAMByDate TXFA4 20240105-20240105 1 => 0", LastLog(util));

        util.CancelQuote();
        // With the quote connection cancelled the request fails with 9003, and the reply carries
        // the symbol, the day and the logged call.
        util.RequestKline("TXFA4", new DateTime(2024, 1, 5));
        Assert.Equal("【取得 1 分鐘 kline [TXFA4/20240105]】【報價未連線】【RequestKLineAMByDate TXFA4 20240105-20240105 1 => 9003】", replies.Last());
    }

    [Fact]
    public void CancelRequestBest5_StopsAtTheFirstFailure()
    {
        var util = LoggedIn();
        util.ConnQuote();
        util.RequestTickBest5("A");
        // A and C are subscribed; B never is.
        util.RequestTickBest5("C");

        // Cancelling "A,B,C" stops at B with a not-subscribed reply, so C stays subscribed and
        // cancelling it alone succeeds afterwards.
        util.CancelRequestBest5("A,B,C");
        Assert.StartsWith("【取消訂閱 Best5】【商品未訂閱】", replies.Last());

        util.CancelRequestBest5("C");
        Assert.Equal("【取消訂閱 Best5: C】【SK_SUCCESS】", replies.Last());
    }

    [Fact]
    public void OrderInit_ReadsTheCertificateFetchesRightsForAnAccountAndOpensReplies()
    {
        var util = LoggedIn();
        // With no account OrderInit still succeeds and finishes the trade-record backfill, but it
        // asks for no rights and raises none.
        Assert.True(util.OrderInit());
        Assert.Contains("交易記錄回補完成", replies);
        Assert.DoesNotContain(replies, r => r.StartsWith("【取得期貨權益數】"));
        Assert.Empty(rights);

        replies.Clear();
        // With an account it fetches rights once and opens the reply connection last; a util that
        // never logged in fails.
        Assert.True(LoggedIn("F0001").OrderInit());
        Assert.Contains(replies, r => r.StartsWith("【取得期貨權益數】【SK_SUCCESS】"));
        Assert.Single(rights);
        Assert.Equal("【回報連線】【SK_SUCCESS】", replies.Last());

        var notLoggedIn = new CapitalUtil();
        Assert.False(notLoggedIn.OrderInit());
    }

    [Fact]
    public void SendFutureEntrust_MapsTheOrderAndReturnsItsNumber()
    {
        var util = LoggedIn("F0001");
        string orderNo = "";

        // Mapping traced through the log lines: Buy gives 0 and Sell 1; ROD gives TradeType 0 and
        // IOC 1; New gives 0, Close 1 and Auto 2; Option goes through SendOptionOrder. Order
        // numbers count up per util: 000001, 000002, 000003.
        Assert.Equal(0, util.SendFutureEntrust(ref orderNo, TradeCommTypeEnum.Future, "TXFA4", "Buy", "17000", 1, "ROD", "New"));
        Assert.Equal("000001", orderNo);
        Assert.Equal("SendFutureOrder F0001 TXFA4/ BuySell=0/0 TradeType=0 NewClose=0 1@17000 No=000001 => 0", LastLog(util));

        Assert.Equal(0, util.SendFutureEntrust(ref orderNo, TradeCommTypeEnum.Option, "TX17000A4", "Sell", "85", 2, "IOC", "Close"));
        Assert.Equal("SendOptionOrder F0001 TX17000A4/ BuySell=1/0 TradeType=1 NewClose=1 2@85 No=000002 => 0", LastLog(util));

        Assert.Equal(0, util.SendFutureEntrust(ref orderNo, TradeCommTypeEnum.Future, "TXFA4", "Sell", "17010", 1, "ROD", "Auto"));
        Assert.Equal("SendFutureOrder F0001 TXFA4/ BuySell=1/0 TradeType=0 NewClose=2 1@17010 No=000003 => 0", LastLog(util));

        // Zero lots is refused with 9006, and the reply lists the arguments and the lot-count
        // error.
        Assert.Equal(9006, util.SendFutureEntrust(ref orderNo, TradeCommTypeEnum.Future, "TXFA4", "Buy", "17000", 0, "ROD", "New"));
        Assert.Equal("nCode=9006 群益委託失敗 [Future / TXFA4 / 17000 / 0 / Buy / ROD / New]: 委託口數錯誤", replies.Last());
    }

    [Fact]
    public void SendOptionDuplex_MapsBothLegsOrReportsTheRefusal()
    {
        var util = LoggedIn("F0001");
        string orderNo = "";

        // The legs map as Buy 0 and Sell 1; the trade type "XYZ" still logs TradeType=1, and the
        // order goes through.
        Assert.Equal(0, util.SendOptionDuplex(false, ref orderNo, "TX17000A4", "TX17100A4", "Buy", "Sell", "30", 1, "買賣", "XYZ", "New"));
        Assert.Equal("SendDuplexOrder F0001 TX17000A4/TX17100A4 BuySell=0/1 TradeType=1 NewClose=0 1@30 No=000001 => 0", LastLog(util));

        // A non-numeric price "abc" is refused with 9006 and a price-error reply.
        Assert.Equal(9006, util.SendOptionDuplex(false, ref orderNo, "TX17000A4", "TX17100A4", "Sell", "Buy", "abc", 1, "賣買", "ROD", "Close"));
        Assert.Equal("nCode=9006 選擇權複式單委託錯誤 [TX17000A4 / TX17100A4 / abc / 賣買 / ROD / Close]: 委託價格錯誤", replies.Last());
    }

    [Fact]
    public void CancelOrderBySeqNo_RejectsEmptyThenCancelsOnce()
    {
        var util = LoggedIn("F0001");
        string orderNo = "";
        util.SendFutureEntrust(ref orderNo, TradeCommTypeEnum.Future, "TXFA4", "Buy", "17000", 1, "ROD", "New");

        // An empty number throws before any call. The first cancel returns 0, a second cancel of
        // the same order returns 4, and a number never issued returns 9007 with a failure reply.
        Assert.Throws<ArgumentNullException>(() => util.CancelOrderBySeqNo(""));
        Assert.Equal(0, util.CancelOrderBySeqNo(orderNo));
        Assert.Equal(4, util.CancelOrderBySeqNo(orderNo));
        Assert.Equal(9007, util.CancelOrderBySeqNo("999999"));
        Assert.Equal("nCode=9007 取消委託單 [999999]: 刪單失敗 999999", replies.Last());
    }

    [Fact]
    public void GetFutureRights_RaisesTheRecordOncePerHour()
    {
        var util = LoggedIn("F0001");
        // The second call within the hour returns false and raises no record, so rights ends up
        // with one record from F0001 and one from F0002.
        Assert.True(util.GetFutureRights());
        Assert.False(util.GetFutureRights());

        // After a mini-TAIEX order the record comes in hundredths with a leading "+".
        var mini = LoggedIn("F0002");
        string orderNo = "";
        mini.SendFutureEntrust(ref orderNo, TradeCommTypeEnum.Future, "MXFA4", "Buy", "17000", 2, "ROD", "New");
        Assert.True(mini.GetFutureRights());

        // The mini record parses to 1000000 equity and 800000 available after the two-lot order,
        // and no parse-error reply appears.
        Assert.Equal(new[] { (1000000, 1000000), (1000000, 800000) }, rights.Select(r => (r.Equity, r.AbleAmt)));
        Assert.DoesNotContain(replies, r => r.StartsWith("權益數回傳發生錯誤"));
    }
}
