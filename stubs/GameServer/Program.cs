// Stand-in for the game's server (not available here): the program. Listens on 127.0.0.1 until Ctrl-C (or SIGTERM).
//   dotnet run --project stubs/GameServer -- [--port N] [--data DIR] [--update must|optional]
// --port 0 (the default) takes a free port; the URL is printed at the start. --data names a folder to read the data
// files from instead of the built-in set; --update announces an app update of that kind with client.news.update at
// each session's start (see StandInServer.newsUpdate; "must" stops the game's boot).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			var port = 0;
			string data = null;
			string update = null;
			for (var i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port)) i++;
				else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else if (args[i] == "--update" && i + 1 < args.Length && (args[i + 1] == "must" || args[i + 1] == "optional"))
					update = args[++i] == "must" ? "Must" : "Optional";
				else
				{
					Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR] [--update must|optional]");
					return 2;
				}
			}
			using (var server = new StandInServer(Console.Out, data))
			using (var stop = new ManualResetEventSlim())
			{
				server.newsUpdate = update;
				server.Start(port);
				Console.WriteLine(server.url);
				Action<PosixSignalContext> onSignal = context =>
				{
					context.Cancel = true;
					stop.Set();
				};
				using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
				using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
					stop.Wait();
			}
			return 0;
		}
	}
}
