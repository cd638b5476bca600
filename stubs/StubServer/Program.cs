// Stand-in for the servers these machines lack: the quote and trade TCP hub (StubHub). Listens on
// 127.0.0.1 only. Usage: dotnet run --project stubs/StubServer [hubPort]
using StubServer;

int hubPort = args.Length > 0 ? int.Parse(args[0]) : 5100;
var hub = new StubHub(hubPort);
Console.WriteLine($"hub: listening on 127.0.0.1:{hub.Port}");
Thread.Sleep(Timeout.Infinite);
