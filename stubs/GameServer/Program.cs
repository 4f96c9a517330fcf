// Stand-in for the game's server process: `dotnet run --project stubs/GameServer [port]` (default 5055),
// listens on 127.0.0.1 only and runs until killed.
using System;
using System.Threading;

int port = args.Length > 0 ? int.Parse(args[0]) : 5055;
var server = new GameServer { Log = Console.WriteLine };
port = server.Start(port);
Console.WriteLine("GameServer (" + GameServer.App + ") listening on 127.0.0.1:" + port);
Thread.Sleep(Timeout.Infinite);
