/*
 * Builds ffmpeg argument strings from the form's controls, runs command lines through a hidden
 * command shell, and handles the preview, trim, resolution, thumbnail, power and font-colour
 * events of the main form. encodingSettings and extractAudioFromVideo return nothing; they write
 * their result into the shared ffmpeg_cmd field, and both read shared state such as trimInfo,
 * video_fps, destination and the audio_* flags. encodingSettings calls getFramerate before it
 * assembles the preset, because getFramerate sets keyint_min, which the preset reads. Audio is
 * handled in two calls: an earlier call yields a WAV extraction command, and a later call with
 * audio_load or noAudio set writes an AviSynth script and yields the final audio encode. Several
 * timers poll for files on disk (the log file, the thumbnail) or for playback position, and switch
 * the UI state when the condition is met.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.DirectX.AudioVideoPlayback;
namespace PSP
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		
		//Encoding settings
		private void encodingSettings (bool preview, int pass) {
			
			
			//Trim info
			if (trimInfo[0] > -1 && trimInfo[1] > -1) {
				// The trim range is only used when both ends are set (not -1). For example,
				// trimInfo {250, 1000} at 25 fps gives 750 frames, which is 30 seconds, so
				// duration becomes 30.
				double frames = trimInfo[1] - trimInfo[0];
				double timeinsec = frames / Convert.ToDouble(video_fps);
				duration = Convert.ToInt32(timeinsec);
			}
			
			//Rate control
			string rateControl, minVal, maxVal, quantizerProperties, sizeOption, bitrateString;
			
			//-qscale
			if (quantizerMinBox.SelectedIndex > 0 && crfBar.Value <= 0) {
				
				// The combo box index itself is the quantizer value, so index 5 produces 5. This
				// branch only runs when the CRF slider is at zero or below, so any CRF value above
				// zero wins over the quantizer boxes.
				minVal = quantizerMinBox.SelectedIndex.ToString();
				
				maxVal = quantizerMaxBox.SelectedIndex.ToString();
				
				quantizerProperties = "";
				
				// A checked codecBox selects libx264 (see the preset choice further down). x264
				// gets a min/max quantizer range, while mpeg4 gets a fixed -qscale taken from the
				// minimum box only.
				if (codecBox.Checked) {
					rateControl = " -qmin " + minVal + " -qmax " + maxVal + " ";
				} else {
					rateControl = " -qscale " + minVal + " ";
				}
				//-crf
			} else if (crfBar.Value > 0) {
				
				rateControl = " -crf " + crfBar.Value.ToString() + " ";
				quantizerProperties = " -qmax 51 ";
				
				//bitrate
			} else {
				
				// The " kbps" suffix is stripped from the list entry, so "768 kbps" becomes " -b
				// 768k ". If no item is selected, SelectedItem is null and this line throws.
				bitrateString = bitrateBox.SelectedItem.ToString().Replace(" kbps", "");
				rateControl = " -b " + bitrateString + "k ";
				quantizerProperties = " -qmax 51 ";
				
				//filesize
				if (filesizeBox.Text.Length > 0) {
					rateControl += " -bt 0.01k ";
				}
			}
			
			//Same quality as the source
			if (bitrateBox.SelectedIndex == 0) {
				// Bitrate index 0 overrides whatever was chosen above, including CRF and qscale,
				// because this check runs after that chain.
				rateControl = " -sameq ";
				quantizerProperties = " -qmax 51 ";
			}
			
			//Custom resolution
			sizeOption = "";
			if (customResX.Text.Length > 0 && customResY.Text.Length > 0) {
				sizeOption = " -s " + customResX.Text + "x" + customResY.Text + " ";
			} else {
				// Only the first seven characters of the resolution entry are used, so an entry
				// that starts with "480x272" yields " -s 480x272 ". Shorter text throws.
				sizeOption = " -s " + resolutionBox.Text.Substring(0,7) + " ";
			}

			//Motion estimation
			string cmp, aspString, partition, trellis, motion, bframes, subq, search, qualityFlags, levels;
			
			cmp = " -cmp +" + cmpBox.Text + " ";
			
			aspString = "";
			// Index 0 adds no aspect flag. Index 1 adds 4:3 and index 2 adds 16:9. Any other index
			// also leaves the flag empty.
			if (aspectBox.SelectedIndex == 0) {
				aspString = "";
			} else if (aspectBox.SelectedIndex == 1) {
				aspString = "-aspect 4:3 ";
			} else if (aspectBox.SelectedIndex == 2) {
				aspString = "-aspect 16:9 ";
			}
			
			partition =  " -partitions +parti8x8+parti4x4+partp8x8+partp4x4+partb8x8 -mbd 2 ";
			
			trellis = " -trellis " + trellisBar.Value.ToString() + " ";
			
			motion = "";
			// Slider values 1 to 8 each pick one motion estimation method. Any other value leaves
			// motion empty, so only -dia_size is passed and ffmpeg keeps its default method.
			switch (motionBar.Value) {
					
					case 1:
						motion = " -me_method zero ";
						break;
					case 2:
						motion = " -me_method phods ";
						break;
					case 3:
						motion = " -me_method log ";
						break;
					case 4:
						motion = " -me_method x1 ";
						break;
					case 5:
						motion = " -me_method hex ";
						break;
					case 6:
						motion = " -me_method umh ";
						break;
					case 7:
						motion = " -me_method epzs ";
						break;
					case 8:
						motion = " -me_method full ";
						break;
			}
			
			
			//2nd pass settings
			if (nr_pass == 2 && pass == 1) {
				
				// In the first pass of a two-pass run, the cheapest partition, trellis, compare
				// and motion settings are used. That pass only writes the pass log file that the
				// second pass reads through -passlogfile.
				partition = "";
				trellis = " -trellis 0 ";
				cmp = "";
				motion = " -me_method zero ";
			}
				
			//Motion search range
			motion = motion + " -dia_size 2 ";
							
			//Bframes
			if (codecBox.Checked) {
				// B-frames are only passed for libx264; mpeg4 gets no -bf flag unless the device
				// rule below applies.
				bframes = " -bf " + bframeBar.Value + " ";
			} else {
				bframes = "";
			}
			// Device index 2 and above force -bf 0. This also overrides the B-frame slider for
			// libx264.
			if (deviceBox.SelectedIndex >= 2) { // Disable B frames for these devices
				bframes = " -bf 0 ";
			}

			//Subquality
			subq = " -subq " + DecisionBar.Value.ToString() + " ";
			
			//2nd pass settings
			if (nr_pass == 2 && pass == 1) {
				// The first pass of two uses the lowest subpixel quality for the same reason as
				// the reduced motion settings above.
				subq = " -subq 1 ";
			}
			
			
			//Quality flags
			qualityFlags = " -flags +loop -deblockalpha 0 -deblockbeta 0 -directpred auto ";
			// Devices 0 and 2 get a reduced flags2 set without mixed_refs and dct8x8. All other
			// devices get the full set.
			if (deviceBox.SelectedIndex == 0 || deviceBox.SelectedIndex == 2) {
				qualityFlags += " -flags2 +wpred+fastpskip+mbtree ";
			} else {
				qualityFlags += " -flags2 +wpred+mixed_refs+dct8x8+fastpskip+mbtree ";
			}
			//Motion search range setting 
			search = rangeBar.Value.ToString();

			// Levels
			levels = " -level 30 ";
			// Level 4.1 only applies to device 1. The levels string only goes into the libx264
			// preset, because the mpeg4 preset has a fixed -level 21.
			if (deviceBox.SelectedIndex == 1) {
				levels = " -level 41 ";
			}
			
			// Set framerate
			string framerate = "";
			if (!audioOnly.Checked) {
				// getFramerate returns text such as "29.970|5", and the first six characters keep
				// only the rate. It also sets keyint_min, which the preset below uses. In
				// audio-only mode it is not called, so framerate stays empty and keyint_min keeps
				// its earlier value.
				framerate = getFramerate().Substring(0,6);
			}
			
			//Entropy coder
			string entropy = "1";
			// -coder 1 selects arithmetic entropy coding for devices 0 and 1, and 0 selects
			// variable-length coding for the rest. A negative index also lands in the first
			// branch.
			if (deviceBox.SelectedIndex < 2) {
				entropy = "1";
			} else {
				entropy = "0";
			}
			
			//Video settings
			string preset = "";
			if (codecBox.Checked == false) { //mpeg4
				// The mpeg4 preset forces the mp4 container and level 21 and ignores the levels
				// string. The libx264 preset below appends levels instead. Apart from that, both
				// share the same rate, motion and keyframe options.
				preset = " -vcodec mpeg4 " + sizeOption + rateControl + " -r " + framerate + " -f mp4 -level 21 " + cmp + partition + " " + qualityFlags + bframes + motion + subq + trellis + " -b_strategy 1 -bidir_refine 1 -coder " + entropy + " -me_range " + search + " -refs 2 -g 300 -keyint_min " + keyint_min + " -sc_threshold 40 -i_qfactor 0.71 -qcomp 0.6 " + quantizerProperties + " -qdiff 4 ";
			} else { //libx264
				preset = " -vcodec libx264 " + sizeOption + rateControl + " -r " + framerate + cmp + partition + " " + qualityFlags + bframes + motion + subq + trellis + " -b_strategy 1 -bidir_refine 1 -coder " + entropy + " -me_range " + search + " -refs 2 -g 300 -keyint_min " + keyint_min + " -sc_threshold 40 -i_qfactor 0.71  -qcomp 0.6 " + quantizerProperties + " -qdiff 4 " + levels + " " ;
			}

			//Thread settings
			string threadOption;
			// A thread count of zero omits -threads, leaving the choice to ffmpeg.
			if (threads.Value > 0) {
				threadOption = " -threads " + threads.Value;
			} else {
				threadOption = "";
			}
			
			//Forceresize preview
			string setsize;
			setsize = "";
			
			// Force resize when requested
			if (forceBox.Checked) {
				// In resize mode, the input is reset to the path in textBox1, and an extra -s is
				// placed before the preset, taken from the custom size or the first seven
				// characters of the resolution entry.
				source = textBox1.Text;
			
				if (customResX.Text.Length != 0 && customResY.Text.Length != 0) {
					setsize = "-s " + customResX.Text + "x" + customResY.Text;
				} else {
					setsize = "-s " + resolutionBox.SelectedItem.ToString().Substring(0,7);
				}
			}
			
			//Create encoding string for ffmpeg
			if (!audioOnly.Checked) {
				// Video is encoded without audio (-an) into tools\temp\tmp_video.mp4, because
				// audio is produced separately. In audio-only mode ffmpeg_cmd is not rebuilt here,
				// so the value from an earlier call only has its whitespace collapsed.
				ffmpeg_cmd = "-an -y -pass " + pass + " -passlogfile info -i \"" + source + "\" -metadata comment=\"Converted with PSPVC - http://pspvc.daltaria.example\" " + setsize + " " + preset + " " + aspString + " " + threadOption + " \"" + destination + @"\tools\temp\tmp_video.mp4""";
			}
			
			//Clean string from unneccessary spaces
			ffmpeg_cmd = Regex.Replace(ffmpeg_cmd, @"\s+" ," ").Trim();
		}//End of encoding
		
				
		
		/// <summary>
		/// Maps the chosen or detected frame rate to a fixed rate and returns it as "rate|index".
		/// As a side effect it sets keyint_min to about one second of frames.
		/// </summary>
		private string getFramerate() {
			string fr = "";
			double framerate;
			
			if (framerateBox.SelectedIndex > 0) {
				// Takes the first six characters, drops every non-digit and divides by 1000, so
				// "23.976" becomes 23976 and then 23.976. The division assumes the entry has three
				// decimal digits in those six characters.
				double fps_text = Convert.ToDouble(Regex.Replace(framerateBox.Text.Substring(0,6), @"[^\d]", ""));
				framerate = fps_text / 1000;
			} else {
				framerate = Convert.ToDouble(video_fps);
			}


			// The ranges follow one another without gaps, so any real rate matches exactly one
			// branch. For example, 24.5 gives "24.000|3" with keyint_min 24, and 50 gives
			// "29.970|5" because it is below 55. Zero or negative rates default to 29.970.
			try {
				if (framerate <= 0) {
					fr = "29.970|5";
					keyint_min = "30";
				}
				if (framerate > 0 && framerate < 23) {
					fr = "14.985|1";
					keyint_min = "14";
				}
				if (framerate >=23 && framerate < 23.98) {
					fr = "23.976|2";
					keyint_min = "24";
				}
				if (framerate >= 23.98 && framerate < 25) {
					fr = "24.000|3";
					keyint_min = "24";
				}
				if (framerate >= 25 && framerate < 29.969) {
					fr = "25.000|4";
					keyint_min = "25";
				}		
				if (framerate >= 29.969 && framerate < 55) {
					fr = "29.970|5";
					keyint_min = "30";
				}		
				if (framerate >= 55) {
					fr = "59.940|6";
					keyint_min = "60";
				}	
			}	catch {
				fr = "29.970|5";
				keyint_min = "30";
			}
			
			return fr;
		
		} //End of function
		
		private void demuxAudio () {
			// Both timers are stopped before demuxing, so they cannot react to the log files of
			// this run.
			timer1.Stop();
			logTimer.Stop();
			
			AACToggle();
			Thread.Sleep(200);
			// Two or three letters or digits after "Audio: " become the file extension of the
			// demuxed track. The first "digits.digits" pair in the track text, for example "0.1",
			// becomes the -map stream.
			Match audioTrack = Regex.Match(trackBox.Text, @"(?<=Audio: )[a-z0-9]{2,3}",  RegexOptions.IgnoreCase);
			Match subIndex = Regex.Match(trackBox.Text, @"\d+\.\d+");
			
			string command = "ffmpeg.exe -y -vn -i \"" + textBox1.Text + "\" -map " + subIndex.Value + " -acodec copy \"" + destination + @"\tools\temp\demuxed_audio." + audioTrack.Value + "\"";
			
			// isDemuxing is set before the process starts. startConvert is asked to wait, so the
			// UI thread blocks until ffmpeg exits, and only then is the command shown.
			isDemuxing = true;
			startConvert(true, command, destination + @"\tools\ffmpeg");
			MessageBox.Show(command);
		} // End of Demuxing function
		
		
		
		private void extractAudioFromVideo() {
			
			string audioChannel = "";
			
			//Remove trailing 5.1 from audio track
			if (trackBox.Text.EndsWith("5.1") || trackBox.Text.EndsWith("5:1")) {
				// Both branches of the check below always assign audioChannel, so the value set
				// here is replaced.
				audioChannel = "2";
			}
			
			//Change channel mode
			if (comboBox3.SelectedIndex == 0) {
				// Index 0 means "same as source": mono when the track text mentions mono,
				// otherwise stereo. Any other index is used directly as the channel count.
				if (Regex.Match(trackBox.Text, @"mono", RegexOptions.IgnoreCase).Success) {
					audioChannel = "1";
				} else {
					audioChannel = "2";
				}
			} else {
				audioChannel = comboBox3.SelectedIndex.ToString();
			}
			
			//Check volume
			string vol = "";
			// Values up to 1000 are passed as -vol. 1001 is the automatic setting, which adds no
			// -vol and instead adds Normalize() to the script below.
			if (trackBar1.Value < 1001) {
				vol = " -vol " + trackBar1.Value;
			}

			
			// This is the second stage: once the WAV exists (audio_load) or there is no audio
			// (noAudio), the final encode from the AviSynth script is built. Otherwise the else
			// branch builds the WAV extraction command.
			if (audio_load || noAudio) {
				string filename = "";
				string trim_start = "";
				string trim_end = "";
				if (audioOnly.Checked) {
					// Audio-only output goes to the music folder under the title. With a trim end
					// set, the frames become whole seconds. For example, trimInfo {300, 1200} at
					// 30 fps gives -ss 10 and -t 30.
					filename = destination + @"\music\" + titleBox.Text + ".mp4";
					int dur;
					if (trimInfo[1] >= 0) {
						double timeinsec_t = (trimInfo[1] - trimInfo[0]) / Convert.ToDouble(video_fps);
						dur = Convert.ToInt32(timeinsec_t);
						trim_end = " -t " + dur + " ";
						
						double timeinsec_s = trimInfo[0] / Convert.ToDouble(video_fps);
						trim_start = " -ss " + Convert.ToInt32(timeinsec_s) + " ";
					}
				} else {
					filename = destination + @"\tools\temp\tmp_audio.m4a";
				}
				
				//Delay & volume change
				string script = "";
				// A script is only written when a delay, normalisation, silent audio, audio_error
				// 0 or a nonzero videoDelay needs one. Otherwise an empty audio.avs is written,
				// yet it is still used as the input below.
				if ((delayBar.Value != 0 && delayBar.Value != 2001) || (trackBar1.Value == 1001) || trackBox.Text == "No Audio" || audio_error == 0 || videoDelay != "0") {
					script = "import(\"" + destination + @"\tools\plugins\functions.avs" + "\")\r\n";
					
					script += "video = BlankClip()\r\n";
					
					if (trackBox.Text == "No Audio") {
						// With no audio track, the script is replaced entirely: the source video
						// is paired with a silent tone lasting frame count divided by frame rate
						// seconds, so the silent track matches the video's length.
						script = "video = DirectShowSource(\"" + textBox1.Text + "\")\r\n";
						script += "audio = Tone(Framecount(video) / Framerate(video), 440, 22050, 1, \"silence\", 0)\r\n";
					} else {
						// Otherwise the WAV written by the first-stage command is read back and
						// passed through DownMixAudio.
						script += "audio = WAVSource(\"" + destination + "\\tools\\temp\\tmp_audio.wav\")\r\n";
						script += "audio = DownMixAudio(audio)\r\n";
					}
					
					script += "AudioDub(video, audio)\r\n";
					
					//Normal delay
					if (delayBar.Value != 0 && delayBar.Value != 2001) {
						script += "DelayAudio(" + delayLabel.Text + ")\r\n";
						//AutoDelay
					} else if (delayBar.Value == 2001 && videoDelay != "0") {
						script += "DelayAudio(" + videoDelay + ")\r\n";
					} 
					//Normalize
					if (trackBar1.Value == 1001) {
						script += "Normalize()\r\n";
					}
				}
				
				// Write avisynth script
				StreamWriter avswrite = new StreamWriter(destination + @"\tools\temp\audio.avs", false, Encoding.Default);
				// Trim removes the trailing line break, so WriteLine leaves exactly one at the end
				// of the file.
				avswrite.WriteLine(script.Trim());
				avswrite.Close();

				//Generate encoding string for ffmpeg
				System.Threading.Thread.Sleep(250);
				string audioSource = destination + @"\tools\temp\audio.avs";

				//Set samplerate
				string samplerate = "";
				
				//Original (WE first tries to find the samplerate in the MovieInfo file, if it fails it defaults to 44100Hz)
				if (comboBox2.SelectedIndex == 0) {
					// The lazy match captures the first run of 4 to 6 digits that is followed by
					// more text, for example "48000" from "... 48000 Hz, stereo". With no match,
					// the text stays unchanged, ToInt32 throws, and the catch sets 44100.
					samplerate = Regex.Replace(trackBox.Text, @".*?(\d{4,6}).+", "$1").Trim();
					try {
						int rate = Convert.ToInt32(samplerate);
						// Rates below 22050 are raised to 22050, and rates that are not in the
						// listed set become 44100. For example, 11025 gives 22050 and 96000 gives
						// 44100.
						if (rate < 22050) {
							samplerate = "22050";
						} else {
							switch (samplerate) {
				                case "22050":
				                case "32000":
				                case "24000":
				                case "44100":
				                case "48000":
				                	break;
				                default:
				                	samplerate = "44100";
				                	break;
	         				}
            			}
					} catch {
						samplerate = "44100";
					}
					
				} else {
					//Selected samplerate
					samplerate = comboBox2.Text;
				}
				
				//Revert to samplerate 22050Hz for sources without audio
				if (trackBox.Text == "No Audio") {
					samplerate = "22050";
				}

				//Extract audio
				ffmpeg_cmd = "-y -threads " + threads.Text + " -vn -i \"" + audioSource + "\" -ab " + comboBox1.Text + "kb -ar " + samplerate + " -ac " + audioChannel + vol + trim_start + trim_end + " \"" + filename + "\"";
				
				// 1st call
			} else {
				//2nd call (wav)
				string streamchoice = "";
				string video_source = textBox1.Text;
				
				//Select audio track
				if (audio_load == false && audio_extracted == false) {
					// audio_extracted is set here, so a later call that still has audio_load false
					// takes the re-extraction branch below.
					audio_extracted = true;
					
					if (arepairBox.Checked) {
						// With repair checked, the repaired file is read without -map. Otherwise
						// the stream comes from the first "digits.digits" pair in the track text.
						video_source = repairedFile;
						streamchoice = "";
					} else {
						Match audioSubIndex = Regex.Match(trackBox.Text, @"\d+\.\d+");
						streamchoice = " -map " + audioSubIndex.ToString() + " ";
					}
					
					//Extract audio to wav
					if (audio_error == 2) {
						// audio_error 2 and 3 choose different input decoding for the WAV
						// extraction. Any other value uses ffmpeg's own detection.
						ffmpeg_cmd = "-y -vn -f u16le -acodec pcm_s16le -i \"" + video_source + "\" " + streamchoice + "  -threads " + threads.Text + " \"" + destination + @"\tools\temp\tmp_audio.wav""";
					} else if (audio_error == 3) {
						ffmpeg_cmd = "-y -vn -acodec copy -i \"" + video_source + "\" -f wav -acodec libfaad " + streamchoice + "  -threads " + threads.Text + " \"" + destination + @"\tools\temp\tmp_audio.wav""";
						//Encode normally
					} else {
						ffmpeg_cmd = "-y -i \"" + video_source + "\" " + streamchoice + " -threads " + threads.Text + " \"" + destination + @"\tools\temp\tmp_audio.wav""";
					}
					
					//Audio extraction has already been done
				} else {
					// A null streamchoice adds nothing when concatenated. This path sets the
					// channel count at extraction time and marks the audio file as WAV.
					streamchoice = null;
					audio_extracted = true;
					audioFilename = "wav";
					ffmpeg_cmd = "-y -i \"" + video_source + "\" -ac " + audioChannel + " " + streamchoice + " -vn -threads " + threads.Text + " \"" + destination + @"\tools\temp\tmp_audio.wav""";
					MessageBox.Show(ffmpeg_cmd);
				}
			}

		} //End of extraction function
		
		
		// Execute command strings
		void startConvert (bool waitForFFmpeg, string command_string, string toolPath) {
			// Keeps only a leading "name.exe" for the failure log, so "ffmpeg.exe -y ..." logs as
			// "ffmpeg.exe". A string without such a prefix is kept whole.
			string exe = Regex.Replace(command_string, @"^([a-zA-Z]+\.exe).*", "$1").Trim();
			try {
				Process p;
				// The whole string runs through CMD /C, so command_string must be a complete
				// command line, including the executable, from the toolPath folder.
				ProcessStartInfo psi = new ProcessStartInfo("CMD", "/C " + command_string);
				psi.UseShellExecute = false;
				psi.WorkingDirectory = toolPath;
				psi.CreateNoWindow = true;
				
				p = Process.Start(psi);
				// The half-second pause gives the process time to exist before SetPriority runs.
				// With waitForFFmpeg set, the calling thread blocks until the shell exits.
				System.Threading.Thread.Sleep(500);
				SetPriority();
				
				if (waitForFFmpeg) {
					p.WaitForExit();
				}
			} catch {
				PSPVCLog("Couldn't execute " + exe + "\r\n");
			}
		}
		
		//Kill all ffmpeg processes
		void killffmpeg() {
			// Log files are deleted first. The name check is case-insensitive and kills every
			// process named ffmpeg, not only those started here.
			deleteLogfiles();
			Process[] processlist = Process.GetProcesses();
			
			foreach(Process process in processlist) {
				string pn = process.ProcessName;
				pn = pn.ToLower();
				if(pn.CompareTo("ffmpeg") == 0) {
					process.Kill();
				}
			}
		}
		/// <summary>
		/// Polls for pspvc.log. The first time it exists, this timer stops itself and hands over to
		/// timer1 with isRunning set. Errors are ignored, so the next tick tries again.
		/// </summary>
		void LogTimerTick(object sender, EventArgs e)
		{
			try {
				FileInfo fi2 = new FileInfo(destination + @"\tools\temp\pspvc.log");
				if (fi2.Exists) {
					logTimer.Stop();
					logTimer.Enabled = false;
					isRunning = true;
					timer1.Enabled = true;
				}
			} catch {}
		} //End of method
		

		void TrackBar1Scroll(object sender, EventArgs e)
		{
			// Any volume change clears audio_converted, so the audio is encoded again.
			audio_converted = false;
			volLabel.Text = trackBar1.Value.ToString();
			
			//Deactivate loudness normalization in resize mode
			if (forceBox.Checked == true && trackBar1.Value > 1000) {
				trackBar1.Value = 1000;
			} else {
				if (trackBar1.Value == 1001) {
					volLabel.Text = "AUTO";
				} 
			}
		}
		
		//Set delay display
		void DelayBarScroll(object sender, EventArgs e)
		{
			audio_converted = false;
			// The slider counts hundredths of a second, so 150 becomes 1.50. The comma replacement
			// keeps a period for the DelayAudio call even under a decimal-comma culture.
			decimal valueDelay = Convert.ToDecimal(delayBar.Value) + 0.00M;
			decimal delVal = valueDelay / 100;
					
			if (delayBar.Value == 2001) {
				delayLabel.Text = "AUTO";
			} else {
				delayLabel.Text =  delVal.ToString("N2").Replace(",", ".");
				delayLabel.Update();
			}
		}
		
		
		// Play original video file
		void ReplayButtonClick(object sender, EventArgs e)
		{
			GoPreviewVideo = false;
			trimActive(false);
			trimBar.Enabled = false;
			button3.Enabled = false;
			stopButton.Enabled = true;
			stopButton.BringToFront();
			replayButton.Enabled = false;
			playVideoFile = true;
			playPreview();
			
			// The full display overlay is shown only for device index 0 or no selection.
			if (deviceBox.SelectedIndex <= 0) {
				fullDisplay.Visible = true;
				fullDisplay.BringToFront();

			}
		}
		
		// Exit preview mode
		void StopButtonClick(object sender, EventArgs e)
		{
			// Kills ffmpeg and stops every preview timer, then restores the editing controls.
			// exitPreview and trimPlay run even if a step in the try block fails.
			try {
				fullDisplay.Visible = false;
				trimActive(true);
				trimBar.Enabled = true;
				trimTimer.Enabled = false;
				killffmpeg();
				logTimer.Enabled = false;
				timer1.Enabled = false;
				deleteLogfiles();
				playTimer.Enabled = false;
				
				if (interNetConnection) {
					webBrowser1.Visible = true;
					webBrowser1.BringToFront();
				}
				
				playVideoFile = false;
				previewVideo.Visible = false;
				goFullScr.Hide();
				enableAll(true);
				groupBox1.Enabled = true;
				stopButton.Enabled = false;
				replayButton.Enabled = true;
				replayButton.BringToFront();
				button3.Enabled = true;
				progressText.Text = "» " + languageMsg("stats_play");
			} catch {}
			exitPreview();
			trimPlay.Visible = true;
			
		}

		
		//Stop timer when video ends
		void PlayTimerTick(object sender, EventArgs e)
		{
			// Polls playback. At the end it restores the same UI state as StopButtonClick, but
			// without killing ffmpeg or deleting log files.
			if (video.CurrentPosition >= video.Duration) {
				video.Stop();
				playTimer.Stop();
				goFullScr.Hide();
				fullDisplay.Visible = false;
				playTimer.Stop();
				playTimer.Enabled = false;
				replayButton.Enabled = true;
				stopButton.Enabled = false;
				previewVideo.Visible = false;
				if (interNetConnection) {
					webBrowser1.Visible = true;
					webBrowser1.BringToFront();
				}
				groupBox1.Enabled = true;
				button3.Enabled = true;
				enableAll(true);
				trimActive(true);
				trimBar.Enabled = true;
				progressText.Text = "» " + languageMsg("stats_play");
				exitPreview();
			}
		}
		
		
		//Check custom resolution input
		void CustomResXTextChanged(object sender, EventArgs e)
		{
			try {
				// Text that cannot be parsed leaves valueX at 0.
				valueX = Convert.ToInt32(customResX.Text);
			} catch {
				valueX = 0;
			}
				
				if (customResX.Text.Length > 0) {
					
					bool number = Regex.Match(customResX.Text, @"^\d+$").Success;
					
					// Non-digit input is cleared after a message. Clearing fires this handler
					// again, with empty text, so it stops there.
					if (number == false) {
						MessageBox.Show(languageMsg("numbers_only"));
						customResX.Text = "";
					} else {
						// An odd width disables the start button. An even width enables it, and a
						// positive width is checked against the codec.
						if (valueX % 2 != 0) {
							button3.Enabled = false;
						} else {
							button3.Enabled = true;
						
							if (valueX > 0) {
								codecResCheck();
							}
							//Device limitations
							if (deviceBox.SelectedIndex > 1 && valueX > 640) {
								// Devices above index 1 are limited to 640 wide. Setting Text
								// fires this handler again with 640, which passes.
								customResX.Text = "640";
							}
						}
					}
				} 
		} //End of method
		
		void CustomResYTextChanged(object sender, EventArgs e)
		{
			try {
				valueY = Convert.ToInt32(customResY.Text);
			} catch {
				valueY = 0;
			}
				if (customResY.Text.Length > 0) {
					bool number = Regex.Match(customResY.Text, @"^\d+$").Success;
					if (number == false) {
						MessageBox.Show(languageMsg("numbers_only"));
						customResY.Text = "";
					} else {
						// Same rules as the width handler: odd heights disable the start button,
						// and devices above index 1 are limited to 480 high.
						if (valueY % 2 != 0) {
							button3.Enabled = false;
						} else {
							button3.Enabled = true;
						
							if (valueY > 0) {
								codecResCheck();
							}
							//Device limitations
							if (deviceBox.SelectedIndex > 1 && valueY > 480) {
								customResY.Text = "480";
							}
						}
						
					}
				} 
		} //End of method
		
		//Limit quality settings in PSPVC mode
		void limitPSPVC(bool status) {
			bitrateBox.Enabled = status;
			filesizeBox.Enabled = status;
			codecBox.Enabled = status;
		} //End of method
		
		//Extract thumbnail
		void screenshot () {
			
			if (audioOnly.Checked) {
				return;
			} else {
				picname = titleBox.Text + ".jpg";
				try {
					FileInfo oldPic = new FileInfo(folderPath.Text + "\\" + picname);
					oldPic.Delete();
				} catch {}
				
				
				//Icon height depending on the aspect ratio of the video frame
				double pad_y = 120; //Base line for landscape
				int pad_t = 0; 
				double checkTooSkinny;
				try {
					// The thumbnail is always 160x120. Very wide frames are shrunk and padded: a
					// ratio above 2 gives 68 + 2×26 = 120, and a ratio between 1.5 and 2 gives 92
					// + 2×14 = 120. A ratio of exactly 2 keeps 120 with no padding.
					checkTooSkinny = (double) video_width / video_height;
					if (checkTooSkinny > 2) { //Super skinny video frame (scope)
						pad_y = 68;
						pad_t = 26;
					} else if (checkTooSkinny > 1.5 && checkTooSkinny < 2) { //Wide video frame
						pad_y = 92;
						pad_t = 14;
					}
				}catch {
					pad_y = 120;
				}
				string size = " -s 160x" + pad_y.ToString();
				string pad = " -padtop " + pad_t.ToString() + " -padbottom " + pad_t.ToString();
				string seekpos = "0";
				
				//Extract a random thumbnail
				if (screenshotRandomBox.Checked == true) {
					int t = 0;
					try {
						Random rnd = new Random();
						// A random frame is turned into seconds. TimeSpan text such as
						// 00:00:12.3456789 is cut to 00:00:12.345, and a whole second 00:00:12 is
						// extended to 00:00:12.000, so the label always holds 12 characters of
						// time.
						t = rnd.Next(0, trimBar.Maximum);
						SetScreenshotMark(t);
						double rnd_time = t / Convert.ToDouble(video_fps);
						TimeSpan sec = TimeSpan.FromSeconds(rnd_time);
						string secHold = sec.ToString();
						if (secHold.Length > 12) {
							secHold = secHold.Substring(0, 12);
						}
						if (secHold.Length < 12) {
							secHold += ".000";
						}
						posLabel.Text = "Pos: " + secHold;
						posLabel.Update();
					} catch {
					t = 0;
					}
				}
				
				// This reads back the label text set above or earlier. From "Pos: 00:00:12.345",
				// Substring(4, 13) gives " 00:00:12.345", and removing spaces gives the seek time.
				// A shorter label throws.
				seekpos = posLabel.Text.Substring(4, 13).Replace(" ", "");
				String fname = textBox1.Text;
				string command = "-y -an -ss " + seekpos + " -i \"" + fname + "\"  " + size + pad + " -f image2 -vframes 1 \"" + folderPath.Text + "\\" + picname + "\"";
				// ffmpeg is awaited before picTimer starts, and picTimer then loads the image once
				// it exists.
				startConvert(true, "ffmpeg.exe " + command, destination + @"\tools\ffmpeg");
				
				//Create timer to check if thumbnail has been made
				picTimer.Enabled = true;
			} 
		} //End of function
		
		
		//Enable/disable buttons as needed
		void enableAll(bool active) {
			button3.Enabled = active;
			groupBox2.Enabled = active;
			groupBox6.Enabled = active;
			groupBox7.Enabled = active;
			// Job buttons are only changed when the job list has entries, so with an empty list
			// they keep their state.
			if (jobBox.Items.Count > 0) {
				buttonJob.Enabled = active;
				joinBox.Enabled = active;
				updateButton.Enabled = active;
				deleteButton.Enabled = active;
				trashButton.Enabled = active;
				saveJobs.Enabled = active;
			}
			
			// The video settings group stays disabled in audio-only mode whatever active is.
			if (audioOnly.Checked) {
				groupBox3.Enabled = false;
			} else {
				groupBox3.Enabled = active;
			}
		} //End of function
		
		//Enable settings when everything is ok
		void allSelected() {
			// The settings are only enabled once the source path has at least seven characters.
			if (textBox1.Text.Length >= 7) {
				enableAll(true);
			}
		}
		
		
		
		//Check if thumbnail has been made, then shows a preview
		void PicTimerTick(object sender, EventArgs e)
		{
			try {
				FileInfo pic = new FileInfo(outputFolder + "\\" + picname);
				if (pic.Exists) {
					// The full image is scaled to a 38x28 preview and then disposed, because a
					// bitmap loaded from a file keeps that file locked until it is disposed.
					Image fullPic = new Bitmap(outputFolder + "\\" + picname);
					Bitmap tempPic = new Bitmap(fullPic, 38, 28);
					screenshotPic.Image = tempPic;
					picTimer.Enabled = false;
					picTimer.Stop();
					fullPic.Dispose();
					fullPic = null;
					progressText.Text = "» Status: " + languageMsg("icon_gen");
					screenshotPic.Visible = true;
					screenshotPic.BringToFront();
					screenshotPic.Refresh();
					iconPreview.ImageLocation = outputFolder + "\\" + titleBox.Text + ".jpg";
					screenshotMade = true;
				}
			} catch {}
		}
		
		//Check width of video if padded or cropped
		void PadLeftValueChanged(object sender, System.EventArgs e)
		{
			checkWidth();
		}
		void PadRightValueChanged(object sender, System.EventArgs e)
		{
			checkWidth();
		}
		void CropLeftValueChanged(object sender, System.EventArgs e)
		{
			checkWidth();
		}
		
		void CropRightValueChanged(object sender, System.EventArgs e)
		{
			checkWidth();
		}
		
		//Check video width
		void checkWidth() {
			decimal cropInsert;
			
			if (enableCropBox.Checked) {
				cropInsert = (cropLeft.Value + cropRight.Value);
			} else {
				cropInsert = 0;
			}
			
			decimal padInsert;
			if (padBox.Checked) {
				padInsert = (padLeft.Value + padRight.Value);
			} else {
				padInsert = 0;
			}
			
			// Width after cropping and padding, relative to the source. For example, width 720
			// with 8+8 cropped and no padding gives 16 − 720 = −704, which is divisible by 4, so
			// the start button stays enabled.
			decimal total = cropInsert - video_width + padInsert;
			if (total % 4 != 0) {
				button3.Enabled = false;
			} else {
				button3.Enabled = true;
			}
		}
		
		#region Power options
		
		//Count down and shut down the computer when the counter reaches zero
		void ShutdownTimerTick(object sender, EventArgs e)
		{
			// Counts down once per tick. Starting from 30, the forced immediate shutdown runs on
			// the 31st tick. The label is still updated and the counter goes below zero after that
			// tick.
			if (shutcount == 0) {
				shutdownTimer.Stop();
				shutdownTimer.Enabled = false;
				Process.Start("Shutdown", "-f -s -t 0");
			}
			
			progressText.Text = "» " + statsShutdwn.Replace("[sec]", shutcount.ToString());
			shutcount --;
		}

		#endregion
		
		//Check resolution for codec selection changes
		void CodecBoxCheckedChanged(object sender, EventArgs e)
		{
			codecResCheck();
		}
		
		#region Font tab functions
		//Select and apply font color
		void ColorBox1Click(object sender, EventArgs e)
		{
			if (colorDialog1.ShowDialog() == DialogResult.OK) {
				// Rebuilding the colour from ARGB drops any named-colour identity, so ToHtml
				// returns #RRGGBB, which passes the hex check in SetFontColor.
				int y = colorDialog1.Color.ToArgb();
				String html = System.Drawing.ColorTranslator.ToHtml(Color.FromArgb(y));
				fontColorBox.Text = html;
				colorBox1.BackColor = Color.FromArgb(y);
			}
		}
		
		//Select and apply font outline color
		void ColorBox2Click(object sender, EventArgs e)
		{
			if (colorDialog1.ShowDialog() == DialogResult.OK) {
				int y = colorDialog1.Color.ToArgb();
				String html = System.Drawing.ColorTranslator.ToHtml(Color.FromArgb(y));
				outlineColorBox.Text = html;
				colorBox2.BackColor = Color.FromArgb(y);
			}
		}
		
		//Set font color manually
		void FontColorBoxTextChanged(object sender, EventArgs e)
		{
			SetFontColor(fontColorBox.Text);
		}
		
		//Check if HEX code
		void SetFontColor(string color) {
			try {
			    // Text that is not hex is stripped to '#' and hex digits. Setting Text fires the
			    // TextChanged handler again with the stripped value. FromHtml errors are
			    // swallowed, so a partly typed code leaves the previous colour.
			    if(!Regex.Match(color, "^#[0-9A-F]+$", RegexOptions.IgnoreCase).Success) {
			    	MessageBox.Show(languageMsg("only_hex"));
			        fontColorBox.Text = Regex.Replace(fontColorBox.Text, @"[^#0-9A-F]", "",RegexOptions.IgnoreCase);
			        color = Regex.Replace(fontColorBox.Text, @"[^#0-9A-F]", "",RegexOptions.IgnoreCase);
			    }
   				colorBox1.BackColor = ColorTranslator.FromHtml(color);
			} catch (Exception) {
				
			} 
		}
		
		//Set font outline color manually
		void OutlineColorBoxTextChanged(object sender, EventArgs e)
		{
			SetOutlineColor(outlineColorBox.Text);
		}
		

		//Check if HEX code
		void SetOutlineColor(string color) {
			try {
			    // Same rules as SetFontColor, applied to the outline colour box and swatch.
			    if(!Regex.Match(color, "^#[0-9A-F]+$", RegexOptions.IgnoreCase).Success) {
			    	MessageBox.Show(languageMsg("only_hex"));
			        outlineColorBox.Text = Regex.Replace(outlineColorBox.Text, @"[^#0-9A-F]", "",RegexOptions.IgnoreCase);
			        color = Regex.Replace(outlineColorBox.Text, @"[^#0-9A-F]", "",RegexOptions.IgnoreCase);
			    }
   				colorBox2.BackColor = ColorTranslator.FromHtml(color);
			} catch (Exception) {
				
			} 
		}
		

		//Select font type and size for preview
		void FontButtonClick(object sender, EventArgs e)
		{
			if (fontDialog1.ShowDialog() == DialogResult.OK) {
				// The font size is rounded to a whole number and stored as text in the form "Name,
				// Size: N".
				int fontsize = (int)Math.Round(fontDialog1.Font.Size);
				string fontType = fontDialog1.Font.Name;
				fontBox.Text = fontType + ", Size: " + fontsize;
			}
		}
		#endregion
	}
}
