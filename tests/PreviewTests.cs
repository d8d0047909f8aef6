/*
 * Drives the preview side of MainForm through Host: each test starts the form on a six-second test
 * clip, calls handlers by name on the UI thread and reads back its private controls and fields.
 * The trim bar counts frames of the 25 fps clip, so a bar value divided by 25 is the time in
 * seconds that the Pos label shows. Conversion tests wait first for "Conversion started" in the
 * log and then for Ready, and an empty Host.Messages means no message box came up.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PSP;
using Xunit;

// The trim bar and its markers, the thumbnail position, the full-size preview, the preview while converting, the replay
public class PreviewTests
{
	readonly string folder, clip;

	public PreviewTests()
	{
		Host.Reset();
		folder = Host.Folder("preview");
		// Six seconds at the clip's default 25 fps make frames 0 to 149, the range the random
		// thumbnail test accepts; -o points at this folder, so outputs land beside the clip.
		clip = Host.Clip(Path.Combine(folder, "clip.mp4"), 6);
	}

	static bool Is(MainForm form, Func<MainForm, bool> state) => Host.Do(() => state(form));
	static string Pos(MainForm form) => form.Get<Label>("posLabel").Text;
	/// <summary>
	/// The idle state after a conversion or replay ends: no encoder, no video object, Convert and
	/// Replay usable again, Stop off and the cancel button hidden.
	/// </summary>
	static bool Ready(MainForm f) => !f.isRunning && f.video == null && f.Get<Button>("button3").Enabled && f.Get<Button>("replayButton").Enabled
		&& !f.Get<Button>("stopButton").Enabled && !f.Get<Button>("button2").Visible && f.Get<Button>("goStart").Enabled;

	// A thumbnail shows the clip's frame at that time: ffmpeg's PSNR between them is high (another second gives under 20 dB)
	void AssertThumbnailAt(string jpg, double seconds)
	{
		// Input 0 is the thumbnail and input 1 the clip seeked to the time; the clip frame is
		// scaled to 160x120 before the comparison, and the seconds are written with a dot whatever
		// the culture.
		string psnr = Host.Run("ffmpeg", "-i \"" + jpg + "\" -ss " + seconds.ToString(CultureInfo.InvariantCulture) + " -i \"" + clip
			+ "\" -frames:v 1 -lavfi \"[1:v]scale=160:120[r];[0:v][r]psnr\" -f null -");
		// The capture takes either a decibel figure or inf, which ffmpeg reports for identical
		// pictures.
		string db = Regex.Match(psnr, @"average:([\d.]+|inf)").Groups[1].Value;
		Assert.True(db == "inf" || double.Parse(db, CultureInfo.InvariantCulture) > 30, psnr);
	}

	[Fact]
	public void TrimBarPlaysPausesStepsAndSeeks()
	{
		MainForm form = Host.Start("-i", clip, "-t", "bar", "-o", folder);
		try
		{
			Assert.False(Is(form, f => f.Get<Button>("goStart").Enabled));
			// Given no arguments, Call passes null and EventArgs.Empty to a handler with two
			// parameters.
			form.Call("TrimPlayClick");
			Assert.True(Is(form, f => f.video.Playing && f.Get<Button>("trimStop").Enabled && f.Get<Button>("goStart").Enabled));
			Assert.True(Host.WaitFor(() => form.Get<TrackBar>("trimBar").Value > 3, 10));
			form.Call("TrimStopClick");
			Assert.True(Is(form, f => !f.video.Playing && f.Get<Button>("trimPlay").Visible));
			Host.Do(() => form.Get<TrackBar>("trimBar").Value = 100);
			// Bar value 100 is frame 100, so 100 / 25 = 4.0 seconds.
			form.Call("TrimBarScroll");
			Assert.Equal(4.0, form.video.CurrentPosition, 3);
			Assert.Equal("Pos: 00:00:04.000", Pos(form));
			form.Call("TrimFwdClick");
			form.Call("TrimFwdClick");
			// Two steps forward and one back leave 101, that is 101 / 25 = 4.04 seconds.
			form.Call("TrimBackClick");
			Assert.Equal(101, form.Get<TrackBar>("trimBar").Value);
			Assert.Equal(4.04, form.video.CurrentPosition, 3);
			Assert.Equal("Pos: 00:00:04.040", Pos(form));
			Assert.Empty(Host.Messages);
		}
		finally
		{
			form.Quit();
		}
	}

	// The bar follows the playing preview frame by frame, then stops at its end and shows Play again
	[Fact]
	public void TheTrimBarKeepsUpWithThePreviewToItsEnd()
	{
		MainForm form = Host.Start("-i", Host.Clip(Path.Combine(folder, "ten.mp4"), 10), "-t", "ten", "-o", folder);
		try
		{
			form.Call("TrimPlayClick");
			var clock = System.Diagnostics.Stopwatch.StartNew();
			System.Threading.Thread.Sleep(5000);
			// Substring(5) drops "Pos: "; after 5.0 s of wall time a label of 00:00:04.800 gives
			// 0.96, inside the range.
			double ratio = Host.Do(() => TimeSpan.Parse(Pos(form).Substring(5), CultureInfo.InvariantCulture).TotalSeconds / clock.Elapsed.TotalSeconds);
			Assert.InRange(ratio, 0.9, 1.05);
			Assert.True(Host.WaitFor(() => Is(form, f => f.Get<Button>("trimPlay").Visible), 10), Pos(form));
			Assert.True(Is(form, f => f.Get<TrackBar>("trimBar").Value == f.Get<TrackBar>("trimBar").Maximum));
		}
		finally
		{
			form.Quit();
		}
	}

	[Fact]
	public void MarkersTrimTheConversionAndPlaceTheThumbnail()
	{
		MainForm form = Host.Start("-i", clip, "-t", "trimmed", "-o", folder);
		Host.Do(() =>
		{
			TrackBar bar = form.Get<TrackBar>("trimBar");
			bar.Value = 50;
			form.Call("StartMarkerClick");
			bar.Value = 125;
			form.Call("GoStopClick");
			bar.Value = 100;
			form.Call("GoScreenshotClick");
		});
		// trimInfo holds the start, stop and thumbnail frames in that order.
		Assert.Equal(new[] { 50, 125, 100 }, form.trimInfo);
		Assert.True(Is(form, f => f.Get<PictureBox>("markerBoxStart").Left < f.Get<PictureBox>("screenshotPos").Left
			&& f.Get<PictureBox>("screenshotPos").Left < f.Get<PictureBox>("markerBoxStop").Left && f.Get<PictureBox>("markerBoxStop").Visible));
		Assert.Equal("Pos: 00:00:04.000", Pos(form));
		form.Call("Button3Click");
		Assert.True(Host.WaitFor(() => Host.Log().Contains("Conversion started"), 30), Host.Log());
		Assert.True(Host.WaitFor(() => Is(form, Ready), 240), Host.Log());
		form.Quit();
		string probe = Host.Probe(Path.Combine(folder, "trimmed.mp4"));
		// Frames 50 to 125 are 75 frames, 75 / 25 = 3.0 seconds of output.
		Assert.InRange(double.Parse(Regex.Match(probe, @"duration=([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture), 2.9, 3.3);
		Assert.Contains("codec_type=audio", probe);
		// The thumbnail frame counts from the source's start: frame 100 is 4 s of the clip, though
		// it falls 2 s into the trimmed output.
		AssertThumbnailAt(Path.Combine(folder, "trimmed.jpg"), 4);
		Assert.Empty(Host.Messages);
	}

	[Fact]
	public void RandomThumbnailTakesARandomFrame()
	{
		MainForm form = Host.Start("-i", clip, "-t", "random", "-o", folder);
		Host.Do(() => form.Get<CheckBox>("screenshotRandomBox").Checked = true);
		int frame = form.trimInfo[2];
		string pos = Pos(form);
		form.Quit();
		Assert.InRange(frame, 0, 149);
		// For frame 37 this expects 37 / 25 = 1.48 s, shown as Pos: 00:00:01.480.
		Assert.Equal("Pos: " + TimeSpan.FromSeconds(frame / 25.0).ToString(@"hh\:mm\:ss\.fff"), pos);
		AssertThumbnailAt(Path.Combine(folder, "random.jpg"), frame / 25.0);
	}

	[Fact]
	public void FullDisplayShowsThePreviewInItsWindow()
	{
		MainForm form = Host.Start("-i", clip, "-t", "full", "-o", folder);
		try
		{
			form.Call("TrimPlayClick");
			Assert.True(Is(form, f => f.Get<Button>("fullDisplay").Visible));
			form.Call("FullDisplayClick");
			// In full display the video is parented to the videoPanel of the goFullScr window.
			Func<MainForm, bool> full = f => f.Get<videoPlay.videoForm>("goFullScr").Visible && f.video.Owner == f.Get<videoPlay.videoForm>("goFullScr").videoPanel;
			Assert.True(Is(form, full));
			// Stopping and playing again keeps the full window and leaves the inline preview panel
			// hidden.
			form.Call("TrimStopClick");
			form.Call("TrimPlayClick");
			Assert.True(Is(form, f => full(f) && f.video.Playing && !f.Get<Panel>("previewVideo").Visible));
			Assert.Empty(Host.Messages);
		}
		finally
		{
			form.Quit();
		}
	}

	[Fact]
	public void PreviewFollowsTheEncoder()
	{
		string looped = Path.Combine(folder, "long.mp4");    // the clip 40 times: long enough to watch the encoder
		// Stream copy joins the loops without re-encoding, so making the file is quick.
		Host.Run("ffmpeg", "-loglevel error -stream_loop 39 -i \"" + clip + "\" -c copy \"" + looped + "\"");
		MainForm form = Host.Start("-i", looped, "-t", "long", "-o", folder);
		Host.Do(() => form.Get<CheckBox>("previewBox").Checked = true);
		form.Call("Button3Click");
		double[] seen = null;
		// seen is filled on the first poll where the preview is active past frame 0: encoder frame
		// in seconds, preview position, and whether the inline panel shows; at prev_frame 250 both
		// times should read 10.0.
		Assert.True(Host.WaitFor(() => (seen = Host.Do(() => form.previewActive && form.prev_frame > 0
			? new[] { form.prev_frame / 25.0, form.video.CurrentPosition, form.Get<Panel>("previewVideo").Visible ? 1 : 0 } : null)) != null, 120), Host.Log());
		// Host answers Yes to any question this raises, and the test then waits until the encoder
		// and the video object are gone.
		form.Call("Button2Click");
		Assert.True(Host.WaitFor(() => Is(form, f => !f.isRunning && f.video == null), 30), Host.Log());
		form.Quit();
		Assert.Equal(seen[0], seen[1], 3);
		Assert.Equal(1, seen[2]);
	}

	[Fact]
	public void ReplayPlaysTheConvertedFileUntilStopOrItsEnd()
	{
		MainForm form = Host.Start("-i", clip, "-t", "replay", "-o", folder);
		// Named after the -t title, this one-second clip is what Replay plays as the converted
		// file.
		Host.Clip(Path.Combine(folder, "replay.mp4"), 1);
		try
		{
			form.Call("ReplayButtonClick");
			Assert.True(Is(form, f => f.video.Playing && f.Get<Button>("stopButton").Enabled && !f.Get<Button>("replayButton").Enabled
				&& !f.Get<GroupBox>("groupBox1").Enabled && f.Get<Panel>("previewVideo").Visible));
			form.Call("StopButtonClick");
			Assert.True(Is(form, Ready));
			form.Call("ReplayButtonClick");
			Assert.False(Is(form, Ready));
			// Unstopped, the second replay ends by itself once the one-second file is over.
			Assert.True(Host.WaitFor(() => Is(form, Ready), 10));
			Assert.True(Is(form, f => f.Get<GroupBox>("groupBox1").Enabled && !f.Get<Panel>("previewVideo").Visible));
			Assert.Empty(Host.Messages);
		}
		finally
		{
			form.Quit();
		}
	}

	// No video to show: the preview says so, the bar and markers still work, and the markers keep their order
	[Fact]
	public void WithoutAPreviewTheMarkersStillWorkInOrder()
	{
		string gone = Path.Combine(folder, "gone.mp4");
		File.Copy(clip, gone);
		MainForm form = Host.Start("-i", gone, "-t", "gone", "-o", folder);
		// The form reads the source at start; deleting it afterwards leaves nothing for the
		// preview to open.
		File.Delete(gone);
		try
		{
			form.Call("TrimPlayClick");
			Assert.True(Is(form, f => f.videoError && !f.Get<Button>("trimPlay").Enabled && f.Get<Button>("goStop").Enabled));
			Assert.Contains("No video stream found!", form.Get<Label>("progressText").Text);
			form.Call("TrimFwdClick");
			// One frame forward is 1 / 25 = 0.04 s even without a video.
			Assert.Equal("Pos: 00:00:00.040", Pos(form));
			Host.Do(() =>
			{
				TrackBar bar = form.Get<TrackBar>("trimBar");
				bar.Value = 40;
				form.Call("GoStopClick");     // the start marker comes at 0
				bar.Value = 60;
				form.Call("StartMarkerClick");    // after the stop: the stop moves as far on
			});
			// The stop moved on by the 40-frame gap it had from the start: 60 + 40 = 80; -1 means
			// no thumbnail frame is set.
			Assert.Equal(new[] { 60, 80, -1 }, form.trimInfo);
			// A stop before the start (30 < 60) puts the start back at 0.
			Host.Do(() => { form.Get<TrackBar>("trimBar").Value = 30; form.Call("GoStopClick"); });
			Assert.Equal(new[] { 0, 30, -1 }, form.trimInfo);
			Assert.Empty(Host.Messages);
		}
		finally
		{
			form.Quit();
		}
	}
}
