// Stand-in part of Microsoft.AspNetCore.Components.WebView.WindowsForms: the renderer that WebView2
// is on Windows. One Chromium process for the program opens each view's page in a --app window;
// EVVOTIA_BROWSER replaces the command ("none" or empty opens nothing). When the command names a
// --remote-debugging-port (headless runs), later pages are opened through that port.
using System.Diagnostics;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
	internal static class Browser
	{
		private static readonly string[] Flags = { "--no-sandbox", "--no-first-run", "--disable-background-networking", "--disable-component-update", "--disable-sync", "--test-type", "--autoplay-policy=no-user-gesture-required" };
		private static readonly object Gate = new();
		private static Process? _process;
		private static string? _profileDirectory;

		private static string Command => Environment.GetEnvironmentVariable("EVVOTIA_BROWSER") ?? "chromium";

		/// <summary>Whether pages open in windows on the display (not headless, not none).</summary>
		public static bool OpensWindows => Command.Trim() is not ("" or "none") && !Command.Contains("--headless");

		public static void Open(string url)
		{
			var command = Command;
			var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0] == "none")
			{
				return;
			}
			lock (Gate)
			{
				var debuggingPort = Regex.Match(command, @"--remote-debugging-port=(\d+)");
				if (_process != null && !_process.HasExited && debuggingPort.Success)
				{
					using var http = new HttpClient();
					http.PutAsync($"http://127.0.0.1:{debuggingPort.Groups[1].Value}/json/new?{url}", null).Result.EnsureSuccessStatusCode();
					return;
				}
				if (_profileDirectory == null)
				{
					_profileDirectory = Directory.CreateTempSubdirectory("evvotia-browser-").FullName;
					AppDomain.CurrentDomain.ProcessExit += (_, _) => Stop();
				}
				// A small shell runs the browser and ends it when the program is gone, however it ended.
				var start = new ProcessStartInfo("/bin/sh") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
				start.ArgumentList.Add("-c");
				start.ArgumentList.Add("program=$1; shift; \"$@\" & browser=$!; "
					+ "while kill -0 $program 2>/dev/null && kill -0 $browser 2>/dev/null; do sleep 1; done; kill $browser 2>/dev/null");
				start.ArgumentList.Add("sh");
				start.ArgumentList.Add(Environment.ProcessId.ToString());
				foreach (var argument in words.Concat(Flags))
				{
					start.ArgumentList.Add(argument);
				}
				start.ArgumentList.Add("--user-data-dir=" + _profileDirectory);
				start.ArgumentList.Add("--app=" + url);
				var process = Process.Start(start)!;
				process.OutputDataReceived += (_, _) => { };
				process.ErrorDataReceived += (_, _) => { };
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
				// A second start hands the page to the running browser and ends at once.
				if (_process == null || _process.HasExited)
				{
					_process = process;
				}
			}
		}

		private static void Stop()
		{
			lock (Gate)
			{
				try
				{
					if (_process != null && !_process.HasExited)
					{
						_process.Kill(true);
						_process.WaitForExit(5000);
					}
					if (_profileDirectory != null)
					{
						Directory.Delete(_profileDirectory, true);
					}
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
