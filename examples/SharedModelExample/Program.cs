// ProjectBase on the shipped settings, whose Local gateway is the stub server's (stubs/StubServer);
// holidays, a trade update, and a trade client on the stub hub.
// Usage: dotnet run --project examples/SharedModelExample [hubHost] [hubPort]
using System.Dynamic;
using HungwinLibrary.Util;
using OptionSmartTrade.Shared.Base;
using OptionSmartTrade.Shared.Business.Setting;
using OptionSmartTrade.Shared.Business.Trade;
using OptionSmartTrade.Shared.Model.Table;
using OptionSmartTrade.Shared.Socket;

var project = new ProjectBase();
project.OnInitSystem("SharedModelExample", "127.0.0.1", "console");
project.OnInitProject();
// Read only after both init calls; the '!' assumes they set it.
var gateway = project.webApiDbManager!;

dynamic holiday = new ExpandoObject();
holiday.CalendarType = "Holiday";
// All Holiday rows are removed first, so a rerun leaves exactly the two rows inserted below. The
// condition starts with " AND", the form GenWhere builds.
gateway.Delete("Setting04", " AND CalendarType = @CalendarType", holiday);
foreach (var (date, name) in new[] { (new DateTime(2027, 1, 1), "New Year"), (new DateTime(2027, 2, 5), "Lunar New Year") })
{
    // A new object per row matters where Insert adds the audit values into param, as
    // DBManager.Insert does, because a second Add of the same key throws.
    dynamic p = new ExpandoObject();
    p.CalendarDate = date; p.CalendarName = name; p.CalendarType = "Holiday"; p.CalendarDuration = 1;
    gateway.Insert("Setting04", "CalendarDate,CalendarName,CalendarType,CalendarDuration", "@CalendarDate,@CalendarName,@CalendarType,@CalendarDuration", p);
}
project.SetExchangeHoliday(new SettingBusiness(project.businessSetting!));
Console.WriteLine("holidays: " + string.Join(", ", ExchangeUtil.listHoliday!.Select(h => $"{h.CalendarDate:yyyy-MM-dd} ({h.CalendarDuration} day)")));

var updateTime = DateTime.Today.AddHours(9);
dynamic trade = new ExpandoObject();
trade.UserId = 7; trade.FutureAcct = "F0001"; trade.TradeId = "T0001"; trade.ContractDate = DateTime.Today; trade.EntrustTime = updateTime;
trade.SymbolCode = "TX17000A7"; trade.Qty = 1; trade.TriggerPrice = 0; trade.EntrustPrice = 85; trade.TradeStatus = "Entrust"; trade.UpdateTime = updateTime;
dynamic key = new ExpandoObject();
key.TradeId = "T0001";
// Deleting before inserting makes reruns start from the same Entrust row, with the same
// UpdateTime, before the update.
gateway.Delete("Trade10", " AND TradeId = @TradeId", key);
gateway.Insert("Trade10", "UserId,FutureAcct,TradeId,ContractDate,EntrustTime,SymbolCode,Qty,TriggerPrice,EntrustPrice,TradeStatus,UpdateTime",
    "@UserId,@FutureAcct,@TradeId,@ContractDate,@EntrustTime,@SymbolCode,@Qty,@TriggerPrice,@EntrustPrice,@TradeStatus,@UpdateTime", trade);
var tradeBusiness = new TradeBusiness(project.businessSetting!)
{
    UserId = 7, FutureAcct = "F0001", TradeId = "T0001", ContractDate = DateTime.Today, UpdateTime = updateTime, TradeStatus = "Filled", TradePrice = 85.5,
};
Console.WriteLine($"UpdateTrade10: {tradeBusiness.UpdateTrade10()} row");
int total = 0;
// pageNo 0 returns every matching row and sets total to their count. Single throws unless exactly
// one row has TradeId T0001. key can be reused here because Delete adds no audit values to it.
Trade10Join row = gateway.GetDataEntity<Trade10Join>("SELECT * FROM Trade10 WHERE TradeId = @TradeId", (ExpandoObject)key, 0, 0, ref total).Single();
Console.WriteLine($"Trade10: {row.TradeId} {row.SymbolCode} x{row.Qty} {row.TradeStatus} at {row.TradePrice}");

var tradeClient = new OstTcpClientUtil("7");
var connected = new ManualResetEventSlim();
tradeClient.OnServerConnect += (_, _) => { Console.WriteLine($"trade hub: connected as {tradeClient.clientInfo.SocketId}"); connected.Set(); };
tradeClient.OnException += (_, ex) => Console.WriteLine("trade hub: " + ex.Message);
if (tradeClient.Connect(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : 5100))
{
    connected.Wait(TimeSpan.FromSeconds(5));
    tradeClient.Disconnect();
}
