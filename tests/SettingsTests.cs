/*
 * Checks what MainForm keeps between runs and what its switches and options do: presets in
 * bin/presets, the language file, options and counters in tools/setup.xml, every command-line
 * switch, waiting for another process, encoder priority, the codec pack question and the shutdown
 * countdown. Setup.xml is read as the plain list of its set values, so tests address settings by
 * position, starting each time from the shipped file that Host.Reset copies.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PSP;
using Xunit;

public class SettingsTests
{
	static readonly string Presets = Path.Combine(Host.Bin, "presets");
	readonly string folder;

	public SettingsTests()
	{
		Host.Reset();
		folder = Host.Folder("settings");
	}

	static readonly string SetupXml = Path.Combine(Host.Bin, "tools", "setup.xml");

	static string[] Setup()
	{
		// Each set element's text in file order, empty for an empty element; index 3 holds the
		// language file and index 11, the last, the run count.
		return Regex.Matches(File.ReadAllText(SetupXml), "<set>(.*)</set>").Cast<Match>().Select(set => set.Groups[1].Value).ToArray();
	}

	static void TimesUsed(int times)
	{
		// Only the last set, the one right before </settings>, gets the number: TimesUsed(3) turns
		// <set>7</set></settings> into <set>3</set></settings>.
		File.WriteAllText(SetupXml, Regex.Replace(File.ReadAllText(SetupXml), @"\d*</set>(\s*</settings>)", times + "</set>$1"));
	}

	static string Preset(string name)
	{
		// Line ends are unified and the text trimmed so a saved preset compares equal to the one
		// written.
		return File.ReadAllText(Path.Combine(Presets, name + ".xml")).Replace("\r\n", "\n").Trim();
	}

	static void Choose(MainForm form, string box, string item)
	{
		// An item missing from the list gives index -1, which clears the selection.
		Host.Do(() => { ComboBox combo = form.Get<ComboBox>(box); combo.SelectedIndex = combo.Items.IndexOf(item); });
	}

	// With the save-preset button, answering its file dialog
	static string SavePreset(MainForm form, string name)
	{
		Host.ChooseFiles(Path.Combine(Presets, name + ".xml"));
		form.Call("SavePresetClick");
		return Preset(name);
	}

	static bool Ready(MainForm form)
	{
		return Host.Do(() => !form.isRunning && form.Get<Button>("button3").Enabled && !form.Get<Button>("button2").Visible);
	}

	[Fact]
	public void SavesAPresetAndBringsItBackFromTheBoxAndTheCommandLine()
	{
		// every kind of setting off its default, on another device
		string preset = Preset("PSPVC - Default Configuration");
		// The pattern needs '>' right after the name, so the change for pad leaves pad_up alone;
		// volume>300 turns <volume>x< into <volume>300<.
		foreach (string change in new[] { "abitrate>12", "arepair>True", "volume>300", "delay>150", "resolution>2", "pass>False",
			"device>1", "pad>True", "padcolor>#FF0000", "pad_up>8", "crop_auto>True", "crop_manual>False", "hue>40", "saturation>15",
			"font>Verdana, Size: 20", "logo_offset1>False", "logo_offset3>True", "quant_min>5", "quant_max>20", "force>True" })
			preset = Regex.Replace(preset, "<" + change.Split('>')[0] + ">[^<]*<", "<" + change + "<");
		File.WriteAllText(Path.Combine(Presets, "settings test.xml"), preset);
		File.WriteAllText(Path.Combine(Presets, "settings bad.xml"), preset.Replace("<volume>300<", "<volume>loud<"));
		MainForm form = Host.Start();
		try
		{
			Choose(form, "presetBox", "settings test");
			Assert.Equal(preset, SavePreset(form, "settings saved"));
			Assert.Equal("settings saved", form.Get<ComboBox>("presetBox").Text);
			Choose(form, "presetBox", "settings bad");
			// Loading the bad preset raises exactly one message, the language's preset_err text.
			Assert.Equal(form.languageMsg("preset_err"), Host.Messages.Single());
			form.Quit();

			// The switch names the preset with other capitals and the .xml extension and still
			// selects it.
			form = Host.Start("-preset", "Settings Saved.xml");
			Assert.Equal("settings saved", form.Get<ComboBox>("presetBox").Text);
			Assert.Equal(preset, SavePreset(form, "settings switch"));
		}
		finally
		{
			form.Quit();
			// Every preset file written here starts with "settings ", so all are removed even when
			// an assertion fails.
			foreach (string file in Directory.GetFiles(Presets, "settings *.xml"))
				File.Delete(file);
		}
	}

	[Fact]
	public void ListsSwitchesAndKeepsTheLanguage()
	{
		string other = Path.Combine(Host.Bin, "language", "Testish.xml");
		// The second language file is English with two texts changed, which makes its use visible.
		File.WriteAllText(other, File.ReadAllText(Path.Combine(Host.Bin, "language", "English.xml")).Replace("Shutting down in", "Testish: off in").Replace("Status: ready", "Testish: ready"));
		try
		{
			MainForm form = Host.Start();
			Assert.Equal(new[] { "» PSPVC Language", "English", "Testish" }, Host.Do(() => form.Get<ComboBox>("languageBox").Items.Cast<string>().ToArray()));
			Choose(form, "languageBox", "Testish");
			// statsShutdwn keeps the [sec] placeholder of the chosen language.
			Assert.Equal("Testish: off in [sec] seconds...", form.Get<string>("statsShutdwn"));
			form.Quit();
			Assert.Equal("Testish.xml", Setup()[3]);

			form = Host.Start();
			Assert.Equal("» Testish: ready", form.Get<Label>("progressText").Text);
			form.Quit();
		}
		finally
		{
			File.Delete(other);
		}
	}

	[Fact]
	public void KeepsTheOptionsCountsStartsAndAsksForADonationOnTheFifthClose()
	{
		// The count starts at 3, so this run's close makes 4 and the next run's close is the
		// fifth.
		TimesUsed(3);
		MainForm form = Host.Start();
		Host.Do(() =>
		{
			form.Get<CheckBox>("playSound").Checked = false;
			form.Get<CheckBox>("openFolder").Checked = true;
			form.Get<CheckBox>("engineUpdate").Checked = true;
			form.Get<ComboBox>("alangBox").SelectedIndex = 3;
			form.Get<ComboBox>("slangBox").SelectedIndex = 5;
			form.Get<TextBox>("folderPath").Text = folder;
		});
		form.Quit();
		Assert.Null(Host.OpenForm("donation"));
		// Positions 7 and 8 are empty, hence the three spaces; the final 4 is the count after this
		// close.
		Assert.Equal("False True True English.xml " + Host.Bin + " " + folder + " 0   3 5 4", string.Join(" ", Setup()));

		form = Host.Start();
		string expected = "playSound=False openFolder=True engineUpdate=True alangBox=3 slangBox=5 folderPath=" + folder;
		Assert.Equal(expected, Values(form, expected));
		// Close without Dispose leaves the form alive so the donation form can be inspected.
		Host.Do(() => form.Close());
		Form donation = Host.OpenForm("donation");
		Assert.NotNull(donation);
		Assert.Equal(form.languageMsg("splash_donate"), Host.Do(() => ((Donate.donation)donation).label1.Text));
		Assert.False(Host.Do(() => form.Visible));
		Host.Do(() => ((Button)Host.Field(donation, "closeButton")).PerformClick());
		// Pressing the donation form's close button finishes the closing, and the count goes back
		// to 0.
		Assert.True(Host.WaitFor(() => Host.Do(() => form.IsDisposed), 10));
		Assert.Equal("0", Setup()[11]);

		// started with switches: no donation
		TimesUsed(4);
		// A start with switches still counts, 4 to 5, but shows no donation.
		Host.Start("-t", "switches").Quit();
		Assert.Null(Host.OpenForm("donation"));
		Assert.Equal("5", Setup()[11]);
	}

	[Fact]
	public void EverySwitchReachesItsControl()
	{
		string clip = Host.Clip(Path.Combine(folder, "clip.mp4"), 2);
		File.WriteAllText(Path.Combine(folder, "clip.srt"), "1\n00:00:00,000 --> 00:00:01,000\nHello\n");
		string mkv = Path.Combine(folder, "clip.mkv");
		// The mkv carries the subtitle track tagged eng, so -subl eng can select it.
		Host.Run("ffmpeg", "-loglevel error -i " + clip + " -i " + folder + "/clip.srt -c copy -metadata:s:s:0 language=eng " + mkv);
		// switch, value, control=what it holds
		string[] table = { "at 1 trackBox=0", "ab 128 comboBox1=13", "hz 48000 comboBox2=5", "ac 2 comboBox3=2", "vol 300 trackBar1=300",
			"delay 150 delayBar=150", "dev 2 deviceBox=1", "vb 768 bitrateBox=85", "fps 3 framerateBox=2", "res 320x176 customResX=320",
			"rzr 2 resizeBox=1", "asp 3 aspectBox=2", "avc 0 codecBox=False", "pass 2 pass2=True", "pad 1 padBox=True", "pad_t 8 padUp=8",
			"pad_b 6 padDown=6", "pad_l 4 padLeft=4", "pad_r 2 padRight=2", "crop 1 enableCropBox=True", "acrop 0 cropButton=True",
			"crop_t 2 cropUp=2", "crop_b 4 cropDown=4", "crop_l 6 cropLeft=6", "crop_r 8 cropRight=8", "tweak 1 tweakBox=True",
			"hue 20 hueBar=20", "sat 1.5 saturationBar=15", "bri 10 brightBar=10", "con 1.2 contrastBar=12", "shp 30 sharpBar=30",
			"ldk 3 contourBar=3", "dil 1 deinterlaceBox=True", "cmx 1 matrixBox=True", "dbl 10 deblockBar=10", "dno 5 noiseBar=5",
			"rot 90 rotateBox=2", "flip 1 flipBox=True", "rev 1 reverseBox=True", "subs 1 subcheckBox=True", "subl eng subBox=1",
			"subf extra.srt subtitleBox=extra.srt", "qmin 4 quantizerMinBox=4", "qmax 30 quantizerMaxBox=30", "cq 20 crfBar=20",
			"threads 3 threads=3", "mblocks 1 macroBox=True", "mest 6 motionBar=5", "mcmp 4 cmpBox=3", "trellis 2 trellisBar=2",
			"prange 12 rangeBar=12", "bframe 3 bframeBar=3", "mq 7 DecisionBar=7", "job 1 jobList.Count=1" };
		// Each row "switch value control=expected" becomes the pair -switch value, and the third
		// fields joined by spaces are compared with Values, so a failure shows which control
		// differs; -sat 1.5 lands on the bar as 15 and -con 1.2 as 12.
		MainForm form = Host.Start(new[] { "-i", mkv, "-t", "switched", "-o", folder }.Concat(table.SelectMany(row => new[] { "-" + row.Split(' ')[0], row.Split(' ')[1] })).ToArray());
		string expected = string.Join(" ", table.Select(row => row.Split(' ')[2]));
		Assert.Equal(expected, Values(form, expected));
		form.Quit();

		// a later switch undoes an earlier one (or the preset's)
		expected = "pass1=True padBox=False padBox.Enabled=True enableCropBox=False enableCropBox.Enabled=True";
		// Each pair turns an option on, then off; the later value wins and the box stays enabled.
		form = Host.Start("-i", clip, "-pass", "2", "-pass", "1", "-pad", "1", "-pad", "0", "-crop", "1", "-crop", "0");
		Assert.Equal(expected, Values(form, expected));
		form.Quit();

		form = Host.Start("-i", clip, "-vol", "loud");
		Assert.Equal("Invalid Command Line!", Host.Messages.Last());
		Assert.True(Host.Do(() => form.IsDisposed));
	}

	// "name=value ..." of the named controls: Checked, Value, SelectedIndex or Text, or the property after a dot
	static string Values(MainForm form, string names)
	{
		return Host.Do(() => string.Join(" ", names.Split(' ').Select(pair => pair.Split('=')[0]).Select(name =>
		{
			object control = Host.Field(form, name.Split('.')[0]);
			// The first of these properties the control's type has is read: a CheckBox gives
			// Checked before Text, a ComboBox SelectedIndex before Text, and jobList.Count reads
			// Count of the field.
			string property = name.Contains(".") ? name.Split('.')[1] : new[] { "Checked", "Value", "SelectedIndex", "Text" }.First(p => control.GetType().GetProperty(p) != null);
			return name + "=" + control.GetType().GetProperty(property).GetValue(control);
		})));
	}

	[Fact]
	public void WaitsForTheNamedProgramToEndBeforeConverting()
	{
		string clip = Host.Clip(Path.Combine(folder, "clip.mp4"), 2);
		string waiter = Path.Combine(folder, "pspvcwaiter");
		// A copy of sleep named pspvcwaiter gives a process of that name that lives 15 seconds.
		Host.Run("cp", "/bin/sleep " + waiter);
		using (Process other = Process.Start(waiter, "15"))
		{
			MainForm form = Host.Start("-i", clip, "-t", "waited", "-o", folder, "-wait", "pspvcwaiter");
			try
			{
				// Nothing may start in the first 5 seconds; it must then start within 30, and only
				// after the waiter ended.
				Assert.False(Host.WaitFor(() => Host.Log().Contains("Conversion started"), 5));
				Assert.True(Host.WaitFor(() => Host.Log().Contains("Conversion started"), 30), Host.Log());
				Assert.True(other.HasExited);
				Assert.True(Host.WaitFor(() => Ready(form), 120), Host.Log());
			}
			finally
			{
				form.Quit();
			}
		}
		Assert.Contains("height=272", Host.Probe(Path.Combine(folder, "waited.mp4")));
	}

	[Fact]
	public void BothPriorityBoxesSetTheRunningEncoderAndFollowEachOther()
	{
		// Sixty seconds of 640x360 keep the encoder running while both boxes are changed.
		string clip = Host.Clip(Path.Combine(folder, "long.mp4"), 60, "640x360");
		MainForm form = Host.Start("-i", clip, "-t", "priority", "-o", folder);
		try
		{
			form.Call("Button3Click");
			Assert.True(Host.WaitFor(() => Host.Log().Contains("Conversion started"), 30), Host.Log());
			Action<ProcessPriorityClass> encoders = wanted => Assert.All(Process.GetProcessesByName("ffmpeg"), encoder => Assert.Equal(wanted, encoder.PriorityClass));
			Choose(form, "priorityBox", "Below Normal");
			ToolStripComboBox strip = form.Get<ToolStripComboBox>("toolStripPriority");
			Assert.Equal("Below Normal", Host.Do(() => strip.Text));
			encoders(ProcessPriorityClass.BelowNormal);
			// Index 5 of the tool strip is Low, which the main box follows and the encoder gets as
			// Idle.
			Host.Do(() => strip.SelectedIndex = 5);
			Assert.Equal("Low", form.Get<ComboBox>("priorityBox").Text);
			encoders(ProcessPriorityClass.Idle);
			form.Call("Button2Click");
			Assert.True(Host.WaitFor(() => Ready(form), 30), Host.Log());
		}
		finally
		{
			form.Quit();
		}
	}

	// The priority chosen before Convert is set on the encoders the program starts (ffmpeg.exe: here its stand-in) and on those they start
	[Fact]
	public void APriorityChosenBeforeConvertReachesEveryEncoder()
	{
		MainForm form = Host.Start("-i", Host.Clip(Path.Combine(folder, "clip.mp4"), 20, "640x360"), "-t", "low", "-o", folder);
		Choose(form, "priorityBox", "Low");
		form.Call("Button3Click");
		var seen = new System.Collections.Generic.List<string>();
		Host.WaitFor(() =>
		{
			// ps prints elapsed seconds, nice, command and arguments; splitting into at most four
			// words keeps the arguments whole, and rows with 0 elapsed seconds are skipped.
			seen.AddRange(Host.Run("ps", "-eo etimes=,ni=,comm=,args=").Split('\n').Select(line => line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries))
				.Where(words => words.Length == 4 && words[0] != "0" && (words[2] == "ffmpeg" || words[3].Contains("ffmpeg_old.py"))).Select(words => words[1]));
			return Ready(form) && File.Exists(Path.Combine(folder, "low.mp4"));
		}, 240);
		form.Quit();
		Assert.NotEmpty(seen);
		// Low should appear as nice 19 in every collected row.
		Assert.All(seen, nice => Assert.Equal("19", nice));
	}

	[Fact]
	public void AsksOnceForTheCodecPackThenOnlyLogsIt()
	{
		string cpack = Path.Combine(Host.Bin, "tools", "cpack.ind");
		File.Delete(cpack);
		MainForm form = Host.Start();
		Form ask = Host.OpenForm("codecpack");
		Assert.NotNull(ask);
		Host.Do(() => ((Button)Host.Field(ask, "button1")).PerformClick());
		// The answer is written to the marker, so the next start only logs a warning.
		Assert.Equal(":(", File.ReadAllText(cpack));
		form.Quit();

		Host.Start().Quit();
		Assert.Null(Host.OpenForm("codecpack"));
		Assert.Contains("Uh Ohh! CCCP not installed - this might cause problems!!", Host.Log());
	}

	[Fact]
	public void CountsDownAfterTheConversionAndCallsShutdownUnlessCancelled()
	{
		string clip = Host.Clip(Path.Combine(folder, "clip.mp4"), 2);
		string log = Path.Combine(folder, "shutdown.log");
		Environment.SetEnvironmentVariable("PSPVC_SHUTDOWN_LOG", log);
		// The cancel question stays open so the countdown runs under it.
		Host.Held.Add("Cancel Shutdown?");
		MainForm form = Host.Start("-i", clip, "-t", "last", "-o", folder);
		Func<string> status = () => form.Get<Label>("progressText").Text;
		try
		{
			Host.Do(() => form.Get<CheckBox>("shutdownBox").Checked = true);
			form.Call("Button3Click");
			Assert.True(Host.WaitFor(() => Host.OpenForm("MessageBoxForm") != null, 120), Host.Log());
			Assert.True(Host.WaitFor(() => status() == "» Shutting down in 25 seconds...", 10), status());
			Assert.True(Host.WaitFor(() => File.Exists(log), 40), status());
			Assert.Contains("Shutdown -f -s -t 0", File.ReadAllText(log));
			Assert.Equal("» Shutting down in 0 seconds...", status());

			// the box is the cancel button
			Host.Held.Clear();
			// Released from Held, the box gets Host's Yes, which cancels: status back to ready and
			// the timer off.
			Assert.True(Host.WaitFor(() => status() == "» Status: ready", 10), status());
			Assert.False(form.Get<System.Windows.Forms.Timer>("shutdownTimer").Enabled);
		}
		finally
		{
			Host.Held.Clear();
			// Cleared in finally so later tests answer every box and write no shutdown log.
			Environment.SetEnvironmentVariable("PSPVC_SHUTDOWN_LOG", null);
			form.Quit();
		}
	}
}
