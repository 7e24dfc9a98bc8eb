// The device that runs the app here (a stand-in of a phone, not a real one): `dotnet run --project stubs/Device [-- --data DIR]`.
// It prints the screen, then reads one command a line from standard input and prints the screen after it; every
// answer ends with a line "--". The app's own console output and log go to standard error.
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using Android.Runtime;

namespace Device
{
	static class Program
	{
		const string End = "--";

		static int Main (string [] args)
		{
			string data = null;
			for (int i = 0; i < args.Length; i++) {
				if (args [i] == "--data" && i + 1 < args.Length)
					data = args [++i];
				else {
					Console.Error.WriteLine ("usage: Device [--data DIR]");
					return 2;
				}
			}
			var screen = new StreamWriter (Console.OpenStandardOutput (), new UTF8Encoding (false)) { NewLine = "\n" };
			Console.SetOut (Console.Error);
			// An exception on one of the app's own threads is shown as a crash; the device carries on.
			ExceptionHandling.SetUnhandledExceptionHandler (e => { Host.ReportCrash (e); return true; });
			using (var phone = Phone.Start (data)) {
				screen.Write (phone.Screen ());
				screen.WriteLine (End);
				screen.Flush ();
				string line;
				while ((line = Console.In.ReadLine ()) != null && line.Trim () != "quit") {
					screen.Write (phone.Execute (line));
					screen.WriteLine (End);
					screen.Flush ();
				}
			}
			return 0;
		}
	}
}
