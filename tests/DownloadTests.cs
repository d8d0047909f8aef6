using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using PSP;
using Xunit;

// Downloads through the stand-in of the maker's server (stubs/server/go.py on 127.0.0.1:8406, the server
// tools/servers.xml lists), which also serves the test's folder.
public class DownloadTests : IDisposable
{
	/// <summary>
	/// The address tools/servers.xml is expected to list as its first server.
	/// </summary>
	const string Site = "http://127.0.0.1:8406/";
	readonly string folder, clip;
	readonly string batch = Path.Combine(Host.Bin, "batch.pspvc");
	readonly string downloads = Path.Combine(Host.Bin, "downloads");
	/// <summary>
	/// Filled from the server's error-stream thread, so every read and write takes a lock.
	/// </summary>
	readonly List<string> requests = new List<string>();
	readonly Process site;
	MainForm form;

	public DownloadTests()
	{
		Host.Reset();
		folder = Host.Folder("download");
		clip = Host.Clip(Path.Combine(folder, "clip.flv"));
		File.Delete(batch);
		File.Delete(Path.Combine(Host.Bin, "download_log.txt"));
		// The handler is attached before BeginErrorReadLine so no early line is lost. Reading the
		// first stdout line blocks until the server reports its address.
		site = Stub("python3", "go.py", folder);
		site.ErrorDataReceived += (s, e) => { lock (requests) requests.Add(e.Data); };
		site.BeginErrorReadLine();
		Assert.Contains("127.0.0.1:8406", site.StandardOutput.ReadLine());
	}

	public void Dispose()
	{
		// form is null if the test never started one.
		form?.Quit();
		site.Kill();
		File.Delete(batch);
		foreach (string file in Directory.GetFiles(downloads))
			File.Delete(file);
	}

	static Process Stub(string program, string name, params string[] args)
	{
		// The script is found relative to Host.Bin, and every argument is quoted so paths with
		// spaces survive.
		string line = string.Join(" ", new[] { Path.Combine(Host.Bin, "..", "stubs", "server", name) }.Concat(args).Select(a => "\"" + a + "\""));
		return Process.Start(new ProcessStartInfo(program, line) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
	}

	// The text of a control or strip item of the form
	string Text(string name)
	{
		// Read by reflection, so it works for Controls and ToolStrip items, both of which have
		// Text.
		return Host.Do(() => { object item = Host.Field(form, name); return (string)item.GetType().GetProperty("Text").GetValue(item); });
	}

	int Fetched(string file)
	{
		// Matches only when the file name ends the request target just before " HTTP". A link with
		// a query after the file, such as ?rate=50000, is not counted.
		lock (requests)
			return requests.Count(line => line != null && line.Contains("GET /go/go.php?check=2006&site=") && line.Contains(file + " HTTP"));
	}

	// Types the link and name on the download page, picks this machine's server (and "Convert when done" into the test's folder) and clicks Download
	void Download(string url, string name = "", bool convert = false)
	{
		// Each call starts a new form and stores it in form so Dispose can close it.
		form = Host.Start("-o", folder);
		Host.Do(() =>
		{
			form.Get<CheckBox>("autoconvertBox").Checked = convert;
			// Index 1 uses the first <link> from servers.xml.
			form.Get<ComboBox>("serverBox").SelectedIndex = 1;
			form.Get<TextBox>("urlBox").Text = url;
			form.Get<TextBox>("FilenameBox").Text = name;
		});
		form.Call("DownloadButtonClick");
	}

	[Fact]
	public void DownloadsAVideoThroughTheServerAndLoadsIt()
	{
		Download(Site + "clip.flv?rate=50000", "single");
		Assert.True(Host.WaitFor(() => Text("statusLabel") != "0 %", 10), Text("progressText"));
		Assert.StartsWith("» Downloading: ", Text("progressText"));
		Assert.True(Host.WaitFor(() => Host.Messages.Contains("Download complete!"), 30), string.Join("\n", requests));
		string single = Path.Combine(downloads, "single.flv");
		Assert.Equal(File.ReadAllBytes(clip), File.ReadAllBytes(single));
		// The original link is URL-encoded, with lowercase hex escapes, into the site parameter.
		Assert.Equal(Site + "go/go.php?check=2006&site=http%3a%2f%2f127.0.0.1%3a8406%2fclip.flv%3frate%3d50000", Text("textBox2"));
		Assert.Equal(Host.Bin + @"\downloads\single.flv", Text("textBox1"));
		Assert.Contains("320x240", Text("videoInfo"));
		Assert.StartsWith("PSPVC :: PSP Video Converter", File.ReadAllText(Path.Combine(Host.Bin, "download_log.txt")));
		Assert.Equal("", Text("urlBox"));
	}

	[Fact]
	public void DownloadsABatchRetryingAShortFileThreeTimes()
	{
		// An 8-byte file can't be a valid video. The test expects one attempt plus three retries,
		// four fetches in all.
		File.WriteAllText(Path.Combine(folder, "short.flv"), "no video");
		File.WriteAllText(batch, "short|" + Site + "short.flv\r\nbatched|" + Site + "clip.flv");
		Download("<batch>");
		Assert.True(Host.WaitFor(() => Host.Messages.Count > 0, 60), string.Join("\n", requests));
		Assert.Equal(new[] { "Downloads complete, but some of them failed." }, Host.Messages);
		Assert.Equal(4, Fetched("short.flv"));
		Assert.Equal(1, Fetched("clip.flv"));
		Assert.Equal(File.ReadAllBytes(clip), File.ReadAllBytes(Path.Combine(downloads, "batched.flv")));
		string log = File.ReadAllText(Path.Combine(Host.Bin, "download_log.txt")).Replace("\r\n", "\n");
		Assert.Contains(" » [ Task ] - 1 » FAIL!\n » [ Name ] - \"short\"", log);
		Assert.Contains(" » [ Task ] - 2 » SUCCESS!\n » [ Name ] - \"batched\"\n » [ Link ] - " + Site + "clip.flv", log);
		Assert.Equal(1, Host.Do(() => form.Get<ComboBox>("jobBox").Items.Count));
	}

	[Fact]
	public void ABatchConvertedWhenDoneDownloadsAndConvertsEveryFile()
	{
		File.WriteAllText(batch, "first|" + Site + "clip.flv\r\nsecond|" + Site + "clip.flv\r\n");
		Download("<batch>", convert: true);
		// Done means the second file is converted and the form is idle again.
		Assert.True(Host.WaitFor(() => File.Exists(Path.Combine(folder, "second.mp4")) && Host.Do(() => !form.isRunning && form.Get<Button>("button3").Enabled), 240), Host.Log());
		// Both batch entries fetch clip.flv, so it is requested twice.
		Assert.Equal(2, Fetched("clip.flv"));
		Assert.Equal(2, Regex.Matches(File.ReadAllText(Path.Combine(Host.Bin, "download_log.txt")), "SUCCESS!").Count);
		Assert.Contains("codec_type=video", Host.Probe(Path.Combine(folder, "first.mp4")));
	}

	[Fact]
	public void CancelStopsARunningDownload()
	{
		Download(Site + "clip.flv?rate=20000", "cancelled");
		Assert.True(Host.WaitFor(() => Text("statusLabel") != "0 %", 10), Text("progressText"));
		form.Call("CancelDownloadClick");
		Assert.Equal("» Status: download cancelled by user!", Text("progressText"));
		Assert.False(Host.Do(() => form.Get<Button>("cancelDownload").Visible));
		Assert.Contains("Download cancelled by user!", Host.Log());
		string part = Path.Combine(downloads, "cancelled.flv");
		// The partial file's size is taken right after cancelling. It must stay the same over 3 s
		// and be smaller than the full clip.
		long size = File.Exists(part) ? new FileInfo(part).Length : 0;
		System.Threading.Thread.Sleep(3000);
		Assert.Equal(size, File.Exists(part) ? new FileInfo(part).Length : 0);
		Assert.True(size < new FileInfo(clip).Length);
		Assert.Empty(Host.Messages);
		Assert.Equal("", Text("textBox1"));
	}

	[Fact]
	public void RefusesABadLinkAnEmptyNameAndAShortOrMissingBatch()
	{
		// Preset answer for the question shown when the batch list is missing.
		Host.Answer = DialogResult.No; // the missing batch asks to open the maker's batch page: no
		Download("www.example/video", "bad");
		Host.Do(() => form.Get<TextBox>("urlBox").Text = Site + "clip.flv");
		Host.Do(() => form.Get<TextBox>("FilenameBox").Text = "");
		form.Call("DownloadButtonClick");
		Host.Do(() => form.Get<TextBox>("urlBox").Text = "<batch>");
		File.WriteAllText(batch, "one|" + Site + "clip.flv");
		form.Call("DownloadButtonClick");
		File.Delete(batch);
		form.Call("DownloadButtonClick");
		Assert.True(Host.WaitFor(() => Host.Messages.Count >= 4, 10), string.Join("\n", Host.Messages));
		Assert.Equal(new[] { "Invalid URL!", "Please enter a file name for the download.",
			"The batch list needs at least two downloads.", "No batch list (batch.pspvc) found. Open the batch list page?" }, Host.Messages);
		// Gives any late request line time to arrive before asserting that none reached the
		// server.
		System.Threading.Thread.Sleep(1000);
		Assert.Empty(requests);
		Assert.False(File.Exists(Path.Combine(Host.Bin, "download_log.txt")));
	}

	[Fact]
	public void ServerModeDownloadsAndConvertsTheRequest()
	{
		string setup = Path.Combine(Host.Bin, "tools", "setup.xml");
		var doc = new XmlDocument();
		doc.Load(setup);
		// Index 5 is the output folder and index 6 the server, matching the order updateSettings
		// writes.
		doc.GetElementsByTagName("set")[5].InnerText = folder;
		doc.GetElementsByTagName("set")[6].InnerText = "1";
		doc.Save(setup);
		// The script prints "waiting" once its request is ready. The form, started with no
		// arguments, is expected to pick up the request itself.
		Process server = Stub("sh", "pspvc-server", Host.Bin, Site + "clip.flv", "served", "127.0.0.1", "avc_true");
		try
		{
			Assert.Contains("waiting", server.StandardOutput.ReadLine());
			form = Host.Start();
			Assert.True(Host.WaitFor(() => File.Exists(Path.Combine(folder, "served.mp4")), 120), Host.Log());
			Assert.True(Host.WaitFor(() => Host.Do(() => !form.isRunning && form.Get<Button>("button3").Enabled), 120), Host.Log());
			Assert.True(form.serverActive);
			Assert.Equal("download", Text("presetBox"));
			Assert.Contains("codec_name=h264|codec_type=video|width=364|height=272", Host.Probe(Path.Combine(folder, "served.mp4")));
			Assert.Equal(1, Fetched("clip.flv"));
			Assert.Empty(Host.Messages);
		}
		finally
		{
			// Stopped by process id. The leftover request file is deleted so no later form sees
			// it.
			Host.Run("kill", server.Id.ToString());
			server.WaitForExit(5000);
			File.Delete(Path.Combine(Host.Bin, "tools", "server_request.txt"));
		}
	}
}
