/*
 * Runs the form's two main jobs: converting the loaded video with ffmpeg, and downloading a video
 * from a URL or from a batch list. A conversion goes through prepareStart, which stops timers and
 * the preview and can first copy the chosen audio track out for repair. It then goes to StartPSPVC
 * for the overwrite and join checks, and then to Start, which picks the next queued job, builds
 * the scripts, launches ffmpeg and starts logTimer. A download goes through startDownload and
 * Download, then the WebClient callbacks OnDownloadProgressChanged and completedDownload, which
 * share download_task, download_nr, tries and download_batch to retry short files and step through
 * a batch. Form load fills the option lists and can start a download from a server request file,
 * and closing removes temp files and saves settings.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Net;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Web;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Linq;
using System.IO.Packaging;
using System.IO.Compression;
using Microsoft.VisualBasic;
using PSP.Properties;

namespace PSP
{
	public partial class MainForm : Form
	{
		
		/// <summary>
		/// Prepares a conversion and hands over to StartPSPVC at the end. It stops the timers and
		/// the video preview so that nothing keeps the input or temp files open while ffmpeg
		/// writes.
		/// </summary>
		void prepareStart()
		{
			// Stop timers always when called
			timer1.Stop(); logTimer.Stop(); CLtimer.Stop(); CLtimer.Enabled = false;
			toolToggle();
			
			// Any failure here, such as video already being null, is ignored, so that a missing
			// preview never blocks a start.
			try // We stop the preview & destroy if it exists. Avoids IO troubles later on by making sure videoplayer is not using any files.
			{
				video.Stop(); video.Dispose(); video = null; GoPreviewVideo = false;
				trimTimer.Stop(); video = null;
			}
			catch {}
			
			if (!previewBox.Checked) { fullDisplay.Visible = false; goFullScr.Hide(); }
			playVideoFile = false;
			
			exitPreview();
			playTimer.Stop(); playTimer.Enabled = false;
			trimTimer.Stop(); trimTimer.Enabled = false;
			logTimer.Stop(); logTimer.Enabled = false;
			picTimer.Stop(); picTimer.Enabled = false;
			button2.Visible = true; button2.BringToFront();
			
			// Both audio error counters start at zero for each new run.
			audio_error = 0; error_attempt = 0;
			
			if (interNetConnection) { webBrowser1.Visible = true; webBrowser1.BringToFront(); }
			
			// Temp files are deleted only when no converted or extracted audio is waiting in them.
			// Start skips extractAudioFromVideo when audio_converted is set, so deleting those
			// files would remove its input.
			if (!audio_converted && !audio_extracted) { DeleteTMPFiles(); }
			
			// Audio repair only happens if audio is not recently converted || extracted
			if (arepairBox.Checked && !audio_extracted)
			{
				FormSplash.Form1 audrepair = new FormSplash.Form1();
				audrepair.label1.Text = "Reparing Audio, please wait...";
				audrepair.Show();
				audrepair.Update();
				
				PSPVCLog("Attempting to repare audio " + videoInfo.Text + "\r\n");
				
				// For trackBox text such as "0.1, pcm_s16le, 48000 Hz", this match gives "0.1", so
				// the map option becomes " -map 0.1 ".
				Match repair_nr = Regex.Match(trackBox.Text, @"\d+\.\d+"); // Audio track nr
				string map_audio = " -map " + repair_nr.ToString() + " ";
				
				// This takes the text between the first ", " and the next comma. In the example
				// above that is "pcm_s16le", which the switch below turns into the "wav"
				// extension.
				Match codec_check = Regex.Match(trackBox.Text, @"(?<=\, ).*?(?=\,)"); // Find audio codec
				string acodec = codec_check.Value.Trim().ToLower();
				
				// Maps a codec name to the extension of the repaired file. Names that are not
				// listed keep their own name, so "aac" gives rep_audio.aac.
				switch (acodec) {
					case "libvorbis" : case "vorbis" : case "flac" : acodec = "ogg"; break;
					case "atrac" : case "atrac1" : case "atrac3" : acodec = "aa3"; break;
					case "eac3" : acodec = "ac3"; break;
					case "libfaad" : acodec = "aac"; break;
					case "libmp3lame" : acodec = "mp3"; break;
					
					case "wmav1" : case "wmav2" : case "wmapro":
					case "wmavoice" : acodec = "wma"; break;
					
					// WAV is used for all PCM-like codecs
					case "als" : case "pcm_alaw" : case "pcm_bluray" : case "pcm_dvd" :
					case "pcm_f32be" : case "pcm_f32le" : case "pcm_f64be" : case "pcm_f64le" :
					case "pcm_mulaw" : case "pcm_s16be" : case "pcm_s16le" : case "pcm_s16le_planar" :
					case "pcm_s24be" : case "pcm_s24daud" : case "pcm_s24le" : case "pcm_s32be" :
					case "pcm_s32le" : case "pcm_s8" : case "pcm_u16be" : case "pcm_u16le" :
					case "pcm_u24be" : case "pcm_u24le" : case "pcm_u32be" : case "pcm_u32le" :
					case "pcm_u8" : case "pcm_zork" : case "adpcm" : case "pcm" :
					case "adpcm_ima_wav" : case "adpcm_ima_ws" : case "adpcm_ms" :
					case "wavpack" : acodec = "wav"; break;
				}
				
				repairedFile = destination + "\\tools\\temp\\" + "rep_audio." + acodec;
				
				// The command drops video (-vn), overwrites without asking (-y), and copies the
				// mapped audio stream unchanged into the temp folder.
				ffmpeg_cmd = "-y -vn -i \"" + textBox1.Text + "\" -acodec copy " + map_audio + " -threads 8 " + "\"" + repairedFile + "\"";
				startConvert(true,"ffmpeg.exe " + ffmpeg_cmd, destination + @"\tools\ffmpeg");
				
				audrepair.Hide();
				PSPVCLog("Audio-repair done!\r\n");
			}
			
			StartPSPVC();
		}
		
		/// <summary>
		/// Asks for confirmation before replacing output and before a join with Bicubic resizing,
		/// then starts the first job through Start(0).
		/// </summary>
		void StartPSPVC()
		{
			// Check if overwriting existing file is OK
			if (jobBox.Items.Count > 0) { jobBox.SelectedIndex = 0; }
			// The overwrite question is asked only when the job queue is empty, for the file named
			// titleBox plus ".mp4" in folderPath. Answering No re-arms CLtimer and leaves without
			// converting.
			if (jobBox.Items.Count <= 0 && File.Exists(folderPath.Text + "\\" + titleBox.Text + ".mp4"))
			if (MessageBox.Show(languageMsg("file_exists").Replace("[file]",titleBox.Text + ".mp4"),"Replace?", MessageBoxButtons.YesNo) == DialogResult.No)
			{ button2.Visible = false; CLtimer.Start(); CLtimer.Enabled = true; return; }
			
			toolStripStart.Enabled = false; toolStripStop.Enabled = true;
			button2.Visible = true; button2.BringToFront();
			
			moveToPSP.Enabled = false; toolStripUpload.Enabled = false;
			previewVideo.Visible = false; trimActive(false); trimBar.Enabled = false;
			
			if (jobBox.Items.Count > 0) { jobBox.SelectedIndex = 0; }
			
			// The else belongs to the inner if. Answering Yes to the join note switches resizing
			// to index 6, which is Spline64 in the list built in MainFormLoad, while No aborts the
			// start.
			if (joinBox.Checked && resizeBox.SelectedIndex == 0)
			if (MessageBox.Show(languageMsg("join_note"), "", MessageBoxButtons.YesNo) == DialogResult.No) { button2.Visible = false; return; }
			else { resizeBox.SelectedIndex = 6; }
			
			Start(0);
			
		}
		
		/// <summary>
		/// Runs one conversion job. The que_nr argument is not read here; the job is instead chosen
		/// by next_in_line when jobList has entries.
		/// </summary>
		void Start(int que_nr)
		{
			toolStripStart.Enabled = false; toolStripStop.Enabled = true; toolStripUpload.Enabled = false;
			deleteLogfiles(); PSPVCLog("Removed log files\r\n");
			
			// Selects queue entry next_in_line and advances the counter, so each later call takes
			// the following job. The two 600 ms pauses surround the selection change.
			if (jobList.Count > 0) { Thread.Sleep(600); jobBox.SelectedIndex = next_in_line; next_in_line++; Thread.Sleep(600);}
			// When joining, only the first job (index 0) produces the screenshot. Otherwise every
			// job gets its own.
			if (joinBox.Checked) { if (jobBox.SelectedIndex == 0) { screenshot(); PSPVCLog("Screenshot generated\r\n"); } }
			else { screenshot(); PSPVCLog("Screenshot generated\r\n"); }
			
			exitPreview();
			replayButton.Enabled = false; stopButton.Enabled = false;
			enableAll(false); groupBox1.Enabled = false;
			preview_status = false; duration = full_duration;
			
			numberOfPasses();
			BuildAVS();
			// Audio that was already converted is not extracted again; only the encoding settings
			// are rebuilt for a single pass.
			if (!audio_converted) { extractAudioFromVideo(); } else { encodingSettings(false,1); }
			
			// The command line appends a 2> redirection, so ffmpeg's stderr goes to
			// tools\temp\pspvc.log, and logTimer is started right after launch.
			startConvert(false, "ffmpeg.exe " + ffmpeg_cmd + " 2> \"" + destination + "\\tools\\temp\\pspvc.log\"", destination + @"\tools\ffmpeg");
			PSPVCLog("Conversion started...\r\n");
			logTimer.Enabled = true; logTimer.Start();
		}
		
		/// <summary>
		/// Sets nr_pass to 2 when two-pass encoding is checked and to 1 otherwise. It must run
		/// before BuildAVS and the encoding settings in Start.
		/// </summary>
		void numberOfPasses()
		{
			if (pass2.Checked)
			{ nr_pass = 2; }
			else
			{ nr_pass = 1; }
		}
		
		/// <summary>
		/// Stops the preview timers before a download so they do not run while controls are being
		/// locked.
		/// </summary>
		void DownloadButtonClick(object sender, EventArgs e)
		{
			timer1.Stop(); timer1.Enabled = false;
			trimTimer.Stop(); trimTimer.Enabled = false;
			startDownload();
		}
		
		// Check link and start download
		void startDownload()
		{
			// Clears any earlier batch so that Download does not read stale tasks.
			Array.Resize(ref download_task, 0);
			download_task = null;
			
			tries = 0; download_batch_done = true; download_error = false; download_nr = 0;
			previewVideo.Visible = false; exitPreview();
			
			// «<batch>» starts a batch download instead of a single link
			if (Regex.Match(urlBox.Text, @"^\s*<batch>\s*$", RegexOptions.IgnoreCase).Success) { download_batch = true; }
			else
			{ if (!Regex.Match(urlBox.Text, @"^https?://[^ <>]+$", RegexOptions.IgnoreCase).Success)
				{ MessageBox.Show(languageMsg("invalid_url"), "Invalid URL!"); return; }
				
				download_batch = false; // Single file, not batch
			}
			
			// A single download needs a file name, because it is used as the target file name. In
			// batch mode the names come from the batch file.
			if (!download_batch && FilenameBox.Text.Length <= 0) { MessageBox.Show(languageMsg("missing_title")); return; }
			
			// Cancel download btn
			cancelDownload.Visible = true;
			
			// Read batch-file('batch.pspvc') - which is converted into array (download_task)
			if (download_batch)
			{
				try
				{
					FileStream batchFile = new FileStream(destination + "\\batch.pspvc", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					// Trailing line breaks are trimmed and exactly one "\r\n" is appended, so the
					// split below always ends with one empty element. For example,
					// "a|u\r\nb|v\r\n\r\n" becomes ["a|u","b|v",""], and the resize leaves two
					// tasks.
					StreamReader reader = new StreamReader(batchFile); string s = reader.ReadToEnd().TrimEnd('\r', '\n') + "\r\n";
					reader.Close(); batchFile.Close();
					
					download_task = Regex.Split(s, "\\r\\n"); // split into new line
					Array.Resize(ref download_task, download_task.Length - 1); // remove last empty line
					
					// A batch needs at least two lines; a single link should be entered directly.
					if (download_task.Length < 2) { cancelDownload.Visible = false; MessageBox.Show(languageMsg("batch_err"), "More tasks needed!"); return; }
				}
				catch
				{
					// Any failure to read the batch file lands here. It leaves batch mode and can
					// open the batch page in the default browser.
					cancelDownload.Visible = false; download_batch = false;
					
					if (MessageBox.Show(languageMsg("batch_missing"), "Missing batch!", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{ try { System.Diagnostics.Process.Start("http://converter-host.example/batchlist.php"); }
					  catch { MessageBox.Show(languageMsg("con_err")); } }
					
					return; // Get outta here
				}
			}

			// Log (created / overwritten)
			string logTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			// The download log is overwritten at the start of each download or batch. download_log
			// later appends one entry per finished batch task.
			StreamWriter log_file = new StreamWriter(destination + "\\download_log.txt");
			log_file.WriteLine("PSPVC :: PSP Video Converter\r\nLog created " + logTime + "\r\n\r\n\r\n");
			log_file.Close();
			
			// Start download
			Download();
		}
		
		/// <summary>
		/// Unhooks completedDownload before CancelAsync so that the cancelled transfer does not
		/// trigger the retry and batch logic. tries = 4 marks the cancel.
		/// </summary>
		void CancelDownloadClick(object sender, EventArgs e)
		{
			// Set all to default
			client.DownloadFileCompleted -= new AsyncCompletedEventHandler(completedDownload);
			tries = 4; cancelDownload.Visible = false;
			download_nr = 0; download_batch = false; download_error = false;
			toolStripProgressBar1.Value = 0;
			statusLabel.Text = "0 %";
			urlBox.Enabled = true; FilenameBox.Enabled = true;
			
			// Cancel
			client.CancelAsync();
			// The client is disposed and nulled here. Download creates a new one for the next
			// transfer.
			client.Dispose();
			client = null;
			jobBox.Enabled = true;
			
			progressText.Text = "» Status: download cancelled by user!";
			PSPVCLog("Download cancelled by user!\r\n");
		}
		
		/// <summary>
		/// Starts one transfer. In batch mode it first loads task download_nr, then fetches through
		/// the default gateway or the chosen server, saving into the downloads folder.
		/// </summary>
		void Download()
		{
			// Clear for new task..
			try { client.Dispose(); } catch {}
			
			// Reads one part of the array (=one line)
			if (download_batch && download_task.Length > 1)
			{ string[] task = download_task[download_nr].Split('|'); FilenameBox.Text = task[0]; urlBox.Text = task[1]; download_batch_done = download_nr >= download_task.Length - 1; }

			try
			{
				client = new WebClient();
				
				// Disable controls
				urlBox.Enabled = false; FilenameBox.Enabled = false;
				
				// Spoof user-agent
				client.Headers.Add("user-agent", "Mozilla/5.0 (Windows; U; Windows NT 6.1; sv-SE; rv:1.9.2) Gecko/20100115 Firefox/3.6");
				client.Headers.Add("referer", "http://www.somesite.com");
				
				// Start..
				progressText.Text = "» " + languageMsg("stats_conn");
				string site = "";
				
				// serverBox index 0 is the built-in gateway, which receives the URL-encoded link
				// as a query parameter. Any other index appends the encoded link to
				// selectedServerPath, read in MainFormLoad.
				if (serverBox.SelectedIndex <= 0) { site = "http://converter-host.example/go/go.php?site=" + HttpUtility.UrlEncode(urlBox.Text) + "&check=2006"; }
				else
				{ site = selectedServerPath + HttpUtility.UrlEncode(urlBox.Text); }
				
				textBox2.Text = site;	// Download tried URL..
				// downloadTarget throws for names that resolve outside the downloads folder. The
				// catch below then reports a connection error and unlocks the inputs.
				client.DownloadFileAsync(new Uri(site), downloadTarget(FilenameBox.Text));
				PSPVCStatus = 1; // Start downloading
				
				// Check for download status
				client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnDownloadProgressChanged);
				client.DownloadFileCompleted += new AsyncCompletedEventHandler(completedDownload);
			}
			catch
			{
				progressText.Text = "» " + languageMsg("stats_conn_err");
				cancelDownload.Visible = false; urlBox.Enabled = true; FilenameBox.Enabled = true;
			}
		}
		
		// Full path of a download inside the downloads folder
		private string downloadTarget(string name)
		{
			// Builds the full downloads folder path with exactly one trailing separator, so the
			// prefix test cannot match a sibling folder such as "downloads2".
			string folder = Path.GetFullPath(destination + "\\downloads").TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string target = Path.GetFullPath(folder + name + ".flv");
			// After GetFullPath resolves parts like "..", the target must still start with the
			// folder. For example, name "..\x" resolves to destination\x.flv and is rejected with
			// ArgumentException.
			if (!target.StartsWith(folder, StringComparison.OrdinalIgnoreCase)) { throw new ArgumentException("name"); }
			return target;
		}
		
		/// <summary>
		/// Shows the received and total size in MB and the percentage. In batch mode with several
		/// tasks it also shows the 1-based task number.
		/// </summary>
		void OnDownloadProgressChanged(Object sender, DownloadProgressChangedEventArgs e)
		{
			PSPVCStatus = 2; // Waiting for user
			
			// Check what speed the user have
			decimal bytesInMB = 1048576;
			// Sizes are divided by 1048576 and formatted with two decimals. For example, 5242880
			// bytes gives "5.00 MB". Any comma in the formatted number, such as a decimal comma,
			// becomes a dot.
			decimal getMB = Convert.ToDecimal(e.TotalBytesToReceive) / bytesInMB;
			decimal doneMB = Convert.ToDecimal(e.BytesReceived) / bytesInMB;
			
			string totalMB = (getMB.ToString("N2") + " MB").Replace(",",".");
			string doneBytes = (doneMB.ToString("N2") + " MB").Replace(",",".");
			
			try
			{
				// show file name (batch)
				if (download_batch)
				{
					if (download_task.Length > 1) // More than one task in batch?
					{
						string DWN_Batch = languageMsg("stats_batch");
						DWN_Batch = DWN_Batch.Replace("[current]",(download_nr + 1).ToString());
						DWN_Batch = DWN_Batch.Replace("[total]",download_task.Length.ToString());
						DWN_Batch = DWN_Batch.Replace("[size_total]",totalMB);
						DWN_Batch = DWN_Batch.Replace("[size_received]",doneBytes);
						progressText.Text = "» " + DWN_Batch;
					}
				}
				else // single download
				{
					string DWN_Single = languageMsg("stats_download");
					DWN_Single = DWN_Single.Replace("[size_total]",totalMB);
					DWN_Single = DWN_Single.Replace("[size_received]",doneBytes);
					progressText.Text = "» " + DWN_Single;
				}
				
				// status progress bar => take from e [0-100%]
				toolStripProgressBar1.Value = e.ProgressPercentage;
				statusLabel.Text = toolStripProgressBar1.Value.ToString() + " %";
			}
			catch { }
		}
		
		// completed/canceledd download
		void completedDownload(object sender, AsyncCompletedEventArgs e)
		{
			// Runs when a transfer ends. It decides between retrying the same file, moving on in
			// the batch, and resetting the UI. textBox1 receives the downloaded file so it becomes
			// the conversion input.
			Thread.Sleep(300);
			textBox1.Text = destination + "\\downloads\\" + FilenameBox.Text + ".flv";
			Thread.Sleep(300); // give time to save file after flv is loaded in window
			
			// Save file to check for size!
			FileInfo size = new FileInfo(destination + "\\downloads\\" + FilenameBox.Text + ".flv");

			// trying to download again?
			if ((!size.Exists || size.Length < 1000) && tries < 3)
			{ toolStripProgressBar1.Value = 0; tries = tries + 1; Download(); return; }
			else
			{
				// tried & failed 3 times!
				if (tries >= 3)
				{ // reset tries
				  // Failure branch, reached once tries is 3 or more.
				  tries = 0;
					
				// Failed! DOWNLOAD NEXT FILE
				if (download_batch)
				{ download_nr = download_nr + 1;
					download_log(download_nr.ToString(), FilenameBox.Text, urlBox.Text, false);
					
				// If next link is in batch, try to download again
				if (download_task.Length > 1 && download_nr != download_task.Length)
				{ download_error = true; Download(); return; }
				
				// DOWLOADED ALL; If error found, give user a choice! (batch)
				if (download_task.Length > 1 && download_nr >= download_task.Length - 1)
				{ download_batch_done = true;
					MessageBox.Show(languageMsg("dwncomplete_w_err"), "Complete!");
					download_error = false; download_nr = 0;
					Array.Resize(ref download_task, 0); download_batch = false;
				}
				
				// Reset everything
				Array.Resize(ref download_task, 0);
				download_task = null;
				cancelDownload.Visible = false;
				toolStripProgressBar1.Value = 0;
				statusLabel.Text = "0 %";
				urlBox.Enabled = true; FilenameBox.Enabled = true;
                urlBox.Text = ""; FilenameBox.Text = "";
				sourceControl.SelectedTab = sourcePage;
				return;
				}
				
				// Tried & failed!
				progressText.Text = "» " + languageMsg("stats_conn_err");
				PSPVCStatus = 3; // Something went Bad, user interaction needed
				
				// Remove for bath && Reset everything
				download_error = false; download_batch = false; download_nr = 0;
				Array.Resize(ref download_task, 0);
				download_task = null;
				cancelDownload.Visible = false;
				toolStripProgressBar1.Value = 0;
				statusLabel.Text = "0 %";
				urlBox.Enabled = true; FilenameBox.Enabled = true;
				}
				else
				{
				if (tries == 4) //user click cancel
				{ // Some things changed if user cancel downlaoding
				  cancelDownload.Visible = false;
				  toolStripProgressBar1.Value = 0;
				  statusLabel.Text = "0 %";
				  urlBox.Enabled = true; FilenameBox.Enabled = true;
				  try { Array.Resize(ref download_task, 0);} catch {}
				  download_task = null;
				  download_nr = 0;
				  client.Dispose();
				  client = null;
				  download_batch = false;
				  return;
				}
				
				// download successfull
				tries = 0;
				
				// Aren't we completed?
				if (download_batch)
				{
					// download_nr counts finished tasks. With 3 tasks, success on task 3 sets it
					// to 3 and ends the batch; otherwise Download starts the next task and this
					// call returns early.
					if (download_task.Length > 1 && download_nr < download_task.Length) // more task in batch and we're not yet complete?
					{
						download_nr = download_nr + 1; download_log(download_nr.ToString(), FilenameBox.Text, urlBox.Text, true);
						
						if (download_nr >= download_task.Length)
						{ download_batch_done = true;
							// With autoconvert checked, no completion message is shown.
							if (!autoconvertBox.Checked)
							{ if (!download_error) { MessageBox.Show(languageMsg("dwn_success"), "Complete!"); PSPVCLog("Download complete!\r\n"); }
							else { MessageBox.Show(languageMsg("dwncomplete_w_err"), "Complete!"); }
							// Done! Reset..
							Array.Resize(ref download_task, 0); download_nr = 0;
							download_batch = false; }
						}
						else
						{ toolStripProgressBar1.Value = 0; statusLabel.Text = "0 %"; Download(); return;}
					}
				}
				else
				if (!autoconvertBox.Checked)
				{ jobBox.Enabled = true; MessageBox.Show(languageMsg("dwn_success"), "Complete!"); }
				
				download_error = false;
				// Clears the inputs and returns to the source tab so a new link can be entered.
				urlBox.Text = ""; sourceControl.SelectedTab = sourcePage; button1.Enabled = true;
				FilenameBox.Text = ""; progressText.Text = "» " + languageMsg("stats_ready");
				}
			}
			
			// reset for next file..
			tries = 0; cancelDownload.Visible = false;
			toolStripProgressBar1.Value = 0; statusLabel.Text = "0 %";
			urlBox.Enabled = true; FilenameBox.Enabled = true;
		}
		
		// Write some static info
		void download_log(string task, string name, string link, bool success)
		{
			string status;
			if (success) { status = "SUCCESS!"; } else { status = "FAIL!"; }
			
			StreamWriter log_file = System.IO.File.AppendText(destination + "\\download_log.txt");
			log_file.WriteLine(" » [ Task ] - " + task + " » " + status); 
			log_file.WriteLine(" » [ Name ] - \"" + name + "\"");
			log_file.WriteLine(" » [ Link ] - " + link + "\r\n\r\n");
			log_file.Close();
		}
		
		/// <summary>
		/// Fills the option lists with their defaults, loads language and server lists from XML,
		/// and may start a download from a server request.
		/// </summary>
		void MainFormLoad(object sender, EventArgs e)
		{
			HideOptions(false);
			playSound.Checked = checkSnd;
			openFolder.Checked = checkFldr;
			
			// Language
			DirectoryInfo dInfo = new DirectoryInfo(destination + "\\language"); // Read the language files from this folder
			// Each .xml file in the language folder adds one entry, named after the file without
			// ".xml".
			FileInfo[] Files = dInfo.GetFiles("*.xml"); // read all xml-files into array
			languageBox.Items.Add("» PSPVC Language");
			foreach (FileInfo nextFile in Files)
			{ languageBox.Items.Add(nextFile.Name.Replace(".xml","")); }
			
			languageBox.Sorted = true; languageBox.SelectedIndex = 0;
			
			trimActive(false); progressText.Text = "» " + languageMsg("stats_ready");
			enableAll(false);
			
			// Adds 24 to 320 in steps of 8, so index 9 is 24 + 9 × 8 = 96.
			for(int i=24;i<328;i += 8){comboBox1.Items.Add(i);}

			comboBox1.SelectedIndex = 9; //defaults to 96
        	
			deviceBox.Items.Add("PSP");		// Are we converting to Sony PlayStation Portable?
			deviceBox.Items.Add("PS3 / Xbox");	// Or do we use a Sony PlayStation 3, or Microsoft Xbox?
			deviceBox.Items.Add("iPhone / iPod");
			deviceBox.SelectedIndex = 0; SetDevRes(0);
			
			comboBox2.Items.Add("AUTO"); comboBox2.Items.Add("22050");
			comboBox2.Items.Add("24000"); comboBox2.Items.Add("32000");
			comboBox2.Items.Add("44100"); comboBox2.Items.Add("48000");
			// Index 4 is "44100".
			comboBox2.SelectedIndex = 4;
			
			comboBox3.Items.Add("AUTO");
			comboBox3.Items.Add("Mono"); comboBox3.Items.Add("Stereo");
			comboBox3.SelectedIndex = 0;
			
			bitrateBox.Items.Clear();
			bitrateBox.Items.Add("EQUAL");
			// Index 0 is "EQUAL", then 96 to 4000 kbps in steps of 8, so kbps = 96 + 8 × (index −
			// 1) for index 1 and up.
			for(int i=96;i<4008;i += 8){bitrateBox.Items.Add(i + " kbps");}
			
			framerateBox.Items.Add("AUTO");
			framerateBox.Items.Add("14.985 fps");
			framerateBox.Items.Add("23.976 fps"); framerateBox.Items.Add("24.000 fps"); framerateBox.Items.Add("25.000 fps");
			framerateBox.Items.Add("29.970 fps");
			framerateBox.Items.Add("59.940 fps");
			framerateBox.SelectedIndex = 0;
			
			quantizerMinBox.Items.Add("Off"); quantizerMaxBox.Items.Add("Off");
			// Index 0 is "Off", and index n holds quantizer n for n from 1 to 51.
			for(int i=1;i<52;i++){quantizerMinBox.Items.Add(i); quantizerMaxBox.Items.Add(i);}
			quantizerMinBox.SelectedIndex = 0; quantizerMaxBox.SelectedIndex = 0;
			
			// Needs DVD Decryptors to work!
			SourceBox.Items.Add("Select DVD Source"); SourceBox.SelectedIndex = 0;
			// The DVD tab is removed when the decrypter value is shorter than 5 characters.
			if (dvddecrypter.Length < 5) { sourceControl.Controls.Remove(DVDtab); }
			
			// Language list
			try {
				alangBox.Items.Add("» Audio Language");
				slangBox.Items.Add("» Subtitles Language");
				alangBox.SelectedIndex = 0; slangBox.SelectedIndex = 0;
				
			// Each <lang> element adds the same name to the audio and subtitle lists. A read
			// failure leaves only the header entries.
			XmlDocument languagesXml = new XmlDocument();
			languagesXml.Load(destination + "\\tools\\plugins\\languages.xml");
			XmlNodeList languageList = languagesXml.GetElementsByTagName("lang");
			
			for (int i = 0; i < languageList.Count; i++)
			{ alangBox.Items.Add(languageList[i].InnerText.Trim()); slangBox.Items.Add(languageList[i].InnerText.Trim()); } } catch{}
			
			aspectBox.Items.Add("Keep Aspect");
			aspectBox.Items.Add("4:3 (Normal)");
			aspectBox.Items.Add("16:9 (Widescreen)");
			aspectBox.SelectedIndex = 0;
			
			resizeBox.Items.Add("Bicubic"); resizeBox.Items.Add("Bilinear"); resizeBox.Items.Add("Lanczos");
			resizeBox.Items.Add("Lanczos4"); resizeBox.Items.Add("Spline16"); resizeBox.Items.Add("Spline36"); resizeBox.Items.Add("Spline64");
			// Index 3 is Lanczos4. StartPSPVC relies on index 0 being Bicubic and index 6 being
			// Spline64.
			resizeBox.SelectedIndex = 3;
			
			rotateBox.Items.Add("OFF");	rotateBox.Items.Add("+90°");
			rotateBox.Items.Add("-90°"); rotateBox.Items.Add("180°");
			rotateBox.SelectedIndex = 0;
			
			// Normal prioritet
			priorityBox.Items.Add("Realtime");
			priorityBox.Items.Add("High");
			priorityBox.Items.Add("Above Normal");
			priorityBox.Items.Add("Normal");
			priorityBox.Items.Add("Below Normal");
			priorityBox.Items.Add("Low");
			priorityBox.Items.Add("Pause");
			priorityBox.SelectedIndex = 3;
			
			// Toolstrip priority
			toolStripPriority.Items.Add("Realtime");
			toolStripPriority.Items.Add("High");
			toolStripPriority.Items.Add("Above Normal");
			toolStripPriority.Items.Add("Normal");
			toolStripPriority.Items.Add("Below Normal");
			toolStripPriority.Items.Add("Low");
			toolStripPriority.Items.Add("Pause");
			toolStripPriority.SelectedIndex = 3;
			
			// H264 Comparision Algorithm
			cmpBox.Items.Add("sad");
			cmpBox.Items.Add("sse");
			cmpBox.Items.Add("satd");
			cmpBox.Items.Add("dct");
			cmpBox.Items.Add("bit");
			cmpBox.Items.Add("rd");
			cmpBox.Items.Add("zero");
			cmpBox.Items.Add("vsad");
			cmpBox.Items.Add("vsse");
			cmpBox.Items.Add("nsse");
			cmpBox.Items.Add("dctmax");
			cmpBox.Items.Add("chroma");
			// Index 11 is "chroma".
			cmpBox.SelectedIndex = 11;
			
			alangBox.SelectedIndex = SelectedAudioLanguage;
			slangBox.SelectedIndex = SelectedSubtitlesLanguage;
			logoStatus(false);
			
			// show latest presets in box
			updatePresets();

			// clear trash files on session start
			CLtimer.Start(); CLtimer.Enabled = true;
			
			// Use all threads if encoding to AVC
			if (codecBox.Checked) { threads.Value = Environment.ProcessorCount; }
			
			// List of servers to download from
			serverBox.Items.Add("Default (PSPVC)");
			try
			{ XmlDocument serversXml = new XmlDocument();
				serversXml.Load(destination + "\\tools\\servers.xml");
				XmlNodeList links = serversXml.GetElementsByTagName("link");
				XmlNodeList titles = serversXml.GetElementsByTagName("title");
				
				// Titles and links are paired by position. Box index 0 is the built-in default, so
				// selectedServer 2 takes links[1]. A read error resets the choice to the default.
				for (int i = 0; i < titles.Count; i++)
				{
					// read selected link
					if (selectedServer - 1 == i) { selectedServerPath = links[i].InnerText.Trim(); }
					
					serverBox.Items.Add(titles[i].InnerText.Trim());
				}
			}
			catch { selectedServer = 0; } // error reading?
			
			serverBox.SelectedIndex = selectedServer;
			
			// Start Language
			setLanguage();

			previewVideo.Visible = false;
			
			// default logo
			logoPath.Text = destination + @"\tools\plugins\watermark.png";
			
			// Check if current version is server
			System.Diagnostics.Process[] servers = System.Diagnostics.Process.GetProcessesByName("PSPVC (Server)");
			// A request is handled only when a process named "PSPVC (Server)" runs and this file
			// exists.
			query_path = destination + "\\tools\\server_request.txt";
			
			// Check if server is running
			if (servers.Length >= 1 && File.Exists(query_path))
			{
				serverActive = true;
				
				// Read request
				StreamReader reader = new StreamReader(query_path);
				// The first line must hold at least four "|"-separated fields: link, file name,
				// server IP and the AVC value. Autoconvert is switched on before the download
				// starts.
				string[] read = reader.ReadLine().Split('|');
				reader.Close();
				
				// Paste
				urlBox.Text = read[0]; FilenameBox.Text = read[1];
				ServerIP = read[2]; ServerAVC = read[3]; autoconvertBox.Checked = true;
				serverTimer.Enabled = true;
				
				// Start
				startDownload();
			}
		}
		
		/// <summary>
		/// Lists preset files without their last 4 characters (the ".xml" extension). It selects
		/// the default configuration and stores the position of download.xml in
		/// DownloadPresetIndex.
		/// </summary>
		void updatePresets()
		{
			// Get presets to show in box
			string[] dir = Directory.GetFiles(destination + "\\presets");
			int i = 0;
			
			foreach (string presetPath in dir)
			{ string presetFile = Path.GetFileName(presetPath); //autoselect  preset
				presetBox.Items.Add(presetFile.Substring(0,presetFile.Length-4));
				if (presetFile == "PSPVC - Default Configuration.xml")
				{ presetBox.SelectedIndex = i; }
				
				if (presetFile.ToLower() == "download.xml")
				{ DownloadPresetIndex = i; }
				
				i = i + 1;
			}
		}
		
		/// <summary>
		/// Confirms closing during a conversion, stops ffmpeg, saves settings and deletes temp
		/// files. After 5 uses it shows the donation form instead of closing.
		/// </summary>
		void MainFormClosing(object sender, FormClosingEventArgs e)
		{
			if (isRunning)
			if (MessageBox.Show(languageMsg("closePSPVC"), "Conversion in progress!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{ e.Cancel = true; return; }
			
			killffmpeg();
			try { remember_video_folder = Path.GetDirectoryName(textBox1.Text).ToString(); } catch {}
			updateSettings();
			
			// Remove temp files
			try
			{
				string[] tempFiles = Directory.GetFiles(destination + "\\tools\\temp");
				foreach (string tempFile in tempFiles) { File.Delete(tempFile); }
			}
			catch {}
			
			// Update Active users count (server)
			try { if (interNetConnection) { WebClient client1 = new WebClient(); client1.DownloadString("http://converter-host.example/update/activeusers.php?status=off"); } } catch {}
			
			if (commandLine.Length > 2) { return; } // Don't show donation link if we're editing stuffz
			else
			{
				// timesUsed is reset and saved before the close is cancelled. When the donation
				// form closes, closeItAll calls Close again, and with timesUsed at 0 this time the
				// form really closes.
				if (timesUsed >= 5) { timesUsed = 0; //last session 
					updateSettings();
					Donate.donation ADonate = new Donate.donation();
					ADonate.label1.Text = languageMsg("splash_donate");
					ADonate.Show();
					this.Hide();
					ADonate.FormClosed += new FormClosedEventHandler(closeItAll);
					e.Cancel = true; // close donate instead of PSPVC
				}
			}
		}
		
		void closeItAll(object sender, FormClosedEventArgs e)
		{ this.Close(); }
		
		/// <summary>
		/// Stop button handler. After StopPSPVC it restores the tools, re-arms CLtimer and clears
		/// the waiting state.
		/// </summary>
		void Button2Click(object sender, EventArgs e)
		{
			button2.Visible = false;
			notifyIcon1.Text = "PSPVC standing by...";
			StopPSPVC();
			Thread.Sleep(200);
			toolToggle();
			CLtimer.Start(); CLtimer.Enabled = true;
			waitStart = false; waitForMe = "";
		}
		
		void StopPSPVC()
		{
			// With at most one job, only a yes/no confirmation is asked.
			if (jobBox.Items.Count <= 1)
			if (MessageBox.Show(languageMsg("stopPSPVC"), "Stop PSPVC?", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
			{ button2.Visible = true; return; }
			
			// Multiple conversions?
			if (jobBox.Items.Count > 1)
			{
				// Yes stops everything, No lets the current job finish by setting
				// StopAfterCurrentConversion, and Cancel (the default button) does nothing.
				switch (MessageBox.Show(languageMsg("stopBatch"), "Stop Conversion?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3))
				{
					case System.Windows.Forms.DialogResult.Yes: { break; }
					case System.Windows.Forms.DialogResult.No: { StopAfterCurrentConversion = true; button2.Visible = true; return; }
					default: { button2.Visible = true; return; }
				}
			}
			
			// Reset all
			isRunning = false;
			audio_converted = false; audio_extracted = false; audio_load = false;
			audio_error = 0; error_attempt = 0;
			
			previewVideo.Visible = false; groupBox1.Enabled = true;
			toolStripStart.Enabled = true; toolStripStop.Enabled = false;
			
			prev_frame = 0; previewActive = false;
			trimActive(true); trimBar.Enabled = true;
			enableAll(true); killffmpeg();
			
			logTimer.Stop(); logTimer.Enabled = false; timer1.Stop(); timer1.Enabled = false;
			deleteLogfiles();
			exitPreview();
			
			toolStripProgressBar1.Value = 0;
			statusLabel.Text = "0 %";
				
			// next_in_line goes back to 0, so the next start begins again at the first queued job.
			preview_status = false; nr_pass = 1; current_pass = 1; next_in_line = 0;
			
			if (forceBox.Checked) { forceBox.Update(); }
			if (crfBar.Value > 0) { crfBar.Update(); }
			
			PSPVCLog("Conversion stopped by user!");
		}
		
		/// <summary>
		/// Checking the random option disables the box, hides the manual position control and takes
		/// a new screenshot.
		/// </summary>
		void ScreenshotRandomBoxCheckedChanged(object sender, EventArgs e)
		{
			if (screenshotRandomBox.Checked)
			{ screenshotRandomBox.Enabled = false; screenshotPos.Visible = false; screenshot(); }
		}
	}
}
