/*
 * Exercises the shared project setup against an in-process HTTP stub. Each test gets a ProjectBase
 * started from the shipped settings. Its database gateway, trade web API and LINE notify address
 * are redirected to a stub whose fresh database is built from schema.sql. Rows are written through
 * the gateway's Insert and checked by reading them back through GetDataEntity. Dispose stops the
 * stub after each test, and xUnit builds a new instance per test, so each test starts with an
 * empty database. State held on types, such as ExchangeUtil.listHoliday and LogUtil.LineNotifyUrl,
 * persists between tests.
 */
using System.Dynamic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using HungwinLibrary.Form;
using HungwinLibrary.Model;
using HungwinLibrary.Util;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using OptionSmartTrade.Shared.Base;
using OptionSmartTrade.Shared.Business.Setting;
using OptionSmartTrade.Shared.Business.Trade;
using OptionSmartTrade.Shared.Model.Table;
using StubServer;

namespace BackEnd.Tests;

/// <summary>
/// ProjectBase started from the shipped settings, its gateway pointed at an in-process stub with a
/// fresh database. One class, since the holiday list, the cache and the LINE address are shared.
/// </summary>
public class SharedModelTests : IDisposable
{
    /// <summary>
    /// Ordering by CalendarDate gives the paging tests a stable order: the 25th, the 31st, then the
    /// 1st of the next year.
    /// </summary>
    private const string Select = "SELECT * FROM Setting04 ORDER BY CalendarDate";
    private readonly ProjectBase project = new();
    private readonly StubHttpServices stub;
    private readonly WebApiDbManager gateway;

    public SharedModelTests()
    {
        // The keys, LINE bearer and gateway passed on below are read only after both init calls
        // have run.
        project.OnInitSystem("BackEnd.Tests", "127.0.0.1", "xunit");
        project.OnInitProject();
        // The stub gets the project's own encryption keys, so the tokens it returns can be
        // decrypted by the gateway; a bad token fails, as tested below.
        stub = new StubHttpServices(FreePort(), project.EncyptKey, project.WinvestEncyptKey, project.MonitorLineBearer,
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
        gateway = project.webApiDbManager!;
        // All outbound addresses point at the stub. The LINE URL is set on LogUtil itself rather
        // than on this project.
        gateway.DbGatewayUrl = stub.Url;
        project.WinvestWebApi = stub.Url;
        LogUtil.LineNotifyUrl = stub.Url + "api/notify";
    }

    public void Dispose() => stub.Stop();

    private static int FreePort()
    {
        // Binding port 0 lets the OS pick a free port. The listener is stopped at once so the stub
        // or a fake listener can bind that port afterwards.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Inserts one calendar row and returns the gateway's affected-row count, 1 on success.
    /// Duration is Day % 2 + 1, so the 25th, 31st and 1st all get 2, which the holiday test
    /// expects.
    /// </summary>
    private int InsertCalendar(DateTime date, string type)
    {
        dynamic p = new ExpandoObject();
        p.CalendarDate = date;
        p.CalendarName = type + date.Day;
        p.CalendarType = type;
        p.CalendarDuration = date.Day % 2 + 1;
        return gateway.Insert("Setting04", "CalendarDate,CalendarName,CalendarType,CalendarDuration", "@CalendarDate,@CalendarName,@CalendarType,@CalendarDuration", p);
    }

    /// <summary>
    /// Reads page pageNo with a page size of 2, and total receives the full row count. With three
    /// rows, page 0 returns every row while page 2 returns only the third.
    /// </summary>
    private List<Setting04Join> SelectCalendar(int pageNo, ref int total)
    {
        return gateway.GetDataEntity<Setting04Join>(Select, new ExpandoObject(), pageNo, 2, ref total);
    }

    [Fact]
    public void OnInit_ReadsTheShippedSettings()
    {
        // A separate instance, so the defaults are checked without the constructor's redirection
        // to the stub.
        var started = new ProjectBase();
        started.OnInitSystem("BackEnd.Tests", "127.0.0.1", "xunit");
        started.OnInitProject();

        Assert.Equal(("OstLocalEncyptKey", "OstLocalWinvestKey"), (started.EncyptKey, started.WinvestEncyptKey));
        Assert.Contains("Password=OstLocalDbPassword;", started.dbConnStr);
        Assert.Equal(("http://127.0.0.1:5080/", "http://127.0.0.1:5080/"), (started.DbGatewayUrl, started.WinvestWebApi));
        // The setting business must hold the very same gateway object, so redirecting
        // webApiDbManager also redirects the business classes built from it.
        Assert.Same(started.webApiDbManager, started.businessSetting!.dbManager);
        Assert.Equal(("http://127.0.0.1:5080/", "OstLocalEncyptKey"), (started.webApiDbManager!.DbGatewayUrl, started.webApiDbManager.EncyptKey));
        Assert.Equal(("Sys_ColumnDefine", "Sys_Sequence"), (started.businessSetting.ColumnDefineTableName, started.businessSetting.SequenceTableName));

        // An in-memory configuration whose ExeEnv value OnInitSystem rejects; the exception
        // message must carry that value.
        var wrongEnv = new ProjectBase { appConfig = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["ExeEnv"] = "Dev" }).Build() };
        Assert.Equal("ExeEnv 設定錯誤: Dev", Assert.Throws<Exception>(() => wrongEnv.OnInitSystem("", "", "")).Message);
    }

    [Fact]
    public void Gateway_InsertsSelectsPagesUpdatesAndDeletes()
    {
        Assert.Equal(1, InsertCalendar(new DateTime(2026, 12, 25), "Holiday"));
        Assert.Equal(1, InsertCalendar(new DateTime(2026, 12, 31), "Workday"));
        Assert.Equal(1, InsertCalendar(new DateTime(2027, 1, 1), "Holiday"));
        int total = 0;

        Assert.Equal(new[] { 25, 31, 1 }, SelectCalendar(0, ref total).Select(r => r.CalendarDate.Day));
        Assert.Equal(3, total);
        // Total is reset so the next assertion checks the value written by this query alone.
        total = 0;
        // Page 2 of size 2 skips the first two rows, leaving just the 1st of the next year, while
        // total still counts all three.
        Assert.Equal(new DateTime(2027, 1, 1), SelectCalendar(2, ref total).Single().CalendarDate);
        Assert.Equal(3, total);

        dynamic p = new ExpandoObject();
        p.CalendarName = "Year end";
        p.CalendarType = "Workday";
        // The condition string begins with AND. Only the Workday row matches, so one row changes,
        // and index 1 of the date order is that row.
        Assert.Equal(1, gateway.Update("Setting04", "CalendarName = @CalendarName", " AND CalendarType = @CalendarType", p));
        Assert.Equal("Year end", SelectCalendar(0, ref total)[1].CalendarName);
        dynamic d = new ExpandoObject();
        d.CalendarType = "Workday";
        Assert.Equal(1, gateway.Delete("Setting04", " AND CalendarType = @CalendarType", d));
        Assert.Equal(new[] { 25, 1 }, SelectCalendar(0, ref total).Select(r => r.CalendarDate.Day));

        // An empty condition is refused with an exception instead of updating or deleting the
        // whole table.
        Assert.Equal("警告：修改資料未帶條件", Assert.Throws<Exception>(() => gateway.Update("Setting04", "CalendarName = @CalendarName", "", new ExpandoObject())).Message);
        Assert.Equal("警告：刪除資料未帶條件", Assert.Throws<Exception>(() => gateway.Delete("Setting04", "", new ExpandoObject())).Message);
    }

    [Fact]
    public void Gateway_ThrowsOnAnErrorOrABadToken()
    {
        int total = 0;
        // SQL errors from the stub's SQLite database come back as exceptions whose message is
        // prefixed with the gateway method name.
        Assert.StartsWith("GetDataEntity Error: SQLite Error 1: 'no such table: Missing'",
            Assert.Throws<Exception>(() => gateway.GetDataEntity<Setting04Join>("SELECT * FROM Missing", null, 0, 0, ref total)).Message);
        Assert.StartsWith("CallApiGatewayCommand Error: SQLite Error 1",
            Assert.Throws<Exception>(() => gateway.Delete("Missing", " AND 1=1", new ExpandoObject())).Message);

        // A bare HttpListener on a new free port answers with well-formed JSON carrying an
        // undecryptable token, which GetDataEntity must reject.
        using var fake = new HttpListener();
        // Changing DbGatewayUrl affects only this test's gateway, since each test constructs its
        // own project.
        gateway.DbGatewayUrl = $"http://127.0.0.1:{FreePort()}/";
        fake.Prefixes.Add(gateway.DbGatewayUrl);
        fake.Start();
        // The reply is served on a background task because GetDataEntity blocks on its request.
        // GetContext handles just that one request.
        _ = Task.Run(() =>
        {
            var context = fake.GetContext();
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"Token\":\"bad\",\"resultMsg\":\"[]\"}"));
            context.Response.Close();
        });
        Assert.Equal("GetDataEntity Error: Token 無法解密",
            Assert.Throws<Exception>(() => gateway.GetDataEntity<Setting04Join>(Select, null, 0, 0, ref total)).Message);
    }

    [Fact]
    public void SetExchangeHoliday_LoadsOnlyTheHolidays()
    {
        InsertCalendar(new DateTime(2026, 12, 25), "Holiday");
        InsertCalendar(new DateTime(2026, 12, 31), "Workday");
        InsertCalendar(new DateTime(2027, 1, 1), "Holiday");

        // Called twice to show that a reload does not append. Only the two Holiday rows remain,
        // and the Workday row is left out.
        project.SetExchangeHoliday(new SettingBusiness(project.businessSetting!));
        project.SetExchangeHoliday(new SettingBusiness(project.businessSetting!));

        var expected = new[] { (new DateTime(2026, 12, 25), 2), (new DateTime(2027, 1, 1), 2) };
        Assert.Equal(expected, ExchangeUtil.listHoliday!.Select(h => (h.CalendarDate, h.CalendarDuration)));
        // SetExchangeHoliday also writes the list to listHoliday.cache in the working directory,
        // and the file must hold the same two entries.
        var cached = JsonConvert.DeserializeObject<List<HolidayModel>>(File.ReadAllText("listHoliday.cache"))!;
        Assert.Equal(expected, cached.Select(h => (h.CalendarDate, h.CalendarDuration)));
    }

    [Fact]
    public void UpdateTrade10_ChangesTheSetColumnsOfTheMatchingRow()
    {
        var contract = new DateTime(2026, 12, 16);
        var updateTime = new DateTime(2026, 12, 14, 9, 30, 15);
        dynamic p = new ExpandoObject();
        p.UserId = 7; p.FutureAcct = "F0001"; p.TradeId = "T1"; p.ContractDate = contract; p.EntrustTime = updateTime;
        p.SymbolCode = "TX17000L6"; p.Qty = 2; p.TriggerPrice = 0; p.EntrustPrice = 85; p.TradeStatus = "Entrust"; p.UpdateTime = updateTime;
        // Inserted directly so UpdateTrade10 has one Entrust row to find.
        gateway.Insert("Trade10", "UserId,FutureAcct,TradeId,ContractDate,EntrustTime,SymbolCode,Qty,TriggerPrice,EntrustPrice,TradeStatus,UpdateTime",
            "@UserId,@FutureAcct,@TradeId,@ContractDate,@EntrustTime,@SymbolCode,@Qty,@TriggerPrice,@EntrustPrice,@TradeStatus,@UpdateTime", p);
        var trade = new TradeBusiness(project.businessSetting!);
        int total = 0;

        trade.UserId = 7; trade.FutureAcct = "F0001"; trade.TradeId = "T1"; trade.ContractDate = contract;
        // An UpdateTime one second off makes the update match nothing and return 0, so UpdateTime
        // takes part in the match along with the key fields.
        trade.UpdateTime = updateTime.AddSeconds(1);
        trade.TradeStatus = "Cancel";
        Assert.Equal(0, trade.UpdateTrade10());

        // The key fields are set again before the second call.
        trade.UserId = 7; trade.FutureAcct = "F0001"; trade.TradeId = "T1"; trade.ContractDate = contract;
        trade.UpdateTime = updateTime;
        trade.TradeStatus = "Filled";
        trade.TradePrice = 85.5;
        Assert.Equal(1, trade.UpdateTrade10());
        // After a successful update these properties are cleared back to null.
        Assert.Equal((null, null, null), (trade.UserId, trade.TradeStatus, trade.TradePrice));

        var row = gateway.GetDataEntity<Trade10Join>("SELECT * FROM Trade10", null, 0, 0, ref total).Single();
        // Only TradeStatus and TradePrice change; symbol, quantity and entrust price keep their
        // inserted values.
        Assert.Equal(("Filled", 85.5, "TX17000L6", 2, 85d), (row.TradeStatus, row.TradePrice, row.SymbolCode, row.Qty, row.EntrustPrice));
    }

    [Fact]
    public void MyColumnDefine_LoadsTheTableOnceThenServesTheCache()
    {
        void Define(string column)
        {
            dynamic p = new ExpandoObject();
            p.TableName = "Trade10"; p.ColumnName = column; p.ColumnTitle = column + " title";
            gateway.Insert("Sys_ColumnDefine", "TableName,ColumnName,ColumnTitle", "@TableName,@ColumnName,@ColumnTitle", p);
        }
        Define("TradeId");
        Define("Qty");
        string table = project.businessSetting!.ColumnDefineTableName;

        var list = MyColumnDefine.SetList1(project.appCache!, project.SysName, project.dbConnStr, table, project.dbManagerSelect, gateway);
        // Titles are sorted descending so the check does not depend on the order the rows come
        // back in.
        Assert.Equal(new[] { "TradeId title", "Qty title" }, list.Select(c => c.ColumnTitle).OrderByDescending(t => t));
        // A third definition added after the first load is not seen, because the second call
        // returns the cached two.
        Define("TradeStatus");
        Assert.Equal(2, MyColumnDefine.SetList1(project.appCache!, project.SysName, project.dbConnStr, table, project.dbManagerSelect, gateway).Count);

        // A new AppCache with a different IdNameStart and an unknown manager name makes SetList1
        // throw QueryParameterError instead of loading.
        var freshCache = new AppCache(project.logUtil!) { IdNameStart = "Other;" };
        Assert.Equal(SysMessage.QueryParameterError,
            Assert.Throws<Exception>(() => MyColumnDefine.SetList1(freshCache, project.SysName, project.dbConnStr, table, "otherManager", gateway)).Message);
    }

    [Fact]
    public void OnException_WordsConstraintErrorsAndQueuesTheRest()
    {
        // Constraint violations are matched by text in either Message or Ex.Message and turned
        // into fixed user messages, and no LINE report is queued.
        Assert.Equal("新增資料重覆", project.OnException(new ExceptionModel { Message = "Violation of PRIMARY KEY constraint 'PK_Trade10'" }));
        Assert.Equal("相關連資料未先建立", project.OnException(new ExceptionModel { Ex = new Exception("The INSERT statement conflicted with the FOREIGN KEY constraint") }));
        Assert.Equal("該資料已被使用，不可異動", project.OnException(new ExceptionModel { Message = "The DELETE statement conflicted with the REFERENCE constraint" }));
        Assert.Empty(project.queLineError);

        // Any other error returns Action, a newline, Message, then Ex.Message after a full-width
        // semicolon. It also queues one report holding the user id and exception type.
        string msg = project.OnException(new ExceptionModel { Action = "UpdateTrade10", Message = "timeout", Ex = new InvalidOperationException("boom"), UserId = "7" });
        Assert.Equal("UpdateTrade10\ntimeout；boom", msg);
        string report = Assert.Single(project.queLineError);
        Assert.Contains("UserId: 7", report);
        Assert.Contains("Exception.Type: InvalidOperationException", report);

        // A message about the missing OST environment variable is rethrown as an initialisation
        // error.
        Assert.Equal("系統初始化錯誤，請先執行 Init", Assert.Throws<Exception>(() => project.OnException(new ExceptionModel { Message = "必須設定環境變數 OST" })).Message);
    }

    [Fact]
    public void OnWebExecuted_SendsTheQueuesUnlessTestMode()
    {
        project.OnException(new ExceptionModel { Action = "Order", Message = "timeout" });
        project.queLineMonitor.Enqueue("monitor line");
        project.queLineOperation.Enqueue("operation line");

        // In test mode OnWebExecuted leaves all three queues untouched, and the stub receives
        // nothing.
        project.IsTestMode = true;
        project.OnWebExecuted();
        Assert.Equal((1, 1, 1), (project.queLineError.Count, project.queLineMonitor.Count, project.queLineOperation.Count));
        Assert.Empty(stub.Received);

        // Outside test mode the queues are drained in the order error, monitor, operation. Each
        // stub record is "path: body", so splitting on the colon yields the path.
        project.IsTestMode = false;
        project.OnWebExecuted();
        Assert.Equal((0, 0, 0), (project.queLineError.Count, project.queLineMonitor.Count, project.queLineOperation.Count));
        Assert.Equal(new[] { "/Api/LogSysStackTrace", "/api/notify", "/Api/NotifyOstOperation" }, stub.Received.Select(r => r.Split(':')[0]));
        Assert.Contains("Exception.Message: Order\ntimeout", stub.Received.First());
        // The monitor message goes to the LINE notify address with a leading [OptionSmartTrade]
        // line, while the operation message is sent unchanged.
        Assert.Equal(new[] { "/api/notify: [OptionSmartTrade]\nmonitor line", "/Api/NotifyOstOperation: operation line" }, stub.Received.Skip(1));
    }
}
