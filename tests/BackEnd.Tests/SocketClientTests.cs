/*
 * Exercises the quote and trade socket clients over real loopback TCP connections. Most tests link
 * clients to an in-process StubHub. One client then sends packets carrying another client's socket
 * id, and the test checks that the receiver raises the matching event. Next turns the first raise
 * of an event into a Task, and every await is bounded by Wait. Other tests drive the client from a
 * raw TcpListener to control byte boundaries and failed connects, or call the packet converters
 * directly.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using CapitalSocket;
using CapitalSocket.Models;
using CapitalSocket.Models.QuoteModel;
using CapitalSocket.PacketItem;
using HungwinLibrary.Model;
using HungwinLibrary.Network;
using OptionSmartTrade.Shared.Model.PacketItem;
using OptionSmartTrade.Shared.Model.Table;
using OptionSmartTrade.Shared.Socket;
using StubServer;

namespace BackEnd.Tests;

public class SocketClientTests : IDisposable
{
    /// <summary>
    /// WaitAsync throws a TimeoutException after this span, so a missing event fails the test
    /// instead of hanging it.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private readonly StubHub hub = new(0);

    /// <summary>
    /// xUnit builds a new instance for every test and calls Dispose after it, so each test gets its
    /// own hub.
    /// </summary>
    public void Dispose() => hub.Stop();

    /// <summary>The next value the event raises.</summary>
    private static Task<T> Next<T>(Action<EventHandler<T>> subscribe)
    {
        // RunContinuationsAsynchronously keeps the awaiting test code off the thread that raised
        // the event.
        var raised = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        // TrySetResult keeps only the first value; later raises are ignored, although the handler
        // stays attached.
        subscribe((_, value) => raised.TrySetResult(value));
        return raised.Task;
    }

    private async Task<QuoteTcpClientUtil> ConnectQuote(string userId, int port)
    {
        var client = new QuoteTcpClientUtil(userId);
        // Subscribing before Connect ensures the connect event cannot fire unobserved. The lambda
        // adapts the event's handler to the EventHandler<EventArgs> that Next expects.
        var connected = Next<EventArgs>(h => client.OnServerConnect += (s, e) => h(s, e));
        Assert.True(client.Connect("127.0.0.1", port));
        await connected.WaitAsync(Wait);
        return client;
    }

    /// <summary>
    /// Always targets the hub. The trade client exposes its id as ID, where the quote client uses
    /// SocketId.
    /// </summary>
    private async Task<OstTcpClientUtil> ConnectOst(string userId)
    {
        var client = new OstTcpClientUtil(userId);
        var connected = Next<EventArgs>(h => client.OnServerConnect += (s, e) => h(s, e));
        Assert.True(client.Connect("127.0.0.1", hub.Port));
        await connected.WaitAsync(Wait);
        return client;
    }

    [Fact]
    public async Task QuoteClient_ConnectsAndTakesTheHubsClientInfo()
    {
        var client = await ConnectQuote("userA", hub.Port);

        Assert.Equal("127.0.0.1", client.clientInfo.SourceIp);
        Assert.Equal(1, client.clientInfo.ConnQty);
        Assert.Equal(client.SocketId, client.clientInfo.SocketId);
        Assert.Equal("userA", client.clientInfo.UserId);

        // The handler is attached before Disconnect so the disconnect event is not missed.
        var disconnected = Next<EventArgs>(h => client.OnServerDisconnect += (s, e) => h(s, e));
        client.Disconnect();
        await disconnected.WaitAsync(Wait);
        Assert.False(client.isTcpListen);
    }

    [Fact]
    public async Task QuoteClient_RaisesEachPacketAddressedToIt()
    {
        var client = await ConnectQuote("userA", hub.Port);
        var sender = await ConnectQuote("userB", hub.Port);
        string id = client.SocketId;
        // All eight subscriptions are in place before any packet is sent.
        var quote = Next<QuotePacket>(h => client.OnQuoteUpdate += h);
        var tick = Next<TickPacket>(h => client.OnTickUpdate += h);
        var best5 = Next<Best5Packet>(h => client.OnBest5Update += h);
        var symbols = Next<RespOptionSymbolPacket>(h => client.OnRespOptionSymbol += h);
        var trade = Next<TradePacket>(h => client.OnTradeReply += h);
        var message = Next<ActionMessagePacket>(h => client.OnMessageReply += h);
        var margin = Next<MarginPacket>(h => client.OnMarginReply += h);
        var kline = Next<RespKlinePacket>(h => client.OnKlineResp += h);

        // Each packet carries the receiving client's SocketId, and the test relies on the hub
        // delivering it to that client rather than back to the sender.
        sender.SendTCP(new QuotePacket { SocketId = id, Symbol = "TXFA4", Close = 17012, TotalQty = 3456 });
        sender.SendTCP(new TickPacket { SocketId = id, Symbol = "TXFA4", Qty = 3, InOut = InOutPlateEnum.Out });
        sender.SendTCP(new Best5Packet { SocketId = id, Symbol = "TXFA4", Bid1Price = 17010, Ask5Qty = 42 });
        sender.SendTCP(new RespOptionSymbolPacket { SocketId = id, Product = "TXO", listOptionSymbol = { new OptionSymbol { StrikePrice = 17000, CallSymbol = "TX17000A4" } } });
        sender.SendTCP(new TradePacket(id) { TradeId = "T1", TradePrice = 85.5 });
        // The message contains '|', the same character that separates the type name from the JSON
        // in a frame body.
        sender.SendTCP(new ActionMessagePacket { SocketId = id, Action = "Login", Message = "群益登入成功|A123" });
        sender.SendTCP(new MarginPacket { SocketId = id, Equity = 1000000, AbleAmt = 800000 });
        sender.SendTCP(new RespKlinePacket { SocketId = id, SymbolCode = "TXFA4", listKline = { new KlineModel { ClosePrice = 17001 } } });

        // The d suffix makes the expected tuple's type match the double Close field, so
        // Assert.Equal compares tuples of the same type.
        Assert.Equal(("TXFA4", 17012d, 3456), await quote.WaitAsync(Wait).ContinueWith(t => (t.Result.Symbol, t.Result.Close, t.Result.TotalQty)));
        Assert.Equal((3, InOutPlateEnum.Out), await tick.WaitAsync(Wait).ContinueWith(t => (t.Result.Qty, t.Result.InOut)));
        Assert.Equal((17010d, 42d), await best5.WaitAsync(Wait).ContinueWith(t => (t.Result.Bid1Price, t.Result.Ask5Qty)));
        Assert.Equal("TX17000A4", (await symbols.WaitAsync(Wait)).listOptionSymbol.Single().CallSymbol);
        Assert.Equal(("T1", 85.5), await trade.WaitAsync(Wait).ContinueWith(t => (t.Result.TradeId, t.Result.TradePrice)));
        Assert.Equal("群益登入成功|A123", (await message.WaitAsync(Wait)).Message);
        Assert.Equal(800000, (await margin.WaitAsync(Wait)).AbleAmt);
        Assert.Equal(17001, (await kline.WaitAsync(Wait)).listKline.Single().ClosePrice);
    }

    [Fact]
    public async Task QuoteClient_JoinsFramesThatArriveTogetherOrInPieces()
    {
        // Port 0 lets the OS pick a free port. The test then plays the hub itself so it controls
        // exactly how the bytes are split.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        int port = ((IPEndPoint)server.LocalEndpoint).Port;
        var client = new QuoteTcpClientUtil("userA");
        var quotes = new List<string>();
        var threeQuotes = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        // The lock guards the list against the client's receive thread. The third symbol completes
        // the task.
        client.OnQuoteUpdate += (_, packet) => { lock (quotes) { quotes.Add(packet.Symbol); if (quotes.Count == 3) threeQuotes.TrySetResult(); } };
        var connected = Next<EventArgs>(h => client.OnServerConnect += (s, e) => h(s, e));

        Assert.True(client.Connect("127.0.0.1", port));
        using var peer = server.AcceptTcpClient();
        // Sends the QuoteClientInfo for the client's own SocketId, and only then waits for the
        // connect event.
        SocketUtil.SendTCP(new QuoteClientInfo(client.SocketId), peer);
        await connected.WaitAsync(Wait);
        // A frame is the body's UTF-8 byte length as eight ASCII digits, followed by the body. For
        // "A" the body is 26 bytes, so the header is "00000026". The length counts bytes, not
        // characters, so "台指" adds 6 bytes.
        byte[] Frame(string symbol)
        {
            byte[] body = Encoding.UTF8.GetBytes("QuotePacket|{\"Symbol\":\"" + symbol + "\"}");
            return Encoding.ASCII.GetBytes(body.Length.ToString("D8")).Concat(body).ToArray();
        }
        var stream = peer.GetStream();
        // Two whole frames go out in one write, so the client may read both in a single receive.
        stream.Write(Frame("A").Concat(Frame("B")).ToArray());
        byte[] split = Frame("台指");
        // The first 5 bytes hold only part of the 8-digit header. The delay makes it likely the
        // client sees them in a separate read and must wait for the rest.
        stream.Write(split, 0, 5);
        stream.Flush();
        await Task.Delay(200);
        stream.Write(split, 5, split.Length - 5);

        await threeQuotes.Task.WaitAsync(Wait);
        // The quotes must arrive whole and in the order they were sent.
        Assert.Equal(new[] { "A", "B", "台指" }, quotes);
        server.Stop();
    }

    [Fact]
    public void QuoteClient_ReportsAFailedConnect()
    {
        // The port is taken and then released, so nothing listens on it and the connect is
        // refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var client = new QuoteTcpClientUtil("userA");
        ExceptionModel? error = null;
        client.OnException += (_, ex) => error = ex;

        Assert.False(client.Connect("127.0.0.1", port));
        Assert.Equal("Tcp 連線", error?.Action);
    }

    [Fact]
    public async Task TradeClient_RaisesEachPacketTypeItHandles()
    {
        // Both user ids are numeric strings.
        var client = await ConnectOst("7");
        var sender = await ConnectOst("8");
        Assert.Equal("7", client.clientInfo.UserId);
        Assert.Equal(client.ID, client.clientInfo.SocketId);
        string id = client.ID;
        var setting = Next<RespOstTradeSettingPacket>(h => client.OnRespOstTradeSetting += h);
        var record = Next<RespOstTradeRecordPacket>(h => client.OnRespOstTradeRecord += h);
        var status = Next<RespOstTradeStatusPacket>(h => client.OnRespOstTradeStatusPacket += h);
        var openInterest = Next<RespOptionOpenInterestPacket>(h => client.OnRespOptionOpenInterest += h);
        var online = Next<NotifyClientHasHubOnlinePacket>(h => client.OnNotifyClientHasHubOnline += h);
        var show = Next<ShowTradeRecordPacket>(h => client.OnShowTradeRecord += h);
        var equity = Next<UpdateEquityPacket>(h => client.OnUpdateEquity += h);
        var sync = Next<ReqSyncOpenPositionPacket>(h => client.OnSyncOpenPosition += h);
        var action = Next<OstActionMessagePacket>(h => client.OnActionMessage += h);
        var login = Next<ReqCheckUserLoginPacket>(h => client.OnReqCheckUserLogin += h);
        // These two events carry nullable values, so the assertions below read them with ?.
        var board = Next<OptionSmartQuoteModel?>(h => client.OnOptionSmartQuote += h);
        var price = Next<OptionSymbolPrice?>(h => client.OnOptionSymbolQuote += h);

        sender.SendTCP(new RespOstTradeSettingPacket { SocketId = id, TradeSetting = { FutureAcct = "F0001", CanTradeAmt = 5 } });
        sender.SendTCP(new RespOstTradeRecordPacket { SocketId = id, listTradeRecord = { new Trade10Join { TradeId = "T1" } } });
        sender.SendTCP(new RespOstTradeStatusPacket(id) { HubConnId = "H1" });
        sender.SendTCP(new RespOptionOpenInterestPacket { SocketId = id, listOptionOpenInterest = { new Option12Join() } });
        sender.SendTCP(new NotifyClientHasHubOnlinePacket { SocketId = id, HubConnId = "H2" });
        sender.SendTCP(new ShowTradeRecordPacket { SocketId = id, trade = new Trade10Join { TradeId = "T2" } });
        sender.SendTCP(new UpdateEquityPacket { SocketId = id, UserId = 7 });
        sender.SendTCP(new ReqSyncOpenPositionPacket { SocketId = id, FutureAcct = "F0001" });
        // The message is JSON that itself contains '|'.
        sender.SendTCP(new OstActionMessagePacket { SocketId = id, Action = "Start", Message = "{\"Note\":\"a|b\"}" });
        sender.SendTCP(new ReqCheckUserLoginPacket(id) { UserLoginId = "u7" });
        sender.SendTCP(new OptionSmartQuoteModel { SocketId = id, optionQuoteStat = { Temperature = 75 } });
        sender.SendTCP(new OptionSymbolPrice { SocketId = id, FuturePriceAvg = 17030 });

        Assert.Equal(5, (await setting.WaitAsync(Wait)).TradeSetting.CanTradeAmt);
        Assert.Equal("T1", (await record.WaitAsync(Wait)).listTradeRecord.Single().TradeId);
        Assert.Equal("H1", (await status.WaitAsync(Wait)).HubConnId);
        Assert.Single((await openInterest.WaitAsync(Wait)).listOptionOpenInterest);
        Assert.Equal("H2", (await online.WaitAsync(Wait)).HubConnId);
        Assert.Equal("T2", (await show.WaitAsync(Wait)).trade?.TradeId);
        Assert.Equal(7, (await equity.WaitAsync(Wait)).UserId);
        Assert.Equal("F0001", (await sync.WaitAsync(Wait)).FutureAcct);
        Assert.Equal(("Start", "{\"Note\":\"a|b\"}"), await action.WaitAsync(Wait).ContinueWith(t => (t.Result.Action, t.Result.Message)));
        Assert.Equal("u7", (await login.WaitAsync(Wait)).UserLoginId);
        Assert.Equal(75, (await board.WaitAsync(Wait))?.optionQuoteStat.Temperature);
        Assert.Equal(17030, (await price.WaitAsync(Wait))?.FuturePriceAvg);
    }

    [Fact]
    public async Task Clients_KeepALinkMadeRightAfterDisconnect()
    {
        // Holding the client's lock keeps the old listener from ending until the new link is up.
        var quote = await ConnectQuote("userA", hub.Port);
        // The first connect event has already completed the earlier task, so a new one is needed
        // to catch the reconnect.
        var quoteAgain = Next<EventArgs>(h => quote.OnServerConnect += (s, e) => h(s, e));
        lock (quote)
        {
            quote.Disconnect();
            // The sleep gives the old link time to reach its shutdown while the lock still holds
            // it back.
            Thread.Sleep(200);
            Assert.True(quote.Connect("127.0.0.1", hub.Port));
        }
        var trade = await ConnectOst("7");
        var tradeAgain = Next<EventArgs>(h => trade.OnServerConnect += (s, e) => h(s, e));
        lock (trade)
        {
            trade.Disconnect();
            Thread.Sleep(200);
            Assert.True(trade.Connect("127.0.0.1", hub.Port));
        }
        await quoteAgain.WaitAsync(Wait);
        await tradeAgain.WaitAsync(Wait);
        // After both locks are released, this pause lets any shutdown from the old link run before
        // isTcpListen is checked.
        await Task.Delay(300);

        Assert.True(quote.isTcpListen);
        Assert.True(trade.isTcpListen);
        // A fresh sender proves that the rebuilt link still receives packets through the hub.
        var sender = await ConnectQuote("userB", hub.Port);
        var message = Next<ActionMessagePacket>(h => quote.OnMessageReply += h);
        sender.SendTCP(new ActionMessagePacket { SocketId = quote.SocketId, Message = "ok" });
        Assert.Equal("ok", (await message.WaitAsync(Wait)).Message);
    }

    [Fact]
    public void Converters_WrapAnUnknownTypeOrABadBodyWithoutTheFrame()
    {
        // The type name before '|' matches no packet, so both converters must reject it.
        byte[] body = Encoding.UTF8.GetBytes("NoSuchPacket|{}");

        Assert.StartsWith("Convert Error: Not Support Type", Assert.Throws<Exception>(() => QuotePacketConverter.ToPacket(body)).Message);
        Assert.StartsWith("Convert Error: Not Support Type", Assert.Throws<Exception>(() => OtsPacketConverter.ToPacket(body)).Message);

        // The JSON lacks its closing brace, so parsing fails. The thrown message must not repeat
        // the body, and with it the password value.
        byte[] login = Encoding.UTF8.GetBytes("ReqCheckUserLoginPacket|{\"UserLoginId\":\"u7\",\"UserLoginPwd\":\"s3cret\"");
        Assert.DoesNotContain("s3cret", Assert.Throws<Exception>(() => OtsPacketConverter.ToPacket(login)).Message);
    }
}
