/*
 * Gathers media details for a chosen source file and loads them into the form. It runs ffmpeg and
 * MediaInfo into the temp file info.vc, then reads duration, frame size, frame rate, video delay,
 * audio tracks and (for mkv/ogm) subtitles from that text with regular expressions, writing the
 * results to form fields and controls. For MPEG-family extensions it also makes sure a DGIndex
 * .d2v index exists and wraps it in an AviSynth script; a positive duration that ffmpeg reports
 * for that script replaces the one from info.vc. When parsing finishes, trim and logo marks are
 * reset. The file is then queued as a job, conversion starts for the download and auto-convert
 * flows, or the start button is enabled.
 */
namespace PSP {
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.DirectX.AudioVideoPlayback;
public partial class MainForm : System.Windows.Forms.Form {
	/// <summary>
	/// Results go into shared fields such as duration, full_duration, video_width/height,
	/// videoDelay, videoMap, audio_maps and video_fps. The extension checks use textBox1.Text,
	/// while the external tools are run on source_fname.
	/// </summary>
	void CheckFileInformation(string source_fname) {
		int vobduration = 0;
		string durationText = "";
		string[] validMpeg = {
			".vob",
			".m2p",
			".mpg",
			".mpeg",
			".m1v",
			".m2v",
			".m2t",
			".mpe"
		};
		// ffmpeg's stderr is redirected with 2> so that it creates info.vc. MediaInfo output is
		// then appended with >>, so one file holds both reports and all later regexes search the
		// combined text.
		startConvert(true, "ffmpeg.exe -i \"" + source_fname + "\" 2> \"" + destination + "\\tools\\temp\\info.vc\"", destination + "\\tools\\ffmpeg");
		// A pointer size of 4 bytes (32 bits) selects the 32-bit MediaInfo folder, and any other
		// size selects the 64-bit one.
		if (IntPtr.Size * 8 == 32) {
			startConvert(true, "mediainfo.exe \"" + source_fname + "\" >> \"" + destination + "\\tools\\temp\\info.vc\"", destination + "\\tools\\mediainfo\\32");
		} else {
			startConvert(true, "mediainfo.exe \"" + source_fname + "\" >> \"" + destination + "\\tools\\temp\\info.vc\"", destination + "\\tools\\mediainfo\\64");
		}
		PSPVCLog("Gathering info from file...\r\n");
		Thread.Sleep(100);
		loadMPEG = false;
		foreach (string extension in validMpeg) {
			if (textBox1.Text.ToLower().EndsWith(extension)) {
				loadMPEG = true;
				break;
			}
		}
		//FIX for vob-file timing!
		if (loadMPEG) {
			// Lowercases the path and strips a 2–4 character extension, giving the base path for
			// the index, e.g. "C:\Movies\Film.VOB" becomes "c:\movies\film", so ".d2v" is appended
			// to that.
			string d2v = Regex.Replace(textBox1.Text.ToLower(), "\\..{2,4}$", "");
			if (File.Exists(d2v + ".d2v")) {
				FileStream fs = new FileStream(d2v + ".d2v", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				StreamReader sr = new StreamReader(fs);
				// Seeks to at most the last 40 bytes, so a file shorter than 40 bytes is read
				// whole instead of seeking before its start.
				sr.BaseStream.Seek(-Math.Min(40, fs.Length), SeekOrigin.End);
				string text = sr.ReadToEnd().Trim();
				fs.Close();
				sr.Close();
				// The index counts as complete only if its tail contains "100.00%". Otherwise it
				// is rebuilt, just as it is when missing.
				if (!Regex.Match(text, @"100\.00%").Success) {
					generateD2VFile(d2v);
				}
			} else generateD2VFile(d2v);
			isMPEG = true;
			StreamWriter sw = new StreamWriter(destination + "\\tools\\temp\\mpeg.avs", false, Encoding.Default);
			// The script loads DGDecode and opens the index through MPEG2Source, so ffmpeg can
			// read the MPEG through AviSynth in the next step.
			sw.WriteLine("LoadPlugin(\"" + destination + "\\tools\\DGIndex\\DGDecode.dll\")\r\nMPEG2Source(\"" + d2v + ".d2v\")\r\n");
			sw.Close();
			Thread.Sleep(500);
			if (!File.Exists(destination + "\\tools\\temp\\mpeg.avs")) {
				PSPVCLog("Creating \"mpeg.avs\"... FAILED!! file could not be created!\r\n");
			} else {
				PSPVCLog("Creating \"mpeg.avs\"... OK!\r\n");
			}
			startConvert(true, "ffmpeg.exe -i \"" + destination + "\\tools\\temp\\mpeg.avs\" 2> \"" + destination + "\\tools\\temp\\vob.vc\"", destination + "\\tools\\ffmpeg");
			Thread.Sleep(500);
			string vobInfo = "";
			if (File.Exists(destination + "\\tools\\temp\\vob.vc")) {
				FileStream fsVOB = new FileStream(destination + "\\tools\\temp\\vob.vc", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				StreamReader sr = new StreamReader(fsVOB);
				vobInfo = sr.ReadToEnd();
				sr.Close();
				fsVOB.Close();
				fsVOB.Dispose();
				fsVOB = null;
				PSPVCLog("Reading info from \"vob.vc\"\r\n");
			} else {
				PSPVCLog("Error! Couldn't read info from vob.vc!\r\n");
			}
			// Only the first Duration match is used, and fractional seconds are ignored. E.g.
			// "Duration: 01:02:03.50" gives 3600 + 120 + 3 = 3723 seconds.
			MatchCollection vobTime = Regex.Matches(vobInfo, @"Duration: (\d+):(\d+):(\d+)", RegexOptions.Multiline);
			if (vobTime.Count > 0) {
				int vobHours = int.Parse(vobTime[0].Groups[1].ToString()) * 60 * 60;
				int vobMinutes = int.Parse(vobTime[0].Groups[2].ToString()) * 60;
				int vobSeconds = int.Parse(vobTime[0].Groups[3].ToString());
				durationText = vobTime[0].Groups[1].ToString() + ":" + vobTime[0].Groups[2].ToString() + ":" + vobTime[0].Groups[3].ToString();
				vobduration = vobHours + vobMinutes + vobSeconds;
			}
			vobTime = null;
			// vob.vc is removed so that a stale copy cannot be read for the next file. A failed
			// delete is ignored.
			try {
				File.Delete(destination + "\\tools\\temp\\vob.vc");
			} catch {}
		}
		//file duration check! 
		string infoFile = destination + "\\tools\\temp\\info.vc";
		FileInfo fi = new FileInfo(infoFile);
		if (fi.Exists) {
			try {
				FileStream fs = new FileStream(infoFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				StreamReader sr = new StreamReader(fs);
				string fileInformation = sr.ReadToEnd();
				sr.Close();
				fs.Close();
				MatchCollection d = Regex.Matches(fileInformation, @"Duration: (\d+):(\d+):(\d+)", RegexOptions.Multiline);
				// If info.vc has no Duration line, d[0] throws and the outer catch logs the
				// failure, so nothing below runs.
				int hours = int.Parse(d[0].Groups[1].ToString()) * 60 * 60;
				int minutes = int.Parse(d[0].Groups[2].ToString()) * 60;
				int seconds = int.Parse(d[0].Groups[3].ToString());
				duration = hours + minutes + seconds;
				// A zero duration or an .exe source ends processing here and leaves the controls
				// untouched.
				if (duration <= 0 || d == null || textBox1.Text.ToLower().EndsWith(".exe")) {
					return;
				}
				//if dvd is loaded and correct! then set length
				if (isMPEG && vobduration > 0) {
					full_duration = vobduration;
					duration = vobduration;
				} else {
					full_duration = duration;
					durationText = d[0].Groups[1].ToString() + ":" + d[0].Groups[2].ToString() + ":" + d[0].Groups[3].ToString();
				}
				//check for video stream!
				if (Regex.Match(fileInformation, @": Video:", RegexOptions.Multiline).Success) {
					//find video dimensions
					MatchCollection dim = Regex.Matches(fileInformation, @"(\d+)x(\d+)\s*(\[|,)", RegexOptions.Multiline);
					// The first "WxH" that is followed by "[" or "," gives the frame size. Without
					// one, dim[0] throws into the outer catch.
					video_width = int.Parse(dim[0].Groups[1].ToString());
					video_height = int.Parse(dim[0].Groups[2].ToString());
					Match delay = Regex.Match(fileInformation, "(?<=Video delay)\\s+:\\s*.*?(?=\\r|\\n)");
					// Everything except digits is stripped and the value is treated as
					// milliseconds. E.g. "120 ms" gives "120", then 0.12, written with "." even in
					// comma-decimal cultures.
					videoDelay = Regex.Replace(delay.Value, @"[^\d]", "").Trim();
					if (videoDelay.Length <= 0) videoDelay = "0";
					videoDelay = (float.Parse(videoDelay) / 1000f).ToString().Replace(",", ".");
					// Resolution is set automatically only while the first resolution entry is
					// selected.
					if (resolutionBox.SelectedIndex == 0) autoRes(video_width, video_height, false);
					Match bitrate = Regex.Match(fileInformation, "(?<=bitrate: )\\d+ kb\\/s", RegexOptions.IgnoreCase);
					string video_bitrate = bitrate.Value;
					Match videoinfo = Regex.Match(fileInformation, @"(?<=Video: )[^,]+", RegexOptions.IgnoreCase);
					string video_info = videoinfo.Value;
					Match fps = Regex.Match(fileInformation, @"\d+(?:\.\d+)?\s*(?=tbr)", RegexOptions.IgnoreCase);
					string fpsText = fps.Value.Trim();
					Match video_map = Regex.Match(fileInformation, @"(?<=Stream #)\d+\.\d+(?=: Video)", RegexOptions.IgnoreCase);
					videoMap = video_map.Value;
					// Each match runs from a stream id to the text before the second comma after
					// "Audio:", e.g. "0.1(eng): Audio: ac3, 48000 Hz".
					audio_maps = Regex.Matches(fileInformation, @"(?<=Stream #)\d+\.\d+.*?:\s*Audio:.*?(?:Hz)?,\s*.*?(?=,)", RegexOptions.Multiline);
					trackBox.Items.Clear();
					audioInfo.Enabled = true;
					videoInfo.Enabled = true;
					Match audioinfo = Regex.Match(fileInformation, @"(?<=Audio: )[^\r\n]+", RegexOptions.IgnoreCase);
					string audio_info = audioinfo.Value;
					audio_info = audio_info.Replace(",", " ~");
					enableAll(true);
					noAudio = false;
					if (audio_maps.Count > 0) {
						for (int a = 0; a < audio_maps.Count; a++) {
							// Turns "0.1(eng): Audio: ac3, 48000 Hz" into "0.1(eng), ac3, 48000
							// Hz" for the track list.
							string s = Regex.Replace(audio_maps[a].ToString(), @"(\d+\.\d+.*?):\s.*?:\s*(.*?)", "$1, $2", RegexOptions.Singleline);
							trackBox.Items.Add(s);
							if (alangBox.SelectedIndex > 0 && !isRunning) {
								// Takes three characters ending one before the last, e.g. "English
								// (eng)" gives "eng". A track whose text contains "(eng)" is then
								// selected, and a later match overrides an earlier one.
								string alangPattern = alangBox.Text.Substring((alangBox.Text.Length - 4), 3);
								if (Regex.Match(s, @"\(" + alangPattern + "\\)").Success) trackBox.SelectedIndex = a;
							}
						}
						// Falls back to the first track when no language matched.
						if (trackBox.SelectedIndex < 0) {
							trackBox.SelectedIndex = 0;
						}
					} else {
						// Without audio streams, a "No Audio" entry is listed, the three audio
						// combo boxes are forced to fixed indexes, and noAudio tells later code to
						// skip audio.
						audio_info = "no audio found";
						trackBox.Items.Add("No Audio");
						trackBox.SelectedIndex = 0;
						comboBox1.SelectedIndex = 0;
						comboBox2.SelectedIndex = 0;
						comboBox3.SelectedIndex = 1;
						noAudio = true;
						PSPVCLog("No audio-stream found in file!\r\n");
					}
					//subtitles:
					subBox.Items.Clear();
					subBox.Update();
					if (textBox1.Text.ToLower().EndsWith(".mkv") || textBox1.Text.ToLower().EndsWith(".ogm")) {
						MatchCollection subtitles = Regex.Matches(fileInformation, @"(?<=Stream #)(\d+\.\d+).*?:\s*(?=Subtitle:)", RegexOptions.Multiline);
						// now remove junk and sort subs
						fileInformation = Regex.Replace(fileInformation, @"^FF.*?(?=Text)", "", RegexOptions.Singleline);
						fileInformation = Regex.Replace(fileInformation, @"(Text(\s+#\d+)?\r\n)", @"|$1");
						fileInformation = Regex.Replace(fileInformation, @"(\r\n){2,}", @"|" + "\r\n");
						MatchCollection subtitleInfo = Regex.Matches(fileInformation, @"\|Text.+?\|\r\n", RegexOptions.Singleline);
						// Subtitles are offered only when ffmpeg's subtitle streams and the
						// sections built above are equal in number, so that index s refers to the
						// same stream in both. Otherwise the external subtitle controls are
						// enabled instead.
						if (subtitleInfo.Count > 0 && subtitles.Count > 0 && subtitles.Count == subtitleInfo.Count) {
							subBox.Items.Add("- Select Subtitle -");
							// Subtitle labels are numbered after the audio tracks, e.g. two audio
							// tracks give 3, or 4 for mkv.
							int streamNr = trackBox.Items.Count + 1;
							if (textBox1.Text.ToLower().EndsWith(".mkv")) streamNr++; //more than one stream in mkv
							int loadNr = 0;
							bool selected = false;
							int s_idx = 0;
							int s_sub = 0;
							int s_ass = 0;
							for (int s = 0; s < subtitles.Count; s++) {
								//reformat information
								string sTemp = subtitleInfo[s].Value.Replace("\r\n", " ").ToLower();
								if (Regex.Match(sTemp, @"language").Success) sTemp = sTemp.Replace(@"title ", "");
								// If neither a title nor a language is present, a "No Info"
								// language entry is inserted, so the label pattern still finds a
								// language field.
								if (!Regex.Match(sTemp, @"title").Success && !Regex.Match(sTemp, @"language").Success) sTemp = Regex.Replace(sTemp, @"\\|$", @"  language : No Info|");
								if (Regex.Match(sTemp, @"format\s+: (vobsub|dvdsub|subrip|utf-?8|ssa|ass|sub|txt)").Success) {
									// Builds a label such as "4) english - *.subrip", which the
									// replacements below turn into "*.srt". Vobsub and dvdsub both
									// become "*.sub".
									string spull = Regex.Replace(sTemp, @".*?format\s+: (vobsub|dvdsub|subrip|utf-?8|ssa|ass|sub|txt).*?(language|title)\s+: ([^|]+).*?$", streamNr + ") $3 - *.$1");
									spull = spull.Replace("utf8", "srt");
									spull = spull.Replace("utf-8", "srt");
									spull = spull.Replace("subrip", "srt");
									spull = spull.Replace("dvdsub", "sub");
									spull = spull.Replace("vobsub", "sub");
									subBox.Items.Add(spull);
									string ssLang = Regex.Replace(spull, @"\d+\)\s+(.*?)\s+-\s+\*\.[a-z]+$", "$1").Trim();
									// loadNr counts only the added labels. Because entry 0 is "-
									// Select Subtitle -", loadNr is also the label's index in
									// subBox.
									loadNr++;
									if (slangBox.Text.ToLower().StartsWith(ssLang) && slangBox.SelectedIndex > 0 && !isRunning) {
										selected = true;
										if (spull.EndsWith(".ass") || spull.EndsWith(".ssa")) {
											s_ass = loadNr;
										} else if (spull.EndsWith(".sub")) {
											s_sub = loadNr;
										} else {
											s_idx = loadNr;
										}
									}
								}
								streamNr++;
							}
							// Among language matches, ass/ssa wins over the other text formats,
							// and those win over .sub. Within one kind, the last match is kept.
							if (selected) {
								if (s_ass > 0) {
									subBox.SelectedIndex = s_ass;
								} else if (s_ass == 0 && s_idx > 0) {
									subBox.SelectedIndex = s_idx;
								} else if (s_ass == 0 && s_idx == 0 && s_sub > 0) {
									subBox.SelectedIndex = s_sub;
								}
								subcheckBox.Checked = true;
							}
							if (slangBox.SelectedIndex < 0 || !selected) subBox.SelectedIndex = 0;
						} else { //external subs!
							subBox.Enabled = false;
							subtitleBox.Enabled = true;
							subtitleButton.Enabled = true;
						}
						subtitles = null;
						subtitleInfo = null;
					}
					//bitrate and misc, print final information of streams
					string fpsNumber = Regex.Replace(fpsText, @"[^\d.]", "");
					// PadLeft(1, '0') turns an empty frame rate into "0", so the parse does not
					// fail on a missing tbr value.
					fpsNumber = fpsNumber.PadLeft(1, '0');
					video_fps = decimal.Parse(fpsNumber, System.Globalization.CultureInfo.InvariantCulture);
					try {
						//fps -> keyframe stuff
						trimBar.Maximum = Convert.ToInt32(duration * video_fps);
					} catch {}
					videoInfo.Text = "Video: " + video_info + " ~ " + video_width + "x" + video_height + " ~ " + video_bitrate + " ~ " + durationText + " ~ " + video_fps.ToString().Replace(",", ".") + " fps";
					audioOnly.Enabled = true;
					audioInfo.Text = "Audio: " + audio_info;
					PSPVCLog("Video-stream found\r\n");
				} else {
					videoInfo.Text = "Video: no stream found";
					audioOnly.Checked = true;
					audioOnly.Enabled = false;
					PSPVCLog("No video-stream found!\r\n");
				}
				audioInfo.Enabled = true;
				videoInfo.Enabled = true;
				// The title is the file name without an extension of 2–5 letters or digits, in any
				// case.
				string fileOutName = Regex.Replace(Path.GetFileName(textBox1.Text), @"\.[a-z0-9]{2,5}$", "", RegexOptions.IgnoreCase);
				titleBox.Text = fileOutName;
				autoBitrate(full_duration);
				trimBar.Value = 0;
				videoError = false;
				trimActive(true);
				goStart.Enabled = false;
				goStop.Enabled = false;
				goScreenshot.Enabled = false;
				trimStop.Enabled = false;
				// A value of -1 marks the trim and logo positions as unset for the newly loaded
				// file.
				trimInfo[0] = -1;
				trimInfo[1] = -1;
				trimInfo[2] = -1;
				logoInfo[0] = -1;
				logoInfo[1] = -1;
				logoMarkStart.Visible = false;
				logoMarkStop.Visible = false;
				screenshotPos.Visible = false;
				markerBoxStart.Visible = false;
				markerBoxStop.Visible = false;
				// With more than one file selected, each loaded file is queued at once, and any
				// queueing error is ignored.
				if (multiple_select > 1) {
					try {
						AddJobToQue(true);
					} catch {}
				} else {
					if (download_batch) {
						presetBox.SelectedIndex = DownloadPresetIndex;
						if (download_task.Length > 1) {
							AddJobToQue(true);
							jobBox.Enabled = false;
						}
						// When the download batch is finished and auto-convert is on, the download
						// is logged, the batch state is cleared, the first job is chosen and
						// conversion starts. The start button is not enabled on this path.
						if (autoconvertBox.Checked && download_batch_done) {
							download_log((download_nr + 1).ToString(), FilenameBox.Text, urlBox.Text, true);
							Array.Resize(ref download_task, 0);
							download_nr = 0;
							autoconvertBox.Checked = false;
							jobBox.SelectedIndex = 0;
							Thread.Sleep(600);
							Start(0);
							return;
						}
					}
					// A single auto-convert download starts conversion at once with the download
					// preset.
					if (!download_batch && autoconvertBox.Checked) {
						presetBox.SelectedIndex = DownloadPresetIndex;
						Thread.Sleep(600);
						Start(0);
						return;
					}
					PSPVCLog("All info gathered successfully!\r\n\r\n");
					toolStripStart.Enabled = true;
				}
			}
			catch (Exception) {
				PSPVCLog("Couldn't gather information from file! no video or audio found!\r\n\r\n");
			}
		}
	}
	//GENERATE D2V
	void generateD2VFile(string filePath) {
		//use dgindex to create d2v-file!
		Process[] dgindex = Process.GetProcessesByName("dgindex");
		// Closes the main window of the first running dgindex process, if any, before a new index
		// is built.
		if (dgindex.Length > 0) dgindex[0].CloseMainWindow();
		startConvert(true, "dgindex -IA=1 -FO=2 -OM=0 -AIF=[" + textBox1.Text + "] -OF=[" + filePath + "] -hide -exit", destination + "\\tools\\DGIndex");
	}
	/// <summary>
	/// FileInfo.Delete does not throw for a missing file. Any other error skips the remaining
	/// deletes silently.
	/// </summary>
	void deleteLogfiles() {
		try {
			FileInfo log = new FileInfo(destination + "\\tools\\temp\\pspvc.log");
			FileInfo info = new FileInfo(destination + "\\tools\\temp\\info.vc");
			FileInfo encodeScript = new FileInfo(destination + "\\tools\\temp\\encode.avs");
			log.Delete();
			info.Delete();
			encodeScript.Delete();
		}
		catch {}
	}
	void Button3Click(object sender,System.EventArgs e) {
		prepareStart();
	}
}
}
