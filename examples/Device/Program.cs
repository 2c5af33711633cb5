// The start: plays Android's part for the app on the stand-in device. It launches the app's
// launcher activity, then takes one command a line from standard input and prints the screen and
// what the device logged after each:
//   tap TARGET         tap a view: its [number] on the screen, its id name or its text
//   slide TARGET N     move a slider to N
//   back               the back key
//   wait SECONDS       let timers run
//   restart            close the app and start it again (its settings stay)
//   set online|store|model VALUE   device settings (network, store app installed, model name)
//   screen             print the screen again
//   quit
// Usage: dotnet run --project examples/Device [-- DATA_FOLDER]   (default: ./device-data)
using System;
using System.IO;
using Android.Runtime;

class Program
{
	static Device device;
	static int logShown;

	static Device start(string data)
	{
		var next = new Device(typeof(OneWordQuiz.Droid.SplashScreen).Assembly, data);
		if (device != null)
		{
			next.Online = device.Online;
			next.StoreInstalled = device.StoreInstalled;
			next.Model = device.Model;
		}
		logShown = 0;
		next.Launch();
		return next;
	}

	static void show()
	{
		Console.Write(device.Screen());
		var log = device.Log;
		for (; logShown < log.Count; logShown++)
			Console.WriteLine("log: " + log[logShown]);
	}

	static void Main(string[] args)
	{
		var data = Path.GetFullPath(args.Length > 0 ? args[0] : "device-data");
		device = start(data);
		show();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				switch (words[0])
				{
					case "tap":
						if (!device.Tap(string.Join(" ", words, 1, words.Length - 1)))
							Console.WriteLine("(nothing took the tap)");
						break;
					case "slide":
						device.Slide(words[1], int.Parse(words[2]));
						break;
					case "back": device.Back(); break;
					case "wait": device.Wait(double.Parse(words[1])); break;
					case "restart":
						device.Close();
						device = start(data);
						break;
					case "set":
						if (words[1] == "online") device.Online = bool.Parse(words[2]);
						else if (words[1] == "store") device.StoreInstalled = bool.Parse(words[2]);
						else if (words[1] == "model") device.Model = words[2];
						break;
					case "screen": break;
					case "quit": return;
					default: Console.WriteLine("(unknown command)"); break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("crash: " + e);
			}
			show();
		}
	}
}
