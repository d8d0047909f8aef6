/*
 * Drives the conversion run from the form: the pad and crop toggles, a polling timer that reads
 * the tail of the ffmpeg log to show progress, and the hand-off from one encoding step to the next
 * whenever no ffmpeg process is left. The steps run as a small state machine kept in the flags
 * audio_extracted, audio_converted, nr_pass and current_pass: audio extraction, audio conversion,
 * then one or two video passes, then pspvcDone. pspvcDone checks the temp outputs, muxes audio and
 * video, starts the next queued job or joins parts, and restores the controls. The preview members
 * share video, prev_frame and previewActive with the timer, which moves the paused preview forward
 * as frames are encoded.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Management;
using System.IO;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.DirectX.AudioVideoPlayback;

namespace PSP
{
	public partial class MainForm : Form
	{
		#region Pad and crop
		void PadBoxCheckedChanged(object sender, EventArgs e)
		{
			// checkWidth runs before the branch, so it sees the new checkbox state whichever way
			// the box was toggled.
			checkWidth();
			if (padBox.Checked)		// padding = ON
			{
				// Turning padding on sets avisynth_state; turning it off leaves avisynth_state as
				// it was.
				avisynth_state		= true;
				groupBox5.Enabled	= true;
				padHexBox.Enabled	= true;
			}
			else
			{
				groupBox5.Enabled	= false;
				padHexBox.Enabled	= false;
			}
		}
		void EnableCropBoxCheckedChanged(object sender, EventArgs e)
		{
			checkWidth();
			// Turning crop on does not enable groupBox4; that group follows cropButton through
			// CropButtonCheckedChanged.
			if (enableCropBox.Checked)	// crop = ON
			{
				cropAutoButton.Enabled	= true;
				cropButton.Enabled		= true;
			}
			else
			{
				groupBox4.Enabled		= false;
				cropAutoButton.Enabled	= false;
				cropButton.Enabled		= true;	// always make this one default
			}
		}
		
		void CropButtonCheckedChanged(object sender, EventArgs e)
		{
			// groupBox4 is enabled exactly when cropButton is checked.
			if (cropButton.Checked == false)
			{
				groupBox4.Enabled = false;
			}
			else
			{
				groupBox4.Enabled = true;
			}
			
		}
		#endregion;
		
		#region ffmpeg / AAC encoder swap
		/// <summary>
		/// Restores the normal ffmpeg.exe after AACToggle. A file under 10,000,000 bytes at
		/// ffmpeg.exe is taken to be the swapped-in executable. It goes back to aac.dll and
		/// ffmpeg.exe.bak is renamed back. A larger file means no swap is in place, and nothing
		/// moves.
		/// </summary>
		void toolToggle()
		{
			FileInfo ffmpegExe = new FileInfo(destination + "\\tools\\ffmpeg\\ffmpeg.exe");
			if (ffmpegExe.Length < 10000000)
			{
				System.IO.File.Move(destination + "\\tools\\ffmpeg\\ffmpeg.exe", destination + "\\tools\\ffmpeg\\aac.dll");
				// Short pauses between renames give the file system time before the next move
				// touches the same folder.
				Thread.Sleep(300);
				System.IO.File.Move(destination + "\\tools\\ffmpeg\\ffmpeg.exe.bak", destination + "\\tools\\ffmpeg\\ffmpeg.exe");
				Thread.Sleep(300);
			}
		}
		
		/// <summary>
		/// Swaps the file kept as aac.dll in as ffmpeg.exe and parks the real one as
		/// ffmpeg.exe.bak. File.Move throws if a target already exists, so it must not run twice
		/// without toolToggle in between.
		/// </summary>
		void AACToggle()
		{
			System.IO.File.Move(destination + "\\tools\\ffmpeg\\ffmpeg.exe", destination + "\\tools\\ffmpeg\\ffmpeg.exe.bak");
			Thread.Sleep(300);
			System.IO.File.Move(destination + "\\tools\\ffmpeg\\aac.dll", destination + "\\tools\\ffmpeg\\ffmpeg.exe");
			Thread.Sleep(300);
		}
		#endregion;
		
		#region Timers: Timer1
		/// <summary>
		/// Polls the current ffmpeg step. While ffmpeg runs, it parses the log and updates the
		/// progress bar, tray text and status line. Once no ffmpeg process exists, it starts the
		/// next step or finishes through pspvcDone.
		/// </summary>
		void Timer1Tick(object sender, EventArgs e)
		{
			// IO
			#region log file
			string logPath = destination + "\\tools\\temp\\pspvc.log";
			string contents;
			
			// Only the last 200 bytes of the log are read. That is enough to hold the newest fps=,
			// frame= and time= fields, and FileShare.ReadWrite lets ffmpeg keep writing.
			try {
				System.IO.FileStream log;
				System.IO.StreamReader getData;
				log = new System.IO.FileStream(logPath, System.IO.FileMode.Open,
				System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
				getData = new System.IO.StreamReader(log);
				log.Seek(-Math.Min(200, log.Length), System.IO.SeekOrigin.End);
				contents = getData.ReadToEnd();
				log.Close();
				getData.Close();
			} catch {
				// If the log can't be read, the text falls back to time 0. The meter then shows 0,
				// and the fps and frame parses fail and are caught as 0.
				contents = "time=0.0";
			}
			#endregion;
			
			#region currentFPS
			// Current FPS
			int currFPS = 0;
			try {
				// The lookbehind takes the digits after "fps=" along with any padding spaces, such
				// as "fps= 87". The spaces are stripped before parsing. No match gives an empty
				// string, which throws and is caught as 0.
				Match currFPSm = Regex.Match(contents, @"(?<=fps=)\s*\d+");
				currFPS = Int32.Parse(currFPSm.Value.Replace(" ", ""));
			} catch {currFPS = 0;}
			#endregion;
			
			#region frameCounter
			// Frame Counter
			int frameCounter = 0;
			try {
				Match frameCounterm = Regex.Match(contents, @"(?<=frame=)\s*\d+");
				frameCounter = Int32.Parse(frameCounterm.Value.Replace(" ", ""));
				// The preview only moves while the box is checked and displayFrames has loaded the
				// preview clip.
				if (previewBox.Checked == true && previewActive == true)
				{
					currVideoFrame(frameCounter);
				}
			} catch {frameCounter = 0;}
			#endregion;
			
			#region currentFPSagain
			// Current FPS
			try {
				Match currFPSm = Regex.Match(contents, @"(?<=fps=)\s*\d+");
				currFPS = Int32.Parse(currFPSm.Value.Replace(" ", ""));
			} catch {currFPS = 0;}
			#endregion;
			
			#region Time left
			// Setup source fps
			int fps = 29;
			// get source video framerate
			if (!audioOnly.Checked)
			{
				// Index 0 means the rate is taken from the source; the other indexes map to fixed
				// rates, and 2 and 3 both give 24.
				if (framerateBox.SelectedIndex > 0)
				{
					switch (framerateBox.SelectedIndex)
					{
						case 1:	fps = 15; break;
						case 2:	fps = 24; break;
						case 3:	fps = 24; break;
						case 4: fps = 25; break;
						case 5: fps = 30; break;
						case 6: fps = 60; break;
						default: break;
					}
				}
				else
				{
					int videoEst = 0;
					try {
						// Only the first two characters of the source rate count. For example,
						// 29.97 gives "29" and then 30, and 23.976 gives "23" and then 24. A value
						// that fails here leaves videoEst at 0, which maps to 15.
						videoEst = Convert.ToInt32(video_fps.ToString().Substring(0,2));
					} catch {}
					if (videoEst < 23) {fps = 15;}
					if (videoEst == 23) {fps = 24;}
					if (videoEst == 24) {fps = 24;}
					if (videoEst == 25) {fps = 25;}
					if (videoEst > 25 && videoEst < 55) {fps = 30;}
					if (videoEst >= 55) {fps = 60;}
				}
			}
			
			
			// Meter
			int meter = 0;
			// Seconds Caculator
			int seconds = duration;
			// Seconds to encode
			int secondsToEncode = 0;
			try {
				Match secondsm = Regex.Match(contents, @"(?<=time=)\s*\d+");
				if (secondsm.Success) {
					secondsToEncode = Int32.Parse(secondsm.Value.Replace(" ", ""));
				}
			} catch {}
			
			// ^ over ^
			try {
				// The percentage is encoded seconds over total seconds. For example, time=45 of a
				// 180-second source gives 4500/180 = 25. A duration of 0 throws
				// DivideByZeroException, and the meter stays at 0.
				meter = ((secondsToEncode*100)/seconds);
			} catch {
				meter = 0;
			}
			
			// meter          = current percentage	(%)
			// frameCounter   = current frame		(nr)
			// currFPS        = current fps			(nr)
			// fps            = source fps			(nr)
			// seconds        = duration of video	(in seconds)
			// Right over here we predict how long it will take to encode
			int totalFrames = seconds*fps;
			int timeLeft = 0;
			try {
				// The time left is the frames remaining over the current encoding speed. For
				// example, 180 s at 30 fps is 5400 frames; at frame 1350 and 90 fps that gives
				// 4050/90 = 45 seconds. A speed of 0 throws, and the time left stays at 0.
				timeLeft = (totalFrames-frameCounter)/currFPS;
			} catch {}
			#endregion;
			
			#region FFmpegTest
			// Check to see if convert still is running
			Process[] ps = Process.GetProcessesByName("ffmpeg");
			// Any process named ffmpeg keeps the timer in progress mode, not only one started by
			// this form.
			if (ps.Length <= 0) 
			{
				timer1.Enabled = false;
				timer1.Stop();
				// The bar is shown full before the hand-off, because the last log read may have
				// stopped short of 100.
				toolStripProgressBar1.Value = 100;
				statusLabel.Text = "100 %";
				Thread.Sleep(800);
				
				#region justProcessEnded
				// Audio is not yet converted, so the step that just ended was either audio
				// extraction or audio conversion.
				if (audio_converted == false)
				{
					if (audio_extracted == true)
					{
						audio_extracted = false;
						
						// A missing or tiny WAV (under 1000 bytes) counts as a failed extraction.
						// Extraction is retried while error_attempt is below 3. After the third
						// failure, the next branch is taken even with a bad file.
						if (!System.IO.File.Exists(destination + @"\tools\temp\tmp_audio.wav") && error_attempt < 3)
						{
							error_attempt++;
							PSPVCLog(System.DateTime.Now.ToString() + " - Audio extraction failed! (Attempt " + error_attempt.ToString() + ") (" + trackBox.Text + ")\r\n");
							audio_error++;
							extractAudioFromVideo();
						} else {
							FileInfo wav = new FileInfo(destination+@"\tools\temp\tmp_audio.wav");
							long wavSize = wav.Exists ? wav.Length : 0;
							
							if (wavSize < 1000 && error_attempt < 3)
							{
								error_attempt++;
								PSPVCLog(System.DateTime.Now.ToString() + " - Audio extraction failed! (Attempt " + error_attempt.ToString() + ") (" + trackBox.Text + ")\r\n");
								audio_error++;
								extractAudioFromVideo();
							}
							else
							{
								PSPVCLog("Audio " + trackBox.Text + " extracted successfully\r\n");
								audio_error = 0;
								audio_load = true;
								// On a good extraction, the script is rebuilt with audio_load set.
								// Audio extraction then runs again, and the alternate executable
								// is swapped in for the audio conversion that follows.
								BuildAVS();
								extractAudioFromVideo();
								AACToggle();
							}
						}
						
					} else {
						
						// Audio conversion has just ended. For an audio-only job that is the final
						// step.
						if (audioOnly.Checked)
						{
							// Done!
							pspvcDone();
							return;
						} else {
							// A missing M4A is only logged; the run still moves on to video
							// encoding.
							if (!System.IO.File.Exists(destination + @"\tools\temp\tmp_audio.m4a"))
							{
								PSPVCLog("Error converting audio! (Stream selected: " + trackBox.Text + ")\r\n");
							}
							else
							{
								PSPVCLog("Audio converted successfully!\r\n");
								System.IO.File.Delete(destination + @"\tools\temp\tmp_audio.wav");
								PSPVCLog("Converting Video! (" + videoInfo.Text + ")\r\n");
								// The normal ffmpeg.exe is restored only when the M4A exists;
								// otherwise pspvcDone's toolToggle restores it later.
								toolToggle();
							}
							audio_converted = true;
							audio_error = 0;
							BuildAVS();
							// Prepares pass 1 of the video encode. displayFrames then loads the
							// preview clip so the timer can step it.
							encodingSettings(false, 1);
							
							displayFrames();
						}
					}
					Thread.Sleep(800);
					
					// Starts the next step with whatever ffmpeg_cmd holds after the branch above.
					// stderr is redirected to the log that this timer reads.
					startConvert(false, @"ffmpeg.exe " + ffmpeg_cmd + @" 2> """+destination+@"\tools\temp\pspvc.log""", destination + @"\tools\ffmpeg");
					Thread.Sleep(800);
					logTimer.Enabled = true;
					logTimer.Start();
					return;
				}
				else
				{
					// A video pass has just ended. nr_pass 2 means a second pass is still owed.
					if (nr_pass == 2  && !audioOnly.Checked)
					{
						progressText.Text = "» " + languageMsg("stats_pass");
						
						// nr_pass drops to 1, so the end of pass 2 goes to the else branch and
						// finishes.
						nr_pass = 1;
						current_pass = 2;
						
						encodingSettings(false, 2);
						
						Thread.Sleep(600);
						try {
							prev_frame = 0;
							// The preview is rewound because pass 2 starts counting frames from
							// zero again, and currVideoFrame only moves forward.
							video.CurrentPosition = 0;
						} catch {}
						
						startConvert(false, @"ffmpeg.exe " + ffmpeg_cmd + @" 2> """+destination+@"\tools\temp\pspvc.log""", destination + @"\tools\ffmpeg");
						Thread.Sleep(800);
						logTimer.Enabled = true;
						logTimer.Start();
					}
					else
					{
						current_pass = 1;
						timer1.Stop();
						timer1.Enabled = false;
						// Muxing!
						pspvcDone();
					}
					return;
				}
				#endregion
				
			}
			#endregion
			
			#region Show Values
			// ToolStripProgressBar.Value throws above its maximum, so a meter past 100 leaves the
			// display as it was.
			if (meter <= 100)
			{
				toolStripProgressBar1.Value = meter;
				statusLabel.Text = toolStripProgressBar1.Value.ToString() + "%";
				string pspvc_cpu	= "";
				try {
					// The CPU reading is formatted with no decimals, and the group separator comma
					// is replaced by a dot. A counter failure shows 0.
					pspvc_cpu = cpuCounter.NextValue().ToString("N0").Replace(",", ".");
				}
				catch
				{
					pspvc_cpu = "0";
				}
				// The wording depends on which step is running, decided by the same flags the
				// hand-off uses.
				if (audio_converted == false)
				{
					if (audio_extracted == true)
					{
						progressText.Text = "» " + languageMsg("stats_audio_ext") + " (cpu: " + pspvc_cpu + "%)";
						notifyIcon1.Text = "Audio Extracted: " + meter.ToString() + "%";
						PSPVCStatus = 4;
					}
					else
					{
						progressText.Text = "» " + languageMsg("stats_audio_conv") + " (cpu: " + pspvc_cpu + "%)";
						notifyIcon1.Text = "Audio Converted: " + meter.ToString() + "%";
						PSPVCStatus = 5;
					}
				}
				else
				{
					if (!audioOnly.Checked)
					{
						int nr_passes;
						string video_stats;
						if (pass2.Checked)
						{
							nr_passes = 2;
						}
						else
						{
							nr_passes = 1;
						}
						video_stats = "" + statsVideo;
						// Fills the placeholders of the statsVideo template. For example, a time
						// left of 45 seconds becomes "00:00:45".
						video_stats = video_stats.Replace("[time]", ""+TimeSpan.FromSeconds(timeLeft));
						video_stats = video_stats.Replace("[pass1]", ""+current_pass);
						video_stats = video_stats.Replace("[pass2]", ""+nr_passes);
						video_stats = video_stats.Replace("[frame]", ""+frameCounter);
						video_stats = video_stats.Replace("[fps]", ""+currFPS);
						
						notifyIcon1.Text = "Video " + meter.ToString() + "% (pass " + current_pass + " of " + nr_passes + ")";
						progressText.Text = "» " + video_stats + " (cpu: " + pspvc_cpu + "%)";
						
						// Hurry up!
						PSPVCStatus = 6;
					}
				}
			}
			#endregion
		}
		#endregion;
		
		#region Preview exit and conversion end
		
		/// <summary>
		/// Tears down the preview clip and clears the preview flags. Every step sits in one try, so
		/// an exception skips the resets after it.
		/// </summary>
		private void exitPreview()
		{
			try {
				if (video != null) video.Dispose();
				video      = null;
				previewVideo.Visible = false;
				fullDisplay.Visible = false;
				goFullScr.Hide();
				isSize = false;
				previewActive = false;
				prev_frame = 0;
				GoPreviewVideo = false;
				// The browser panel comes back only when the form has a connection, matching how
				// playPreview hides it.
				if (interNetConnection)
				{
					webBrowser1.Visible = true;
				}
				
			} catch {}
		}
		
		/// <summary>
		/// Runs once when the last encoding step ends. It checks the temp outputs, then either
		/// reports failure and restores the controls, or muxes the outputs. After muxing it starts
		/// the next queued job or joins parts, notifies the user and resets the state for a new
		/// run.
		/// </summary>
		private void pspvcDone()
		{
			// Puts ffmpeg.exe back if the alternate executable is still in place, because later
			// steps run ffmpeg.exe.
			try { toolToggle(); } catch {}
			
			isSize = false;
			fullDisplay.Hide();
			isRunning = false;
			timer1.Stop();
			timer1.Enabled = false;
			exitPreview();
			Thread.Sleep(800);
			maq_nr++;
			current_pass = 1;
			
			toolStripProgressBar1.Value = 0;
			statusLabel.Text = "0 %";
			progressText.Text = "» " + languageMsg("stats_ready");
			
			Thread.Sleep(800);
			
			#region Check if video file is ok...
			// For video jobs, both temp outputs must exist. Audio-only jobs skip this check and
			// the mux below.
			if ((File.Exists(destination + @"\tools\temp\tmp_video.mp4")) && (File.Exists(destination + @"\tools\temp\tmp_audio.m4a")) && (audioOnly.Checked == false))
			{
				try {
					FileInfo videoFile = new FileInfo(destination + @"\tools\temp\tmp_video.mp4");
					long videoSize = videoFile.Length;
					
					FileInfo audioFile = new FileInfo(destination + @"\tools\temp\tmp_audio.m4a");
					long audioSize = audioFile.Length;
					
					// A video under 1000 bytes or an empty audio file counts as a failed encode.
					// The audio state is reset so the next Start begins with extraction.
					if (videoSize < 1000 || audioSize <= 0)
					{
						audio_converted = false;
						audio_extracted = false;
						audio_load = false;
						audio_error = 0;
						error_attempt = 0;
						prev_frame = 0;
						previewActive = false;
						
						MessageBox.Show(languageMsg("enc_error"));
						
						button2.Visible = false;
						PSPVCLog("Error! tmp_audio.m4a = " + audioSize + ", tmp_video.mp4 = " + videoSize + "\r\n");
						
						System.IO.FileStream log;
						System.IO.StreamReader getData;
						log = new System.IO.FileStream(destination + @"\tools\temp\pspvc.log", System.IO.FileMode.Open,
						System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
						getData = new System.IO.StreamReader(log);
						string contents;
						contents = getData.ReadToEnd();
						log.Close();
						getData.Close();
						// Drops the log text from a leading "FF" up to the first "tb(x)" marker,
						// so only what follows is logged. Singleline lets the lazy match span
						// lines.
						contents = Regex.Replace(contents, "^FF.*?tb\\([a-z]\\)", "", RegexOptions.Singleline).Trim();
						
						PSPVCLog("Message from FFmpeg:\r\n\t\t      --------------------\r\n\t\t      " + contents + "\r\n");
						
						enableAll(true);
						button2.Visible = false;
						groupBox1.Enabled = true;
						toolStripStart.Enabled = true;
						toolStripStop.Enabled = false;
						
						trimActive(true);
						trimBar.Enabled = true;
						
						if (deviceBox.SelectedIndex == 0)
						{
							toolStripUpload.Enabled = true;
							moveToPSP.Enabled = true;
						}
						
						return;
					}
					
				} catch {}
				// An exception anywhere in the size check above, including reading the log, is
				// swallowed, and the run reaches this success line and the mux.
				PSPVCLog("File(s) converted successfully!\r\n");
			}
			else
			{
				// The temp files are missing for a video job. The error path is the same as above,
				// but the audio flags are left as they are.
				if (audioOnly.Checked == false)
				{
					MessageBox.Show(languageMsg("enc_error"));
					button2.Visible = false;
					PSPVCLog("Conversion Error!\r\n");
					
					System.IO.FileStream log;
					System.IO.StreamReader getData;
					log = new System.IO.FileStream(destination + @"\tools\temp\pspvc.log", System.IO.FileMode.Open,
					System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
					getData = new System.IO.StreamReader(log);
					string contents;
					contents = getData.ReadToEnd();
					log.Close();
					getData.Close();
					contents = Regex.Replace(contents, "^FF.*?tb\\([a-z]\\)", "", RegexOptions.Singleline).Trim();
					
					PSPVCLog("Message from FFmpeg:\r\n\t\t      --------------------\r\n\t\t      " + contents + "\r\n");
					
					enableAll(true);
					button2.Visible = false;
					groupBox1.Enabled = true;
					toolStripStart.Enabled = true;
					toolStripStop.Enabled = false;
					
					trimActive(true);
					trimBar.Enabled = true;
					
					prev_frame = 0;
					previewActive = false;
					
					if (deviceBox.SelectedIndex == 0)
					{
						toolStripUpload.Enabled = true;
						moveToPSP.Enabled = true;
					}
					return;
				}
			}
			#endregion;
			
			#region final / mux audio and video
			// The splash form is shown while the mux and join run synchronously on this thread.
			FormSplash.Form1 loadingForm = new FormSplash.Form1();
			loadingForm.label1.Text = languageMsg("stats_final");
			loadingForm.Show();
			loadingForm.Update();
			
			Thread.Sleep(600);
			// Remove video log files...
			try {
				// These deletes share one try, so a failure on the first skips the second.
				System.IO.File.Delete(destination + @"\tools\ffmpeg\info-0.log");
				System.IO.File.Delete(destination + @"\tools\ffmpeg\x264_2pass.log");
			} catch {}
			
			if (audioOnly.Checked == false)
			{
				notifyIcon1.Text = "Finalizing...";
				
				// MERGE AUDIO AND VIDEO (MUX)
				PSPVCLog("Muxing audio and video...\r\n");
				
				string trimmedFile = "";
				// A first trim frame above -1 becomes a start offset. For example, frame 300 at 25
				// fps gives 12 seconds, " -ss 00:00:12 -shortest ".
				if (trimInfo[0] > -1)
				{
					try {
						double first_frame = trimInfo[0] / Convert.ToDouble(video_fps);
						trimmedFile = " -ss " + TimeSpan.FromSeconds(first_frame) + " -shortest ";
					} catch {trimmedFile = "";}
				}
				
				string join = "";
				if (joinBox.Checked)
				{
					// When joining, each job writes its own part_<index>.mp4 in temp, which the
					// mp4box step below joins in index order.
					join = destination + @"\tools\temp\part_" + jobBox.SelectedIndex + ".mp4";
				}
				else
				{
					join = folderPath.Text + @"\" + titleBox.Text + ".mp4";
				}
				startConvert(true, @"ffmpeg.exe -y -threads " + threads.Value.ToString() + @" -vcodec copy -i """ + destination + @"\tools\temp\tmp_video.mp4"" " + trimmedFile + @" -acodec copy -i """ + destination + @"\tools\temp\tmp_audio.m4a"" -metadata comment=""Converted with PSPVC - http://pspvc.example"" """ + join + @""" 2> """+destination+@"\tools\temp\pspvc.log""", destination + @"\tools\ffmpeg");
				Thread.Sleep(800);
				// Success is judged only by the output existing with a non-zero length; the result
				// is logged but does not stop the run.
				if (!System.IO.File.Exists(join))
				{
					PSPVCLog("File muxing failed!\r\n");
				} else {
					FileInfo muxed = new FileInfo(join);
					if (muxed.Length > 0)
					{
						PSPVCLog("File muxed successfully!\r\n");
					} else {
						PSPVCLog("Something went wrong when muxing the files!\r\n");
					}
				}
			}
			#endregion;
			
			#region Job?
			// Job?
			if (!StopAfterCurrentConversion && jobList.Count > 0 && jobList.Count > next_in_line)
			{
				// More queued jobs remain past next_in_line, so temp state is cleared and Start(0)
				// begins the next job. The join, sound and messages wait for the last job.
				PSPVCLog("\r\nPreparing for next job in queue...\r\n===========================================\r\n");
				Thread.Sleep(500);
				DeleteTMPFiles();
				
				audio_converted = false;
				audio_extracted = false;
				audio_load = false;
				audio_error = 0;
				error_attempt = 0;
				prev_frame = 0;
				previewActive = false;
				
				loadingForm.Hide();
				loadingForm.Dispose();
				
				Thread.Sleep(50);
				DeleteTMPFiles();
				
				// Start is called directly from here, so this pspvcDone call returns before any
				// later steps run.
				Start(0);
				return;
			} else StopAfterCurrentConversion = false;
			#endregion;

			#region Join, sound and done message (not for a server request)
			Thread.Sleep(500);
			// An enabled serverTimer skips the join, sound and dialogs, and only shows the bar as
			// full.
			if (!serverTimer.Enabled)
			{
				#region mp4box
				if (joinBox.Checked)
				{
					// merge the small parts in tmp to one single file
					// We'll need mp4box here...
					loadingForm.label1.Text = languageMsg("splash_join");
					progressText.Text = "» " + languageMsg("splash_join");
					loadingForm.Update();
					string files_data = "";
					// Builds the mp4box list: the first part with -add and each later one with
					// -cat. For example, three items give "-add part_0 -cat part_1 -cat part_2".
					for (int part = 0; part < jobBox.Items.Count; part++)
					{
						if (part == 0)
						{
							files_data = files_data + "-add \"" + destination + @"\tools\temp\part_" + part.ToString() + ".mp4\" ";
						} else {
							files_data = files_data + "-cat \"" + destination + @"\tools\temp\part_" + part.ToString() + ".mp4\" ";
						}
					}
					jobBox.SelectedIndex = 0;
					notifyIcon1.Text = "Joining files...";
					PSPVCLog("Joining files...\r\n");
					// mp4box writes final.mp4 in temp, and ffmpeg then copies its streams without
					// re-encoding into the chosen folder under the title.
					startConvert(true, @"mp4box.exe " + files_data.Trim() + @" -keepsys -latm -new """ + destination + @"\tools\temp\final.mp4""", destination + @"\tools\mp4box");
					Thread.Sleep(800);
					startConvert(true, @"ffmpeg.exe -y -i """ + destination + @"\tools\temp\final.mp4"" -vcodec copy -acodec copy -threads " + threads.Value.ToString() + @" """ + folderPath.Text + @"\" + titleBox.Text + @".mp4""", destination + @"\tools\ffmpeg");
					Thread.Sleep(800);
					if (!System.IO.File.Exists(folderPath.Text + @"\" + titleBox.Text + ".mp4"))
					{
						PSPVCLog("Couldn't merge the files!\r\n");
					} else {
						PSPVCLog("Files merged successfully!\r\n");
					}
				}
				#endregion;
				
				// Clears the queue position so the next run starts from the first job.
				next_in_line		= 0;
				current_pass			= 1;
				
				if (playSound.Checked)
				{
					// play the famous DONE! sound
					try{
						Audio audio = new Audio(destination+@"\tools\sound\done.mp3");
						audio.Play();
					} catch {}
				}
				
				loadingForm.Hide();
				loadingForm.Dispose();
				
				if (!audioOnly.Checked)
				{
					replayButton.Enabled = true;
				}
				
				// Dialogs appear only when the app is not closing or shutting down and commandLine
				// has length 2 or less.
				if (!closeMe && !shutdownBox.Checked)
				{
					if (commandLine.Length <= 2)
					{
						if (deviceBox.SelectedIndex > 0)
						{
							MessageBox.Show(languageMsg("stats_done_other"), "Done!");
						} else {
							MessageBox.Show(languageMsg("stats_done"), "Done!");
						}
					}
				}
				
				notifyIcon1.Text = "PSPVC standing by...";
				progressText.Text = "» " + languageMsg("stats_ready");
				
				if (openFolder.Checked)
				{
					System.Diagnostics.Process.Start(folderPath.Text);
				}
			}
			else
			{
				// The server path leaves the splash form open and sends no notification.
				toolStripProgressBar1.Value = 100;
			}
			#endregion;

			// Re-arms CLtimer with waitStart and waitForMe cleared.
			waitStart = false;
			waitForMe = "";
			CLtimer.Start();
			CLtimer.Enabled = true;
			
			enableAll(true);
			button2.Visible = false;
			groupBox1.Enabled = true;
			toolStripStart.Enabled = true;
			toolStripStop.Enabled = false;
			
			trimActive(true);
			trimBar.Enabled = true;
			
			prev_frame = 0;
			previewActive = false;
			
			if (deviceBox.SelectedIndex == 0)
			{
				toolStripUpload.Enabled = true;
				moveToPSP.Enabled = true;
			}
			
			if (forceBox.Checked == true)
			{
				forceBox.Update();
			}
			
			VideoListUpdate();
			
			// Early exit
			isRunning = false;
			PSPVCStatus = 8;
			if (closeMe)
			{
				// wait a second so that we won't kill "copy" cmd while it runs...
				Thread.Sleep(1000);
				// Kill ends the process at once, without normal form closing.
				System.Diagnostics.Process.GetCurrentProcess().Kill();
				return;
			}
			
			if (shutdownBox.Checked)
			{
				// Start shutdown countdown...
				shutdownTimer.Enabled = true;
				shutdownTimer.Start();
				// The countdown runs while this modal box is open; pressing OK stops the timer and
				// resets shutcount to 30.
				if (MessageBox.Show(@"Cancel Shutdown?", "", MessageBoxButtons.OK) == DialogResult.OK)
				{
					shutdownTimer.Enabled = false;
					shutdownTimer.Stop();
					shutcount = 30;
					progressText.Text = "» " + languageMsg("stats_ready");
				}
			}
		}
		#endregion;
		
		#region Video Preview
		/// <summary>
		/// Unchecking tears down the preview. Checking during a running conversion raises the
		/// priority setting and loads the preview clip.
		/// </summary>
		void PreviewBoxCheckedChanged(object sender, EventArgs e)
		{
			if (previewBox.Checked == false)
			{
				try {
					// With no clip loaded this throws and skips the hiding below; exitPreview then
					// runs all the same and does the reset.
					video.Dispose();
					video      = null;
					previewVideo.Visible = false;
					
					fullDisplay.Visible = false;
					isSize = false;
					goFullScr.Hide();
					
					webBrowser1.Visible = true;
				} catch {}
				
				exitPreview();
			}
			else
			{
				if (isRunning && previewBox.Checked)
				{
					
					// Put PSPVC in higher priority
					if (priorityBox.SelectedIndex < 3)
					{
						// Indexes below 3 are raised to 3; higher settings are kept.
						priorityBox.SelectedIndex = 3;
					}
					
					prev_frame = 0;
					previewActive = false;
					
					// prev_frame and previewActive are reset first, so the timer waits for the new
					// clip and then steps forward from frame 0.
					displayFrames();
				}
			}
		}
		
		/// <summary>
		/// Opens temp\preview.avs as a DirectX clip inside previewVideo at 214×122, paused at the
		/// start. Any failure leaves previewActive false, so the timer won't try to move it.
		/// </summary>
		private void displayFrames()
		{
			try
			{
				if (previewBox.Checked)
				{
					string avs_file = destination + @"\tools\temp\preview.avs";
					if (video != null) video.Dispose();
					video      = new Microsoft.DirectX.AudioVideoPlayback.Video(avs_file);
					
					// The clip's audio is disposed, so the preview stays silent.
					video.Audio.Dispose();
					
					video.Owner = previewVideo;
					previewVideo.Width = 214;
					previewVideo.Height = 122;
					previewVideo.Visible = true;
					
					video.Pause();
					previewVideo.BringToFront();
					video.CurrentPosition      = 0;
					
					previewActive = true;
				}
			} catch {}
		}
		
		private void currVideoFrame(int frame)
		{
			// The position only moves forward; a frame at or below prev_frame, such as a repeated
			// log reading, is ignored.
			if (frame > prev_frame)
			{
				prev_frame = frame;
				// Converts the frame number to seconds. For example, frame 750 at 25 fps seeks to
				// 30.0.
				video.CurrentPosition      = (double)((decimal)frame/video_fps);
				previewVideo.Update();
			}
		}
		#endregion;
		
		#region Misc
		/// <summary>
		/// Clears the per-job temp files and the audio flags, so a later run starts again from
		/// audio extraction. A file that exists but can't be deleted makes File.Delete throw.
		/// </summary>
		private void DeleteTMPFiles()
		{
			string[] tmp_files = {
				destination + @"\tools\temp\tmp_audio.wav",
				destination + @"\tools\temp\tmp_audio.m4a",
				destination + @"\tools\temp\tmp_video.mp4",
				destination + @"\tools\temp\rep_audio.ac3",
				destination + @"\tools\temp\rep_audio.mp3",
				destination + @"\tools\temp\rep_audio.aac",
				destination + @"\tools\temp\rep_audio.ogg",
				destination + @"\tools\temp\encode.avs",
				destination + @"\tools\temp\mpeg.avs",
				destination + @"\tools\temp\info.vc",
				destination + @"\tools\temp\tmp_subtitle.srt",
				destination + @"\tools\temp\tmp_subtitle.ass",
				destination + @"\tools\temp\tmp_subtitle.ssa",
				destination + @"\tools\temp\tmp_subtitle.sub",
				destination + @"\tools\temp\tmp_subtitle.idx",
				destination + @"\tools\temp\audio.avs",
				destination + @"\tools\temp\preview.avs",
				destination + @"\tools\temp\preview_full.avs"
			};
			audio_converted = false;
			audio_extracted = false;
			audio_load = false;
			
			foreach ( string file in tmp_files ) {
				if (System.IO.File.Exists(file))
				{
					System.IO.File.Delete(file);
				}
			}
		}
		
		private void JoinVideo(string toolbox, string cmd)
		{
			string toolLoc = destination + @"\tools\" + toolbox;
			// Runs the command through CMD /C in the given tools subfolder with no window, and
			// waits for it to exit.
			ProcessStartInfo psi = new ProcessStartInfo("CMD", "/C " + cmd);
			psi.UseShellExecute = false;
			psi.WorkingDirectory = toolLoc;
			psi.CreateNoWindow = true;
			Process process = Process.Start(psi);
			process.WaitForExit();
			process.Dispose();
		}
		
		/// <summary>
		/// Plays the finished output file when playVideoFile is set. It uses the full-screen panel
		/// if isSize is set, otherwise the small preview, and disables groupBox1 while it plays.
		/// </summary>
		private void playPreview()
		{
			if (playVideoFile)
			{
				stopButton.Enabled = true;
				// deleteLogfiles runs before the file is opened.
				deleteLogfiles();
				
				try {
					video      = null;
					// Opens the output named by the folder and title fields; a missing or
					// unreadable file shows play_err and returns before any panel changes.
					video      = new Microsoft.DirectX.AudioVideoPlayback.Video(folderPath.Text + @"\" + titleBox.Text + @".mp4");
					previewDuration = (double)video.Duration;
					
					// Text
					progressText.Text = "» " + statsStop;
				}
				catch {
					MessageBox.Show(languageMsg("play_err"));
					return;
				}
				
				// The full-screen panel is sized 480×272, the small preview 214×122.
				if (isSize)
				{
					video.Owner = goFullScr.videoPanel;
					goFullScr.videoPanel.Height = 272;
					goFullScr.videoPanel.Width = 480;
					goFullScr.Show();
				} else {
					video.Owner = previewVideo;
					previewVideo.Height		= 122;
					previewVideo.Width		= 214;
					previewVideo.Visible	= true;
				}
				if (interNetConnection)
				{
					webBrowser1.Visible = false;
				}
				
				// Disable buttons
				groupBox1.Enabled = false;
				
				// Play it!
				video.Play();
				// playTimer is enabled once playback starts.
				playTimer.Enabled = true;
			} else {
				replayButton.Enabled = true;
			}
		}
		#endregion;
	}
}
