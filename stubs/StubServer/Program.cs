// Stand-in for the servers these machines lack: the quote and trade TCP hub (StubHub) and the
// HTTP services (StubHttpServices), on 127.0.0.1 only. The keys, the LINE bearer and the HTTP
// port come from the shipped settings, read as ProjectBase reads them.
// Usage: dotnet run --project stubs/StubServer [hubPort] [httpPort]
using OptionSmartTrade.Shared.Base;
using StubServer;

var settings = new ProjectBase();
settings.OnInitSystem("StubServer", "127.0.0.1", "");
settings.OnInitProject();
int hubPort = args.Length > 0 ? int.Parse(args[0]) : 5100;
int httpPort = args.Length > 1 ? int.Parse(args[1]) : new Uri(settings.DbGatewayUrl).Port;
var hub = new StubHub(hubPort);
var http = new StubHttpServices(httpPort, settings.EncyptKey, settings.WinvestEncyptKey, settings.MonitorLineBearer,
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
Console.WriteLine($"hub: listening on 127.0.0.1:{hub.Port}; http: listening on {http.Url}");
Thread.Sleep(Timeout.Infinite);
