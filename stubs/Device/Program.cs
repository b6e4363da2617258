// Stand-in phone, console side: `Device https://127.0.0.1:PORT/ [--data DIR] [--sdk API]` starts the app against that bank server,
// then reads one command a line from stdin and prints the screen after each (see Device.Run for the commands).
using System;
using System.IO;

namespace Phone
{
	static class Program
	{
		static int Main(string[] args)
		{
			string server = null, data = null;
			for (int i = 0; i < args.Length; i++)
				if (args[i] == "--data" && i + 1 < args.Length)
					data = args[++i];
				else if (args[i] == "--sdk" && i + 1 < args.Length)
					Android.OS.Build.VERSION.SdkInt = (Android.OS.BuildVersionCodes)int.Parse(args[++i]);
				else
					server = args[i];
			if (server == null)
			{
				Console.Error.WriteLine("usage: Device https://127.0.0.1:PORT/ [--data DIR] [--sdk API]");
				return 2;
			}
			var screen = Console.Out;
			var device = new Device(data ?? Path.Combine(Path.GetTempPath(), "android-device"));
			// what the app writes to the console goes to its log (logcat), not over the screen
			var log = new StreamWriter(Path.Combine(device.DataDir, "logcat.txt"), true) { AutoFlush = true };
			Console.SetOut(log);
			screen.WriteLine("data: " + device.DataDir + " (log: logcat.txt)");
			screen.Write(device.Start(server));
			bool echo = Console.IsInputRedirected;
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (echo)
					screen.WriteLine("> " + line);
				if (line.Trim() == "quit")
					break;
				screen.Write(device.Run(line));
			}
			device.Quit();
			return 0;
		}
	}
}
