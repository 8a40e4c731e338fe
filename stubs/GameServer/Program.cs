// Stand-in for the game server: the program that runs it until it is stopped.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public const int DEFAULT_PORT = 5180;

		/// <summary>The port is the first argument, else TANKS_PORT, else 5180; 0 takes a free one.</summary>
		public static void Main(string[] args)
		{
			string value = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TANKS_PORT");
			int port = string.IsNullOrEmpty(value) ? DEFAULT_PORT : int.Parse(value);
			Server server = new Server();
			server.Start(port);
			Console.WriteLine("Game server listening on " + server.url);
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
			{
				e.Cancel = true;
				stop.Set();
			};
			AppDomain.CurrentDomain.ProcessExit += delegate { stop.Set(); };
			stop.WaitOne();
			server.Stop();
		}
	}
}
