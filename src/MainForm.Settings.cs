/*
 * Supplies the form's language strings, log file, saved settings and most small control handlers.
 * Texts come from the selected language XML under destination. Handlers copy control values into
 * fields such as checkSnd, outputFolder and selectedServer, and updateSettings later writes those
 * fields to tools\setup.xml. The trim, logo and screenshot markers are moved over trimBar in
 * proportion to their frame, while trimInfo (0 start, 1 stop, 2 screenshot) and logoInfo keep the
 * frame numbers. The CRF bar switches the rate-control controls between CRF, quantizer and bitrate
 * modes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace PSP
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Language, log and settings

		// Text of <key> in the selected language file (English.xml if that can't be read)
		public string languageMsg(string key)
		{
			// Each call loads the whole file again, so setLanguage reads it once per key. If the
			// selected file can't be loaded or parsed, English.xml is used instead, and if that
			// also fails the exception reaches the caller.
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(destination + @"\language\" + PSPVC_language);
			}
			catch
			{
				doc.Load(destination + @"\language\English.xml");
			}
			// Tags match at any depth. For a duplicated key the first element wins, and a missing
			// key gives an empty string.
			XmlNodeList list = doc.GetElementsByTagName(key);
			return list.Count > 0 ? list[0].InnerText : "";
		}

		// Append to the program's log
		public void PSPVCLog(string text)
		{
			try
			{
				// Errors are swallowed so logging can't break the caller. Text is appended exactly
				// as given, so callers add their own "\r\n".
				File.AppendAllText(destination + @"\PSPVC.log", text);
			}
			catch {}
		}

		// Status strings of the selected language
		void setLanguage()
		{
			// languageMsg reads PSPVC_language, so that field must already hold the new file name
			// when this runs.
			statsVideo = languageMsg("statsVideo");
			statsAudio = languageMsg("statsAudio");
			statsPlay = languageMsg("statsPlay");
			statsStop = languageMsg("statsStop");
			statsShutdwn = languageMsg("statsShutdwn");
			warn_force = languageMsg("warn_force");
			warn_force_off = languageMsg("warn_force_off");
			warn_force_on = languageMsg("warn_force_on");
			is_running = languageMsg("run");
		}

		// Write tools\setup.xml back, in the order the constructor reads it
		void updateSettings()
		{
			// Position in this array is position in the file: index 5 is outputFolder and 6 is
			// selectedServer, and DownloadTests edits those two indexes directly. Booleans are
			// written as "True" or "False".
			string[] values = new string[] {
				checkSnd.ToString(), checkFldr.ToString(), checkUpd.ToString(), PSPVC_language,
				remember_video_folder, outputFolder, selectedServer.ToString(), ffmpeg_version, avisynth_version,
				SelectedAudioLanguage.ToString(), SelectedSubtitlesLanguage.ToString(), timesUsed.ToString()
			};
			StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<settings>\r\n");
			foreach (string value in values)
			{
				// Escape turns characters such as & and < into entities, so a folder path
				// containing them still leaves valid XML.
				xml.Append("\t<set>" + SecurityElement.Escape(value) + "</set>\r\n");
			}
			xml.Append("</settings>\r\n");
			// The whole file is replaced, and a write error is not caught here.
			File.WriteAllText(destination + @"\tools\setup.xml", xml.ToString());
		}

		void cpuStats()
		{
			// The "_Total" instance sums processor time over all processors.
			cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
		}

		// An existing file, or a name that can be a file name
		bool checkIt(string text)
		{
			// A name with any character GetInvalidFileNameChars returns, such as '/', passes only
			// if it already exists as a file. A plain name like "movie" passes even when no such
			// file exists.
			return File.Exists(text) || text.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}

		#endregion

		#region Trim markers

		/// <summary>
		/// Enables or disables the trim playback and marker buttons as one group.
		/// </summary>
		void trimActive(bool active)
		{
			trimBar.Enabled = active;
			trimPlay.Enabled = active;
			trimStop.Enabled = active;
			trimBack.Enabled = active;
			trimFwd.Enabled = active;
			goStart.Enabled = active;
			goStop.Enabled = active;
			goScreenshot.Enabled = active;
		}

		// Put a marker over trimBar at a frame
		void placeMarker(Control marker, int frame)
		{
			// Subtracting the marker's width puts the marker's right edge at the bar's end when
			// frame equals Maximum. Example: bar 400 wide, marker 10, Maximum 75, frame 30 gives
			// 390*30/75 = 156 pixels from trimBar.Left. Multiplying before dividing keeps the
			// integer result from truncating to zero.
			int width = trimBar.Width - marker.Width;
			int x = trimBar.Maximum > 0 ? width * frame / trimBar.Maximum : 0;
			marker.Location = new System.Drawing.Point(trimBar.Left + x, marker.Top);
			// A negative frame hides the marker but still moves it, and the caller's stored frame
			// keeps that negative value.
			marker.Visible = frame >= 0;
			marker.BringToFront();
		}

		void setMarkers(bool start, int frame)
		{
			// true selects the trim start box and false selects the stop box. setLogoMarker does
			// the same for the logo markers.
			placeMarker(start ? markerBoxStart : markerBoxStop, frame);
		}

		void setLogoMarker(bool start, int frame)
		{
			placeMarker(start ? logoMarkStart : logoMarkStop, frame);
		}

		void SetScreenshotMark(int frame)
		{
			// The frame is stored even when it is negative, which hides the marker and leaves
			// posLabel as it was. The fps check also avoids dividing by zero.
			trimInfo[2] = frame;
			placeMarker(screenshotPos, frame);
			if (frame < 0 || video_fps <= 0)
				return;
			// TimeSpan prints "hh:mm:ss" for whole seconds, otherwise seven fraction digits. At 25
			// fps, frame 30 is 1.2 s, "00:00:01.2000000", cut to "00:00:01.200". Frame 50 is
			// "00:00:02", padded to "00:00:02.000".
			string prettyTime = TimeSpan.FromSeconds(frame / Convert.ToDouble(video_fps)).ToString();
			if (prettyTime.Length > 12)
				prettyTime = prettyTime.Substring(0, 12);
			if (prettyTime.Length < 12)
				prettyTime = prettyTime + ".000";
			posLabel.Text = "Pos: " + prettyTime;
		}

		// Mirror of StartMarkerClick
		void GoStopClick(object sender, EventArgs e)
		{
			try
			{
				// With no start marker yet, the range starts at frame 0.
				if (!markerBoxStart.Visible)
				{
					trimInfo[0] = 0;
					setMarkers(true, 0);
				}
				trimInfo[1] = trimBar.Value;
				// A stop placed before the start moves the start back by the same gap, clamped at
				// 0. Start 50 and stop 30 give start 10, while start 40 and stop 10 give max(0,
				// -20) = 0.
				if (trimInfo[1] < trimInfo[0])
				{
					trimInfo[0] = Math.Max(0, trimInfo[1] - (trimInfo[0] - trimInfo[1]));
					setMarkers(true, trimInfo[0]);
				}
				setMarkers(false, trimInfo[1]);
				// Keeps the logo's end inside the trimmed range by pulling it back to the new
				// stop.
				if (logoMarkStop.Visible && trimInfo[1] < logoInfo[1])
				{
					logoInfo[1] = trimInfo[1];
					setLogoMarker(false, logoInfo[1]);
				}
				PSPVCLog("Stop-marker positioned succesfully\r\n");
			}
			catch
			{
				// Any exception lands here after whatever marker updates already ran, so the
				// markers can be left partly moved.
				PSPVCLog("An error occured when positioning stop-marker!\r\n");
			}
		}

		void GoScreenshotClick(object sender, EventArgs e)
		{
			SetScreenshotMark(trimBar.Value);
		}

		void FullDisplayClick(object sender, EventArgs e)
		{
			// isSize is set even if moving the video fails.
			isSize = true;
			try
			{
				// Drawing moves to the full-screen panel. Any exception, such as having no video
				// object, is ignored.
				video.Owner = goFullScr.videoPanel;
				goFullScr.Show();
			}
			catch {}
		}

		#endregion

		#region Device, logo, options and priority

		// Resolutions a device plays: item 0 is automatic, the others start with WWWxHHH.
		// The choice stays where the new list has it: SetPreset sets the resolution before the device.
		void SetDevRes(int device)
		{
			// Saved first because clearing the items resets the selection.
			int selected = resolutionBox.SelectedIndex;
			// Index 0, 1 or 2 of deviceBox picks a list. Any other index, including -1 for no
			// selection, throws.
			string[][] resolutions = new string[][] {
				new string[] { "480x272 (PSP)", "368x208 (PSP)", "320x240 (PSP)", "720x480 (PSP TV-out)" },
				new string[] { "720x480 (NTSC)", "720x576 (PAL)", "640x480", "480x272" },
				new string[] { "480x320 (iPhone)", "320x240 (iPod)", "640x480 (iPhone 4)" }
			};
			resolutionBox.Items.Clear();
			resolutionBox.Items.Add("Automatic");
			resolutionBox.Items.AddRange(resolutions[device]);
			// The old index is kept only if the new list has it. Index 4 on the first device
			// becomes 0 (Automatic) on the third, whose list has four items in all.
			resolutionBox.SelectedIndex = selected > 0 && selected < resolutionBox.Items.Count ? selected : 0;
		}

		void DeviceBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			SetDevRes(deviceBox.SelectedIndex);
		}

		void logoStatus(bool active)
		{
			logoPath.Enabled = active;
			posButton1.Enabled = active;
			posButton2.Enabled = active;
			posButton3.Enabled = active;
			posButton4.Enabled = active;
			logoX.Enabled = active;
			logoY.Enabled = active;
			logoBar.Enabled = active;
			fadeLogoIn.Enabled = active;
			fadeLogoOut.Enabled = active;
		}

		void LogoBoxCheckedChanged(object sender, EventArgs e)
		{
			logoStatus(logoBox.Checked);
		}

		// Advanced encoder settings
		void HideOptions(bool hide)
		{
			groupBox7.Visible = !hide;
		}

		// Give running encoders the priority chosen in priorityBox
		void SetPriority()
		{
			if (priorityBox == null || priorityBox.SelectedIndex < 0)
				return;
			// The box's indexes 5 and 6 both map to Idle. An index above 6 throws inside the try
			// below and is ignored for each process.
			ProcessPriorityClass[] classes = new ProcessPriorityClass[] {
				ProcessPriorityClass.RealTime, ProcessPriorityClass.High, ProcessPriorityClass.AboveNormal,
				ProcessPriorityClass.Normal, ProcessPriorityClass.BelowNormal, ProcessPriorityClass.Idle, ProcessPriorityClass.Idle
			};
			// Only processes named "ffmpeg" are changed. A process that has exited or refuses the
			// change is skipped, and the others still get the class.
			foreach (Process process in Process.GetProcessesByName("ffmpeg"))
			{
				try
				{
					process.PriorityClass = classes[priorityBox.SelectedIndex];
				}
				catch {}
			}
		}

		void PriorityBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// Guarded because the strip's list may be shorter. The strip's handler writes its
			// index back to priorityBox, keeping the two in step.
			if (priorityBox.SelectedIndex < toolStripPriority.Items.Count)
				toolStripPriority.SelectedIndex = priorityBox.SelectedIndex;
			SetPriority();
		}

		void ToolStripPrioritySelectedIndexChanged(object sender, EventArgs e)
		{
			priorityBox.SelectedIndex = toolStripPriority.SelectedIndex;
		}

		#endregion

		#region Settings handlers

		void PresetBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// While newJobSelected is set, changing the box loads no preset file.
			if (!newJobSelected)
				SetPreset(destination + @"\presets\" + presetBox.Text + ".xml");
		}

		void LanguageBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 and no selection are ignored. Later items name files, so "English" becomes
			// "English.xml".
			if (languageBox.SelectedIndex <= 0)
				return;
			PSPVC_language = languageBox.Text + ".xml";
			setLanguage();
		}

		void ServerBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			selectedServer = serverBox.SelectedIndex;
			selectedServerPath = "";
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(destination + @"\tools\servers.xml");
				// Item n of serverBox uses the n-th <link> (1-based). Index 0, a missing file or
				// too few links throw and leave the path empty.
				selectedServerPath = doc.GetElementsByTagName("link")[selectedServer - 1].InnerText.Trim();
			}
			catch {}
		}

		void CLtimerTick(object sender, EventArgs e)
		{
			// Polled by a timer: once no process named waitForMe is left, prepareStart runs. It
			// runs again on later ticks unless something clears waitStart.
			if (waitStart && Process.GetProcessesByName(waitForMe).Length <= 0)
				prepareStart();
		}

		void FolderPathTextChanged(object sender, EventArgs e)
		{
			// Like the three handlers below, this only mirrors the control into the field
			// updateSettings saves.
			outputFolder = folderPath.Text;
		}

		void PlaySoundCheckedChanged(object sender, EventArgs e)
		{
			checkSnd = playSound.Checked;
		}

		void OpenFolderCheckedChanged(object sender, EventArgs e)
		{
			checkFldr = openFolder.Checked;
		}

		void EngineUpdateCheckedChanged(object sender, EventArgs e)
		{
			checkUpd = engineUpdate.Checked;
		}

		// MainFormLoad selects the heading before it adds the languages: only a filled list is a choice
		void AlangBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (alangBox.Items.Count > 1)
				SelectedAudioLanguage = alangBox.SelectedIndex;
		}

		void SlangBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (slangBox.Items.Count > 1)
				SelectedSubtitlesLanguage = slangBox.SelectedIndex;
		}

		void SubtitleButtonClick(object sender, EventArgs e)
		{
			openFileDialog1.Filter = "Subtitles|*.srt;*.ass;*.ssa;*.sub;*.idx";
			// Clearing FileName stops the dialog from offering the previous choice.
			openFileDialog1.FileName = null;
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
				subtitleBox.Text = openFileDialog1.FileName;
		}

		#endregion

		#region Bar labels

		void HueBarScroll(object sender, EventArgs e)
		{
			hueLabel.Text = hueBar.Value.ToString();
		}

		void SaturationBarScroll(object sender, EventArgs e)
		{
			// Shows the bar in tenths with '.' as the separator in any culture, so a value of 15
			// reads as 1.5.
			saturationLabel.Text = ((Convert.ToDecimal(saturationBar.Value) + 0.0M) / 10).ToString().Replace(",", ".");
		}

		void BrightBarScroll(object sender, EventArgs e)
		{
			brightnessLabel.Text = brightBar.Value.ToString();
		}

		void ContrastBarScroll(object sender, EventArgs e)
		{
			contrastLabel.Text = ((Convert.ToDecimal(contrastBar.Value) + 0.0M) / 10).ToString().Replace(",", ".");
		}

		void SharpBarScroll(object sender, EventArgs e)
		{
			sharpLabel.Text = sharpBar.Value.ToString();
			// Positive values show as integers and negative ones in tenths, so -5 shows -0.5.
			if (sharpBar.Value < 0)
				sharpLabel.Text = ((Convert.ToDecimal(sharpBar.Value) + 0.0M) / 10).ToString().Replace(",", ".");
		}

		void ContourBarScroll(object sender, EventArgs e)
		{
			// "N1" always gives one decimal, so 5 shows "0.5".
			contourLabel.Text = ((decimal)contourBar.Value / 10).ToString("N1").Replace(",", ".");
		}

		void OpacityBarScroll(object sender, EventArgs e)
		{
			opacityLabel.Text = opacityBar.Value.ToString();
		}

		void DistanceBarScroll(object sender, EventArgs e)
		{
			distanceLabel.Text = distanceBar.Value.ToString();
		}

		void LogoBarScroll(object sender, EventArgs e)
		{
			logoLabel.Text = logoBar.Value.ToString();
		}

		void CrfBarScroll(object sender, EventArgs e)
		{
			crfLabel.Text = crfBar.Value.ToString();
			// A positive CRF means CRF mode. The quantizer minimum is reset to 0, and the
			// quantizer boxes and pass choice are locked to one pass.
			if(crfBar.Value > 0) {
				quantizerMinBox.SelectedIndex = 0;
				quantizerMinBox.Enabled = false;
				quantizerMaxBox.Enabled = false;
				pass1.Enabled = false;
				pass2.Enabled = false;
				pass1.Checked = true;
				limitPSPVC(false);
			}
			else {
				// At 0 with a quantizer minimum chosen, quantizer mode disables the CRF bar
				// itself. Otherwise everything comes back, and that branch is the only call of
				// limitPSPVC(true).
				if (crfBar.Value <= 0 && quantizerMinBox.SelectedIndex > 0) {
					limitPSPVC(false);
					quantizerMinBox.Enabled = true;
					quantizerMaxBox.Enabled = true;
					crfBar.Enabled = false;
				}
				else {
					limitPSPVC(true);
					quantizerMinBox.Enabled = true;
					quantizerMaxBox.Enabled = true;
					crfBar.Enabled = true;
					pass1.Enabled = true;
					pass2.Enabled = true;
				}
			}
		}

		void DecisionBarScroll(object sender, EventArgs e)
		{
			pDecisionLabel.Text = DecisionBar.Value.ToString();
		}

		#endregion
	}
}
