// Plain stand-in for Managed DirectX 1.0.2902.0's Microsoft.DirectX.AudioVideoPlayback,
// a Windows (DirectShow) renderer that does not exist here. It exists so that the program's
// own code runs: a Video opens its file (or the source an .avs script names), learns duration
// and frame rate from ffprobe, and keeps position and playing state against the wall clock.
// It draws nothing and plays no sound. Only the members PSPVC calls are here.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.DirectX
{
	internal static class StandIn { }
}

namespace Microsoft.DirectX.AudioVideoPlayback
{
	public class Video : IDisposable
	{
		readonly double duration, frameTime;
		double pos;      // position when last started, paused or sought
		DateTime since;  // wall-clock time of that, while playing
		bool playing;
		readonly Audio audio = new Audio();

		public Video(string fileName)
		{
			string file = Source(fileName, 0);
			if (file == null) throw new FileNotFoundException("No source in " + fileName, fileName);
			Process p = Process.Start(new ProcessStartInfo("ffprobe",
				"-v error -show_entries format=duration:stream=avg_frame_rate -of default=nw=1 \"" + file + "\"")
				{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true });
			p.StandardError.ReadToEndAsync();
			string info = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Match d = Regex.Match(info, @"^duration=([\d.]+)", RegexOptions.Multiline);
			if (p.ExitCode != 0 || !d.Success) throw new InvalidDataException("Cannot render " + fileName);
			duration = double.Parse(d.Groups[1].Value, CultureInfo.InvariantCulture);
			foreach (Match r in Regex.Matches(info, @"^avg_frame_rate=(\d+)/(\d+)", RegexOptions.Multiline))
			{
				double n = double.Parse(r.Groups[1].Value), m = double.Parse(r.Groups[2].Value);
				if (n > 0 && m > 0) { frameTime = m / n; break; }
			}
		}

		// The media file behind a name: an .avs script's DirectShowSource/AVISource, MPEG2Source
		// (through the .d2v, whose lines name the source) or Import; with '/' and the real case.
		static string Source(string name, int depth)
		{
			string f = RealPath(name);
			if (depth > 4 || !File.Exists(f)) return null;
			string ext = Path.GetExtension(f).ToLowerInvariant();
			if (ext == ".d2v")
			{
				foreach (string line in File.ReadAllLines(f))
				{
					string s = RealPath(line.Trim());
					if (line.Trim().Length > 0 && File.Exists(s) && !s.EndsWith(".d2v", StringComparison.OrdinalIgnoreCase)) return s;
				}
				return null;
			}
			if (ext != ".avs") return f;
			foreach (Match m in Regex.Matches(File.ReadAllText(f),
				@"\b(DirectShowSource|AVISource|MPEG2Source|Import)\s*\(\s*""([^""]+)""", RegexOptions.IgnoreCase))
			{
				string s = Source(m.Groups[2].Value, depth + 1);
				if (s != null) return s;
			}
			return null;
		}

		// '\' to '/', then each part in the case it has on disk (the program lowercases some paths).
		internal static string RealPath(string path)
		{
			string p = path.Replace('\\', '/'), cur = p.StartsWith("/") ? "/" : "";
			foreach (string part in p.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string next = Path.Combine(cur, part), dir = cur.Length > 0 ? cur : ".";
				if (part != "." && part != ".." && Directory.Exists(dir))
				{
					string hit = null;
					foreach (string e in Directory.GetFileSystemEntries(dir))
					{
						string n = Path.GetFileName(e);
						if (n == part) { hit = n; break; }
						if (hit == null && string.Equals(n, part, StringComparison.OrdinalIgnoreCase)) hit = n;
					}
					if (hit != null) next = Path.Combine(cur, hit);
				}
				cur = next;
			}
			return cur;
		}

		public Control Owner { get; set; }
		public Audio Audio { get { return audio; } }
		public double Duration { get { return duration; } }
		public double AverageTimePerFrame { get { return frameTime; } }

		public bool Playing { get { Advance(); return playing; } }

		public double CurrentPosition
		{
			get { Advance(); return pos; }
			set { pos = Math.Max(0, Math.Min(value, duration)); since = DateTime.UtcNow; }
		}

		// While playing, the position follows real time; at the end it holds at Duration and stays playing,
		// as a DirectShow graph does until it is stopped, paused or sought.
		void Advance()
		{
			if (!playing) return;
			DateTime now = DateTime.UtcNow;
			pos += (now - since).TotalSeconds;
			since = now;
			if (pos >= duration) pos = duration;
		}

		public void Play() { Advance(); playing = true; since = DateTime.UtcNow; Advance(); }
		public void Pause() { Advance(); playing = false; }
		public void Stop() { playing = false; pos = 0; }
		public void Dispose() { playing = false; Owner = null; }
	}

	public class Audio : IDisposable
	{
		internal Audio() { }

		public Audio(string fileName)
		{
			if (!File.Exists(Video.RealPath(fileName))) throw new FileNotFoundException("Cannot open " + fileName, fileName);
		}

		public void Play() { }
		public void Dispose() { }
	}
}
