/*
 * End-to-end tests that run MainForm through the Host helper and check what comes out. Each test
 * gets a fresh folder and a 3-second 640x360 clip, starts the form with command-line arguments and
 * changes controls on the UI thread through Host.Do. Private handlers are invoked by name with
 * form.Call. The tests wait on log text and the Ready state, then inspect outputs with ffprobe or
 * ffmpeg. Log contents and Host.Messages serve as both evidence and assertion messages.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PSP;
using Xunit;

public class ConvertTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own folder and clip.
	/// </summary>
	readonly string folder;
	readonly string clip;

	public ConvertTests()
	{
		// Reset comes first so no state from an earlier test reaches the new folder or clip.
		Host.Reset();
		folder = Host.Folder("convert");
		clip = Host.Clip(Path.Combine(folder, "clip.mp4"), 3, "640x360");
	}

	static bool Ready(MainForm form)
	{
		// All three must hold: not running, Convert enabled and Stop hidden. Together they mark a
		// finished conversion rather than a pause between steps.
		return Host.Do(() => !form.isRunning && form.Get<Button>("button3").Enabled && !form.Get<Button>("button2").Visible);
	}

	// Analyses the clip (or keeps the form's, with a new log), converts it with the form's Convert button and waits for the end
	MainForm Convert(string title, System.Action<MainForm> settings = null, MainForm again = null)
	{
		// A reused form is not restarted. The log is deleted so the wait for "Conversion started"
		// sees only this run.
		MainForm form = again ?? Host.Start("-i", clip, "-t", title, "-o", folder);
		if (again != null)
		{
			File.Delete(Path.Combine(Host.Bin, "PSPVC.log"));
			Host.Do(() => form.Get<TextBox>("titleBox").Text = title);
		}
		if (settings != null)
			Host.Do(() => settings(form));
		// Up to 30 s for the start, then up to 240 s for the finish. The log is shown if either
		// wait fails.
		form.Call("Button3Click");
		Assert.True(Host.WaitFor(() => Host.Log().Contains("Conversion started"), 30), Host.Log());
		Assert.True(Host.WaitFor(() => Ready(form), 240), Host.Log());
		return form;
	}

	void Drop(MainForm form, string file)
	{
		// Simulates dropping one file, with a FileDrop payload and a null sender, as a drag onto
		// textBox1 would.
		form.Call("textBox1_DragDrop", null, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
	}

	// A missing file given on the command line is refused and the form stays; then a dropped clip, a 120 fps clip and a
	// VOB whose index names a moved source (its duration comes from the file itself) are analysed
	[Fact]
	public void AnalysesADroppedSource()
	{
		// The missing file must produce exactly this one message while the form stays usable for
		// the drops below.
		MainForm form = Host.Start("-i", Path.Combine(folder, "missing.avi"));
		Assert.Equal(new[] { "The file could not be found or read." }, Host.Messages);
		Drop(form, clip);
		try
		{
			Assert.Contains("640x360", form.Get<Label>("videoInfo").Text);
			Assert.Contains("25 fps", form.Get<Label>("videoInfo").Text);
			Assert.Contains("44100 Hz", form.Get<ComboBox>("trackBox").Text);
			Assert.Equal("clip", form.Get<TextBox>("titleBox").Text);
			// Automatic resolution gives 480x272 for this source.
			Assert.Equal("480", form.Get<TextBox>("customResX").Text);
			Assert.Equal("272", form.Get<TextBox>("customResY").Text);
			// 3 s at 25 fps is 75 frames.
			Assert.Equal(75, form.Get<TrackBar>("trimBar").Maximum);

			// 2 s at 120 fps gives 240 frames, and the rate is shown with a leading "~".
			Drop(form, Host.Clip(Path.Combine(folder, "fast.mp4"), 2, "320x240", false, 120));
			Assert.Contains("~ 120 fps", form.Get<Label>("videoInfo").Text);
			Assert.Equal(240, form.Get<TrackBar>("trimBar").Maximum);

			Host.Run("ffmpeg", "-loglevel error -y -i \"" + clip + "\" -c:v mpeg2video -c:a mp2 -f vob \"" + folder + "/dvd.vob\"");
			// The index's source line points into moved/, which doesn't exist, so the details must
			// come from the VOB itself.
			File.WriteAllText(Path.Combine(folder, "dvd.d2v"), "DGIndexProjectFile16\r\n1\r\n" + folder + "/moved/dvd.vob\r\n\r\nFINISHED  100.00% VIDEO\r\n");
			Drop(form, Path.Combine(folder, "dvd.vob"));
			Assert.Contains("640x360", form.Get<Label>("videoInfo").Text);
			Assert.Equal("dvd", form.Get<TextBox>("titleBox").Text);
		}
		finally
		{
			// Quit in finally so a failed assertion doesn't leave the form open for the next test.
			form.Quit();
		}
	}

	[Fact]
	public void ConvertsWithTheFormToPspMp4AndThumbnail()
	{
		// Default settings must give H.264 at 480x272 with AAC audio, plus a .jpg thumbnail beside
		// the .mp4.
		Convert("form").Quit();
		string probe = Host.Probe(Path.Combine(folder, "form.mp4"));
		Assert.Contains("codec_name=h264|codec_type=video|width=480|height=272", probe);
		Assert.Contains("codec_name=aac|codec_type=audio", probe);
		Assert.True(File.Exists(Path.Combine(folder, "form.jpg")));
		Assert.Contains("File muxed successfully!", Host.Log());
	}

	[Fact]
	public void ConvertsFromTheCommandLineAndCloses()
	{
		// Runs the built executable in its own process. -start 1 and -close 1 are expected to
		// convert and then exit without help from the test.
		string arguments = "\"" + Path.Combine(Host.Bin, "PSPVC.exe") + "\" -i \"" + clip + "\" -t cli -o \"" + folder + "\" -start 1 -close 1";
		using (Process program = Process.Start(new ProcessStartInfo("mono", arguments) { UseShellExecute = false }))
		{
			// Waits up to 240 s, and kills a process still running so it can't outlive the test.
			bool closed = program.WaitForExit(240000);
			if (!closed)
				program.Kill();
			Assert.True(closed, Host.Log());
		}
		Assert.Contains("width=480|height=272", Host.Probe(Path.Combine(folder, "cli.mp4")));
		Assert.True(File.Exists(Path.Combine(folder, "cli.jpg")));
	}

	[Fact]
	public void ConvertsTwoPassMpeg4AtAChosenSize()
	{
		Convert("mpeg4", form =>
		{
			// Index 2 of the first device's list is 368x208. Unchecking codecBox selects MPEG-4
			// instead of H.264.
			form.Get<ComboBox>("resolutionBox").SelectedIndex = 2;
			form.Get<CheckBox>("codecBox").Checked = false;
			form.Get<RadioButton>("pass2").Checked = true;
		}).Quit();
		Assert.Contains("codec_name=mpeg4|codec_type=video|width=368|height=208", Host.Probe(Path.Combine(folder, "mpeg4.mp4")));
	}

	[Fact]
	public void EncoderSettingsReachTheEncoder()
	{
		Convert("ps3", form =>
		{
			// Device 1's list, CRF 30, frame-rate item 2 and aspect item 1 must show up as
			// 640x360, 4:3 and 2997/125 (23.976) fps.
			form.Get<ComboBox>("deviceBox").SelectedIndex = 1;
			form.Get<TrackBar>("crfBar").Value = 30;
			form.Get<ComboBox>("framerateBox").SelectedIndex = 2;
			form.Get<ComboBox>("aspectBox").SelectedIndex = 1;
		}).Quit();
		string probe = Host.Run("ffprobe", "-v error -select_streams v -show_entries stream=width,height,r_frame_rate,display_aspect_ratio -of compact \"" + Path.Combine(folder, "ps3.mp4") + "\"");
		Assert.Contains("width=640|height=360|display_aspect_ratio=4:3|r_frame_rate=2997/125", probe);
		// The encoder's option text is stored inside the output file, so the CRF can be read from
		// its bytes.
		Assert.Contains("crf=30.0", File.ReadAllText(Path.Combine(folder, "ps3.mp4")));
	}

	// A changed audio setting makes the next Convert of the same file extract its audio again
	[Fact]
	public void ConvertsTheSameFileAgainAfterTheAudioBitrateChanged()
	{
		MainForm form = Convert("first");
		// Reuses the first form, so the same source is converted again. Only the audio bitrate
		// changes, to 160, and the probe must show it near 160000 bit/s.
		Convert("second", f => f.Get<ComboBox>("comboBox1").SelectedItem = 160, form).Quit();
		string rate = Host.Run("ffprobe", "-v error -select_streams a -show_entries stream=bit_rate -of csv=p=0 \"" + Path.Combine(folder, "second.mp4") + "\"");
		Assert.InRange(int.Parse(rate.Trim()), 150000, 170000);
		Assert.Empty(Host.Messages);
	}

	[Fact]
	public void ASizeTargetSelectsTheBitrateItNeedsAboveTheListLength()
	{
		MainForm form = Host.Start("-i", Host.Clip(Path.Combine(folder, "twenty.mp4"), 20, "640x480"));
		// A 3 MB target for the 20-second clip must select 992 kbps.
		Host.Do(() => form.Get<TextBox>("filesizeBox").Text = "3");
		Assert.Equal("992 kbps", form.Get<ComboBox>("bitrateBox").Text);
		form.Quit();
	}

	// CRF is one-pass only: the bar forces one pass (and gives the boxes back at 0), so a two-pass choice still converts
	[Fact]
	public void TheCrfBarForcesOnePass()
	{
		// Set inside the settings delegate, which runs on the UI thread before Convert clicks. It
		// is asserted only after Quit, so a failure still closes the form.
		bool forced = false;
		MainForm form = Convert("crf", f =>
		{
			f.Get<RadioButton>("pass2").Checked = true;
			f.Get<TrackBar>("crfBar").Value = 30;
			f.Call("CrfBarScroll");
			forced = f.Get<RadioButton>("pass1").Checked && !f.Get<RadioButton>("pass2").Enabled && !f.Get<ComboBox>("bitrateBox").Enabled;
		});
		// The CRF branch had reset quantizerMinBox to 0, so at CRF 0 the handler takes the branch
		// that enables everything again.
		Host.Do(() => { form.Get<TrackBar>("crfBar").Value = 0; form.Call("CrfBarScroll"); });
		Assert.True(Host.Do(() => form.Get<RadioButton>("pass2").Enabled && form.Get<ComboBox>("bitrateBox").Enabled && form.Get<ComboBox>("quantizerMinBox").Enabled));
		form.Quit();
		Assert.True(forced);
		Assert.Contains("crf=30.0", File.ReadAllText(Path.Combine(folder, "crf.mp4")));
	}

	// Volume AUTO writes Normalize(): the audio is raised until its peak reaches full scale, also after a manual delay
	[Fact]
	public void VolumeAutoRaisesThePeakToFullScale()
	{
		// Overwrites the clip with a 440 Hz tone at amplitude 0.1, about -20 dBFS, so any raise is
		// measurable.
		Host.Run("ffmpeg", "-loglevel error -y -f lavfi -i testsrc=size=320x240:rate=25 -f lavfi -i \"aevalsrc=0.1*sin(2*PI*440*t)|0.1*sin(2*PI*440*t):s=44100\" -t 3 -pix_fmt yuv420p -c:a aac -b:a 192k \"" + clip + "\"");
		Convert("loud", form =>
		{
			// 1001 is the volume bar's AUTO position. Delay 50 is expected to add about half a
			// second of leading silence.
			form.Get<TrackBar>("trackBar1").Value = 1001;
			form.Get<TrackBar>("delayBar").Value = 50;
			form.Call("DelayBarScroll");
		}).Quit();
		string levels = Host.Run("ffmpeg", "-i \"" + Path.Combine(folder, "loud.mp4") + "\" -af volumedetect,silencedetect=d=0.2 -vn -f null -");
		// A peak between -1 and 0 dB means the tone was raised to full scale.
		Assert.InRange(double.Parse(Regex.Match(levels, @"max_volume: (-?[\d.]+) dB").Groups[1].Value, CultureInfo.InvariantCulture), -1, 0);
		Assert.InRange(double.Parse(Regex.Match(levels, @"silence_end: ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture), 0.45, 0.55);
	}

	// encodingSettings' rate control, device and frame-rate rules, read from the command line it builds
	[Fact]
	public void MegatestBuildsTheRateControlTheFormAsksFor()
	{
		MainForm form = Host.Start("-i", clip);
		try
		{
			// Settings accumulate on one form, so later expectations rest on earlier changes. For
			// example, crfBar stays at 0 and codecBox stays unchecked for the lines after they
			// were set.
			string Command(System.Action<MainForm> settings)
			{
				Host.Do(() => settings(form));
				// Builds the command without running it and reads the private ffmpeg_cmd field.
				form.Call("encodingSettings", false, 1);
				return form.Get<string>("ffmpeg_cmd");
			}
			Assert.Contains(" -b 768k ", Command(f => { }));
			Assert.Contains(" -level 30 ", Command(f => { }));
			// A 5 MB target turns on -bt 0.01k.
			Assert.Contains(" -bt 0.01k ", Command(f => f.Get<TextBox>("filesizeBox").Text = "5"));
			Assert.Contains(" -crf 20 ", Command(f => f.Get<TrackBar>("crfBar").Value = 20));
			Assert.Contains(" -qmin 4 -qmax 9 ", Command(f => { f.Get<TrackBar>("crfBar").Value = 0; f.Get<ComboBox>("quantizerMinBox").SelectedIndex = 4; f.Get<ComboBox>("quantizerMaxBox").SelectedIndex = 9; }));
			Assert.Contains(" -level 41 ", Command(f => f.Get<ComboBox>("deviceBox").SelectedIndex = 1));
			Assert.Contains(" -qscale 4 ", Command(f => f.Get<CheckBox>("codecBox").Checked = false));
			Assert.Contains(" -bf 0 ", Command(f => f.Get<ComboBox>("deviceBox").SelectedIndex = 2));
			Assert.Contains(" -r 29.970 ", Command(f => f.Get<ComboBox>("framerateBox").SelectedIndex = 5));
			Assert.Contains("-aspect 16:9", Command(f => f.Get<ComboBox>("aspectBox").SelectedIndex = 2));
			// Bitrate item 0 means same quality as the source.
			Assert.Contains(" -sameq ", Command(f => f.Get<ComboBox>("bitrateBox").SelectedIndex = 0));
		}
		finally
		{
			form.Quit();
		}
	}

	[Fact]
	public void ConvertsAudioOnlyIntoMusic()
	{
		// Audio-only output goes to Host.Bin/music, not the test folder. It is deleted after
		// probing so later tests don't find it.
		Convert("song", form => form.Get<CheckBox>("audioOnly").Checked = true).Quit();
		string song = Path.Combine(Host.Bin, "music", "song.mp4");
		string probe = Host.Probe(song);
		File.Delete(song);
		Assert.Contains("codec_type=audio", probe);
		Assert.DoesNotContain("codec_type=video", probe);

		// a source without video: no size is worked out for the automatic resolution
		string mp3 = Path.Combine(folder, "tone.mp3");
		// A source with no video stream. The new form is passed as "again", so Convert clears the
		// log and sets the title.
		Host.Run("ffmpeg", "-loglevel error -y -f lavfi -i sine=frequency=440 -t 3 \"" + mp3 + "\"");
		Convert("tone", null, Host.Start("-i", mp3)).Quit();
		song = Path.Combine(Host.Bin, "music", "tone.mp4");
		probe = Host.Probe(song);
		File.Delete(song);
		Assert.Contains("codec_name=aac|codec_type=audio", probe);
	}

	[Fact]
	public void ConvertsAVobThroughItsIndex()
	{
		string vob = Path.Combine(folder, "dvd.vob");
		Host.Run("ffmpeg", "-loglevel error -y -i \"" + clip + "\" -c:v mpeg2video -c:a mp2 -f vob \"" + vob + "\"");
		MainForm form = Host.Start("-i", vob, "-t", "dvd", "-o", folder);
		// Loading a VOB creates its .d2v index next to it.
		Assert.True(File.Exists(Path.Combine(folder, "dvd.d2v")));
		form.Call("Button3Click");
		Assert.True(Host.WaitFor(() => Host.Log().Contains("Conversion started"), 30), Host.Log());
		Assert.True(Host.WaitFor(() => Ready(form), 240), Host.Log());
		form.Quit();
		Assert.Contains("width=480|height=272", Host.Probe(Path.Combine(folder, "dvd.mp4")));
	}

	[Fact]
	public void RepairsTheAudioFirst()
	{
		// With arepairBox checked, the log must show the repair step before the conversion.
		Convert("repaired", form => form.Get<CheckBox>("arepairBox").Checked = true).Quit();
		Assert.Contains("Audio-repair done!", Host.Log());
		Assert.Contains("codec_name=aac|codec_type=audio", Host.Probe(Path.Combine(folder, "repaired.mp4")));
	}

	[Fact]
	public void StopEndsARunningConversion()
	{
		// A 120-second clip is still encoding when Stop is pressed.
		string longClip = Host.Clip(Path.Combine(folder, "source.mp4"), 120, "640x360");
		MainForm form = Host.Start("-i", longClip, "-t", "long", "-o", folder);
		form.Call("Button3Click");
		Assert.True(Host.WaitFor(() => Process.GetProcessesByName("ffmpeg").Length > 0, 30));
		form.Call("Button2Click");
		// Finished means both Ready and no ffmpeg process left. The stopped run must leave no
		// output file.
		Assert.True(Host.WaitFor(() => Ready(form) && Process.GetProcessesByName("ffmpeg").Length == 0, 30), Host.Log());
		form.Quit();
		Assert.Contains("Conversion stopped by user!", Host.Log());
		Assert.False(File.Exists(Path.Combine(folder, "long.mp4")));
	}
}
