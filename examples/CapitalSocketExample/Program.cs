// CapitalUtil over the broker stand-in (stubs/SKCOMLib), an option board, and a quote client on
// the stub hub. Usage: dotnet run --project examples/CapitalSocketExample [hubHost] [hubPort]
using CapitalSocket;
using CapitalSocket.Business;
using CapitalSocket.Models.QuoteModel;
using HungwinLibrary.Model;

// Walks through the broker wrapper: login, quote connection and a tick request, then an order
// placed and cancelled at once. Next it builds a five-strike option board, runs the board
// statistics on it and prints the temperature and the focus strikes of each side. Last it connects
// a quote client to the hub, waits briefly for the connect event and disconnects. The handlers are
// attached before the calls, because an event raised while no handler is attached is not printed.
var capital = new CapitalUtil();
capital.OnMessageReply += (_, message) => Console.WriteLine("reply: " + message);
capital.OnFutureRights += (_, rights) => Console.WriteLine($"rights: Equity {rights.Equity}, AbleAmt {rights.AbleAmt}");
capital.CapitalLogin("A123456789", "password");
capital.ConnQuote();
capital.RequestTickBest5("TXFA4");
capital.UserFutureAcct = "F0001";
capital.OrderInit();
string orderNo = "";
// orderNo is passed by ref so that the call can fill it in; the same value then goes to
// CancelOrderBySeqNo.
capital.SendFutureEntrust(ref orderNo, TradeCommTypeEnum.Future, "TXFA4", "Buy", "17000", 1, "ROD", "New");
Console.WriteLine($"order {orderNo}, cancel: {capital.CancelOrderBySeqNo(orderNo)}");

var board = new OptionSmartQuoteModel();
board.optionSymbolPrice.FuturePriceAvg = 17030;
// Entry i belongs to strike 16800 + i * 100. For example, i = 2 gives strike 17000 with CallAvg
// 140, CallOpenInterest 2000, PutAvg 100 and PutOpenInterest 2000. The future price of 17030 lies
// between the 17000 and 17100 strikes.
int[] callInOut = { 200, -300, 500, 100, -100 }, putInOut = { -100, 300, -200, 400, 50 };
for (int i = 0; i < 5; i++)
{
    board.listOptionSmartPrice.Add(new OptionSmartQuotePriceModel
    {
        StrikePrice = 16800 + i * 100, CallAvg = 260 - i * 60, CallOpenInterest = 1000 + i * 500, CallTotalQty = 800, CallInOutQty = callInOut[i],
        PutAvg = 20 + i * 40, PutOpenInterest = 3000 - i * 500, PutTotalQty = 600, PutInOutQty = putInOut[i],
    });
}
new OptionSmartQuoteBusiness().CalcOptionSmartQuoteAdditional(board);
Console.WriteLine($"temperature: {board.optionQuoteStat.Temperature}");
Console.WriteLine("call focus: " + string.Join(", ", board.optionQuoteStat.CallQuoteFocus.Select(f => $"{f.StrikePrice} ({f.InOutRatioRank}/{f.EstimateOpenRank})")));
Console.WriteLine("put focus: " + string.Join(", ", board.optionQuoteStat.PutQuoteFocus.Select(f => $"{f.StrikePrice} ({f.InOutRatioRank}/{f.EstimateOpenRank})")));

var quoteClient = new QuoteTcpClientUtil("A123456789");
// Set by the connect handler. The Wait below has a 5-second limit and its result is ignored, so
// the run disconnects and ends even when no connect event arrives.
var connected = new ManualResetEventSlim();
quoteClient.OnServerConnect += (_, _) => { Console.WriteLine($"quote hub: connected as {quoteClient.clientInfo.SocketId} from {quoteClient.clientInfo.SourceIp}"); connected.Set(); };
quoteClient.OnException += (_, ex) => Console.WriteLine("quote hub: " + ex.Message);
if (quoteClient.Connect(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : 5100))
{
    connected.Wait(TimeSpan.FromSeconds(5));
    quoteClient.Disconnect();
}
