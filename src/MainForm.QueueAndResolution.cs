/*
 * Restores a queued job into the form, edits the job queue, and keeps resolution, codec and
 * quantizer controls consistent with each other. Each job is one '|'-separated string in jobList,
 * with a matching numbered entry in jobBox at the same index; QueueUpdate spreads its fields over
 * the controls, and deleting or clearing keeps both lists, the trim markers, total_duration and
 * the queue buttons in step. job_selected is set by QueueUpdate and consumed by codecResCheck, so
 * the first codec check after loading a job leaves the stored codec choice alone. autoRes fits the
 * source aspect ratio into a device-sized box, and SavePresetClick writes the current settings as
 * XML and reselects the saved file in presetBox.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Threading;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Resources;

namespace PSP
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		
		// Load the selected job from the queue
		void QueueUpdate()
		{
			
			// These flags mark that the controls are being filled from a stored job; codecResCheck
			// skips its H.264 check while job_selected is true and then clears it.
			selected_from_queue = true;
			trimBar.Value = 0;
			previewVideo.Visible = false;
			
			job_selected = true;
			
			// Fields are read by fixed position, so their order must match the code that builds
			// jobList entries; a short entry throws IndexOutOfRangeException and a non-numeric
			// field throws FormatException, neither caught here.
			string job = jobList[jobBox.SelectedIndex].ToString();
			string[] split;
			char[] delimiter = new char[] {'|'};
			split = job.Split(delimiter);
			
			// Load up job
			textBox1.Text = split[0];
			titleBox.Text = split[1];
			// Blocks the UI thread for 250 ms before the preset is applied.
			System.Threading.Thread.Sleep(250);
			
			// newJobSelected is true only around this assignment, so anything reacting to the
			// preset change can tell it comes from a queued job; every later line then overwrites
			// whatever the preset set.
			newJobSelected = true;
			
			presetBox.SelectedIndex = int.Parse(split[86]); // Use given preset box setting
			
			newJobSelected = false;
			
			comboBox1.SelectedIndex = (int.Parse(split[2]));
			comboBox2.SelectedIndex = (int.Parse(split[3]));
			comboBox3.SelectedIndex = (int.Parse(split[4]));
				
			trackBar1.Value = int.Parse(split[5]);
			volLabel.Text = split[5];
			
			// The stored value 801 is shown as AUTO instead of a number.
			if(split[5]=="801")
			{
				volLabel.Text = "AUTO";
			}
			
			delayBar.Value = int.Parse(split[6]);
			// Example: a stored 150 gives (150 + 0.1) / 100 = 1.501, shown as "1.501"; the comma
			// replace keeps a dot on locales that use a decimal comma.
			decimal delayValue=Convert.ToDecimal(int.Parse(split[6]))+0.1m;
			decimal delaySeconds = delayValue/100; // 2 decimals
			delayLabel.Text = delaySeconds.ToString().Replace(",",".");
			
			if(delayBar.Value==delayBar.Maximum)
			{
				delayLabel.Text = "AUTO";
			}
			
			bitrateBox.SelectedIndex = int.Parse(split[9]);
			framerateBox.SelectedIndex = int.Parse(split[11]);
			
			customResX.Text = split[13];
			customResY.Text = split[14];
			
			aspectBox.SelectedIndex = int.Parse(split[15]);
			codecBox.Checked = System.Convert.ToBoolean(split[16]); // use h.264?
			
			// Only the exact text "true" selects one pass; any other value, including "True",
			// selects two-pass.
			if(split[17]=="true")
			{
				pass1.Checked = true; // 1-pass?
			}
			else
			{
				pass2.Checked = true;
			}
			
			// PAD
			padBox.Checked = System.Convert.ToBoolean(split[18]);
			
			padHexBox.Text = split[19];
			// The hex text, such as "#000000", is parsed into the colour shown on the swatch.
			padColBox.BackColor = System.Drawing.ColorTranslator.FromHtml(padHexBox.Text);
			
			padUp.Value = int.Parse(split[20]);
			padDown.Value = int.Parse(split[21]);
			padRight.Value = int.Parse(split[22]);
			padLeft.Value = int.Parse(split[23]);
			
			// CROPping
			enableCropBox.Checked = System.Convert.ToBoolean(split[24]);
			
			if(split[25]=="true")
			{
				cropAutoButton.Checked=true;
			}
			else
			{
				cropButton.Checked=true;
			}
			
			cropUp.Value = int.Parse(split[26]);
			cropDown.Value = int.Parse(split[27]);
			cropRight.Value = int.Parse(split[28]);
			cropLeft.Value = int.Parse(split[29]);
			
			// TWEAKING
			tweakBox.Checked = System.Convert.ToBoolean(split[30]);
			
			hueBar.Value = int.Parse(split[31]);
			hueLabel.Text = split[31];
			
			// Example: a stored 15 gives 15.1 / 10 = 1.51, shown as "1.51".
			decimal saturationValue = System.Convert.ToDecimal(int.Parse(split[32]))+0.1m;
			decimal saturation = saturationValue/10;
			saturationLabel.Text = saturation.ToString().Replace(",",".");
			saturationBar.Value = int.Parse(split[32]);
			
			brightBar.Value = int.Parse(split[33]);
			brightnessLabel.Text = split[33];
			
			contrastBar.Value = int.Parse(split[34]);
			decimal contrastValue = System.Convert.ToDecimal(int.Parse(split[34]))+0.1m;
			decimal contrast = contrastValue/10;
			contrastLabel.Text = contrast.ToString().Replace(",",".");
			
			sharpBar.Value = int.Parse(split[35]);
			
			// Negative sharpness is shown as a fraction, so -5 gives -4.9 / 10 = -0.49; zero and
			// positive values are shown as the raw integer.
			if (sharpBar.Value < 0)
			{
				decimal sharpValue = System.Convert.ToDecimal(int.Parse(split[35]))+0.1m;
				decimal sharpness = sharpValue/10;
				sharpLabel.Text = sharpness.ToString().Replace(",",".");
			}
			else
			{
				sharpLabel.Text = sharpBar.Value.ToString();
			}
			
			matrixBox.Checked = System.Convert.ToBoolean(split[36]);

			subcheckBox.Checked = System.Convert.ToBoolean(split[37]);
			
			// SUBTITLING
			subtitleBox.Text = split[38];
			fontBox.Text = split[39];
			charSpaceUpDown.Value = int.Parse(split[40]);
			
			fontColorBox.Text = split[41];
			SetFontColor(split[41]);
			
			outlineColorBox.Text = split[42];
			SetOutlineColor(split[42]);
			customSubPos.Value = int.Parse(split[43]);
			subtitleDefault.Checked = System.Convert.ToBoolean(split[44]);
					
			// Kept so DeleteButtonClick can subtract it from total_duration.
			full_duration = int.Parse(split[45]); // Original duration

			audioInfo.Text = split[46];
			videoInfo.Text = split[47];
							
			deinterlaceBox.Checked = System.Convert.ToBoolean(split[48]);
			
			quantizerMinBox.SelectedIndex = int.Parse(split[49]);
			quantizerMaxBox.SelectedIndex = int.Parse(split[50]);
			threads.Value = int.Parse(split[51]);
			
			macroBox.Checked = System.Convert.ToBoolean(split[52]);
			trellisBar.Value = int.Parse(split[53]);
			motionBar.Value = int.Parse(split[54]);
			deblockBar.Value = int.Parse(split[55]);
			noiseBar.Value = int.Parse(split[56]);
			bframeBar.Value = int.Parse(split[57]);
			rangeBar.Value = int.Parse(split[58]);
			rangeLabel.Text = split[58];
			
			resizeBox.SelectedIndex = int.Parse(split[59]);
						
			screenshotRandomBox.Checked = System.Convert.ToBoolean(split[60]);
						
			filesizeBox.Text = split[61];
			audioOnly.Checked = System.Convert.ToBoolean(split[62]); // audio only?
			
			// The trim range is changed only for a positive stored length; otherwise the previous
			// Maximum stays, with Value already reset to 0.
			if(int.Parse(split[63])>0)
			{
				trimBar.Minimum = 0;
				trimBar.Maximum = int.Parse(split[63]);
			}
			
			videoError = System.Convert.ToBoolean(split[64]);
	
			// "-1" means the job has no trim range; otherwise both start and stop are read and
			// their markers placed.
			if(split[65]!="-1")
			{
				trimInfo[0] = int.Parse(split[65]);
				setMarkers(true, trimInfo[0]);

				trimInfo[1] = int.Parse(split[66]);
				setMarkers(false, trimInfo[1]);
			}
			else
			{
				trimInfo[0] = -1;
				trimInfo[1] = -1;
				
				setMarkers(false, trimInfo[0] );
				markerBoxStart.Visible = false;
				markerBoxStop.Visible = false;
			}
			
			// The screenshot mark is restored whether or not a trim range exists.
			trimInfo[2] = int.Parse(split[67]);
			SetScreenshotMark(trimInfo[2]);
			
			video_fps = decimal.Parse(split[68]);
						
			rotateBox.SelectedIndex = int.Parse(split[70]);
			flipBox.Checked = System.Convert.ToBoolean(split[71]);
			reverseBox.Checked = System.Convert.ToBoolean(split[72]);
			
			fadeIn.Value = int.Parse(split[73]);
			fadeOut.Value = int.Parse(split[74]);
						
			trackBox.SelectedIndex = int.Parse(split[75]);
			videoMap = split[76];
			audioMap = split[77];
				
			subBox.SelectedIndex = int.Parse(split[78]);
			
			DecisionBar.Value = int.Parse(split[79]);
			shadowBox.Checked = System.Convert.ToBoolean(split[80]);
			opacityBar.Value = int.Parse(split[81]);
			distanceBar.Value = int.Parse(split[82]);
			
			cmpBox.SelectedIndex = int.Parse(split[83]);
			
			crfBar.Value = int.Parse(split[84]);
			crfLabel.Text = split[84];
			forceBox.Checked = System.Convert.ToBoolean(split[85]);
			
			vobsubBox.Checked = System.Convert.ToBoolean(split[87]);
			
			contourBar.Value = int.Parse(split[88]);
			// Example: a stored 15 is shown as "1.5".
			contourLabel.Text = ((decimal)contourBar.Value/10).ToString("N1").Replace(",",".");
			
			logoBox.Checked = System.Convert.ToBoolean(split[89]);
			
			logoPath.Text = split[90];
			
			posButton1.Checked = System.Convert.ToBoolean(split[91]);
			posButton2.Checked = System.Convert.ToBoolean(split[92]);
			posButton3.Checked = System.Convert.ToBoolean(split[93]);
			posButton4.Checked = System.Convert.ToBoolean(split[94]);
			
			logoX.Value = int.Parse(split[95]);
			logoY.Value = int.Parse(split[96]);
			logoBar.Value = int.Parse(split[97]);
			logoLabel.Text = split[97];
			
			fadeLogoIn.Value = int.Parse(split[98]);
			fadeLogoOut.Value = int.Parse(split[99]);

			logoInfo[0]=int.Parse(split[100]);
			logoInfo[1]=int.Parse(split[101]);
			
			// Both logo markers are shown if either the start or the stop is non-negative.
			if(logoInfo[0]>=0 || logoInfo[1]>=0)
			{
				setLogoMarker(true, logoInfo[0]);
				setLogoMarker(false, logoInfo[1]);
				
				logoMarkStart.Visible=true;
				logoMarkStop.Visible=true;
			}
			else
			{
				logoMarkStart.Visible=false;
				logoMarkStop.Visible=false;
			}
			
			deviceBox.SelectedIndex = int.Parse(split[102]);
			
			arepairBox.Checked = System.Convert.ToBoolean(split[103]);
			// Resolution is set last, after the device, codec and source file are in place,
			// because autoRes and codecResCheck read those controls.
			resolutionBox.SelectedIndex = int.Parse(split[12]);
			
			split=null;
		} // Update job
		
		// Delete
		void DeleteButtonClick(object sender, System.EventArgs e)
		{			
			try
			{
				// Both lists are removed at the same index so they stay parallel; with nothing
				// selected the index is -1, RemoveAt throws, and the catch below only logs it.
				jobList.RemoveAt(jobBox.SelectedIndex);
				jobBox.Items.RemoveAt(jobBox.SelectedIndex);
				
				batchjobs.Text = languageMsg("que")+" » "+languageMsg("qjob")+" "+jobList.Count;
	
				ArrayList temp=new ArrayList();
		
				foreach(string element in jobList)
				{
					Match match = Regex.Match(element, @"(?<=\|)[^\|]+(?=\|)");
					
					temp.Add(element);
				}
				
				jobList.Clear();
				jobList=temp;
				// jobBox is rebuilt with 1-based numbers from the text between the first two
				// pipes, so "C:\a.avi|Clip|..." becomes "1) Clip".
				jobBox.Items.Clear();
				
				// Update jobBox
				int upd=1;
                                foreach(string element in jobList)
				{
					Match match = Regex.Match(element, @"(?<=\|)[^\|]+(?=\|)");
					
					jobBox.Items.Add(upd + ") " + match.Value);
					upd++;
				}
				
				// full_duration is the duration field last read by QueueUpdate.
				total_duration -= full_duration;
				
				MessageBox.Show(languageMsg("queue_del"));
			
				// When the last job is gone, the queue state is reset here and again by clearQueue
				// below, which also shows its own cleared message.
				if(jobList.Count<=0)
				{	
					updateButton.Enabled=false;
					deleteButton.Enabled=false;
					trashButton.Enabled=false;
					saveJobs.Enabled=false;
					
					jobList.Clear();
					jobBox.Items.Clear();
		
					trimInfo[0] = -1;
					trimInfo[1] = -1;
					trimInfo[2] = -1;
							
					markerBoxStart.Visible = false;
					markerBoxStop.Visible = false;
						
					batchjobs.Text = languageMsg("que")+" » "+languageMsg("qjob")+" 0";
					
					next_in_line = 0;
					total_duration = 0;
					joinBox.Enabled=false;
					joinBox.Checked=false;
					filesizeBox.Text="";
				}
			
				PSPVCLog("Removed job from batch-list\r\n");
			}catch{PSPVCLog("An error occured when removing job from batch-list!\r\n");}
			try
			{
			// Selects the first remaining job; on an empty list the exception is ignored.
			jobBox.SelectedIndex = 0;
			}catch{}
			
			if(jobList.Count<=0)
			{
				jobList.Clear();
				jobBox.Items.Clear();
				joinBox.Checked=false;
				joinBox.Enabled=false;
				clearQueue(false);
			}
		} // delete job
		
		// Update que
		void UpdateButtonClick(object sender, System.EventArgs e)
		{		
			try
			{
				// Nothing is updated when the queue is empty; any exception below is silently
				// dropped.
				if(jobList.Count<=0){return;}
				
				AddJobToQue(false);
				
				if(joinBox.Checked)
				{
					// Switching off and on raises CheckedChanged twice, so whatever reacts to the
					// join box runs again with the updated job.
					joinBox.Checked=false;
					joinBox.Checked=true;
				}
			} catch {}
		} // Update job
		
		// Clear queue onclick
		void TrashButtonClick(object sender, System.EventArgs e)
		{
			clearQueue(false);
			PSPVCLog("Cleared batch-list\r\n");
		} // Clear the que

		// Clear queue
		private void clearQueue(bool list)
		{
			jobList.Clear();
			jobBox.Items.Clear();
		
			// -1 in each trimInfo slot means no trim start, stop or screenshot mark.
			trimInfo[0] = -1;
			trimInfo[1] = -1;
			trimInfo[2] = -1;
					
			markerBoxStart.Visible = false;
			markerBoxStop.Visible = false;
				
			batchjobs.Text = languageMsg("que")+" » "+languageMsg("qjob")+" 0";
			// Reset que
			next_in_line = 0;
			total_duration = 0;
			joinBox.Enabled=false;
			joinBox.Checked=false;
			filesizeBox.Text="";
			
			if(!list){MessageBox.Show(languageMsg("queue_clr"));}
			
			updateButton.Enabled=false;
			deleteButton.Enabled=false;
			trashButton.Enabled=false;
			saveJobs.Enabled=false;
		} // clear the que
		
		// Title change.
		void TitleBoxTextChanged(object sender, System.EventArgs e)
		{
			// Removes characters that are not allowed in file names, plus '%', so "a:b?" becomes
			// "ab"; setting Text raises this handler again on the cleaned text.
			if(!checkIt(titleBox.Text) || Regex.Match(titleBox.Text, @"[:\\/""*?<>|%]").Success)
			{
				MessageBox.Show(languageMsg("title_err"));
				titleBox.Text = Regex.Replace(titleBox.Text, @"[:\\/""*?<>|%]", "");
			}
		}
		
		// Resolution selected
		void ResolutionBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// original setting
			if (resolutionBox.SelectedIndex ==0)
			{
				// Index 0 derives the size from the source; a zero source height throws
				// DivideByZeroException inside autoRes, which is swallowed here.
				try
				{
					autoRes(video_width,video_height,false);
				}
				catch{}
					
			}
			else // user sets.
			{
				// Custom values are cleared whenever a fixed resolution is chosen.
				customResX.Text = ""; // little "hackish". But dont allow to use a wrong resolution
				customResY.Text = "";
			}

			codecResCheck(); // Check for H.264 requirements
		} // onclick
		
		// Enable H.264 when the selected resolution needs it
		private void codecResCheck()
		{
			// Skipped once right after a job is loaded, for any device other than index 0, and
			// while an encode is running.
			if(!job_selected)
			{
				if(deviceBox.SelectedIndex!=0)
				{
					return;
				}
				
				if(!isRunning)
				{
					string res = "0x0";
					
					if(resolutionBox.SelectedIndex>0)
					{
						// Keeps only the leading "WxH" of the entry, so "480x272 (something)"
						// gives "480x272"; index 0 uses "0x0" so only valueX and valueY can
						// trigger the check.
						res = Regex.Replace(resolutionBox.Text, @"^(\d+x\d+).*", "$1");
					}
					
					string[] split;
					char[] delimiter = new char[] {'x'};
					split = res.Split(delimiter);
					
					int resX = int.Parse(split[0]);
					int resY = int.Parse(split[1]);
					
					if(!codecBox.Checked)
					{
						// Example: 480x272 meets both limits, so H.264 is switched on and the user
						// is told why.
						if((resX>=480 && resY>=272) || (valueX>=480 && valueY>208))
						{
							codecBox.Checked = true;
							
							if(!isRunning){MessageBox.Show(languageMsg("h264_needed"));}
						}
					}
				}
			}
			
			// Cleared on every call, so only the first check after QueueUpdate is skipped.
			job_selected = false;
		} // codec check
		
		/// <summary>
		/// Computes an output size that keeps the source w:h ratio inside a device box, writing it
		/// to the custom size boxes or, when avs is true, only to the preview size.
		/// </summary>
		private void autoRes(decimal w, decimal h, bool avs)
		{
			// VOB sources on device 0 always get 480x272, in both the custom boxes and the preview
			// size.
			if((deviceBox.SelectedIndex==0) && (textBox1.Text.ToLower().EndsWith(".vob")))
			{
				customResX.Text = "480";
				customResY.Text = "272";
				
				previewVideoW = customResX.Text;
				previewVideoH = customResY.Text;
				
				return;
			}
			
			if(resolutionBox.SelectedIndex==0 || avs)
			{
				decimal f_width = 0;
				decimal f_height = 0;
				
				// PSP, PSP2000, INT
				
				switch(deviceBox.SelectedIndex)
				{
					// Device 1 keeps the source size as the box, device 2 uses 480x320, and every
					// other index uses 480x272.
					case 1:
						f_width = w;
						f_height = h;
						break;
					case 2:
						f_width = 480;
						f_height = 320;
						break;
					default:
						f_width = 480;
						f_height = 272;
						break;
				}
				
				decimal AVX = f_width;
				decimal AVY = f_height;
					
				decimal ratio = Math.Round(w/h, 4);

				// If the box is wider than the source, the width is reduced, otherwise the height.
				// Example: 1920x1080 has ratio 1.7778 and 480/272 = 1.7647, so AVY = 480 / 1.7778
				// = 269.99; 640x480 has ratio 1.3333, so AVX = 272 × 1.3333 = 362.66.
				if (AVX / AVY > ratio)
				{
					AVX = AVY * ratio;
				}
				else
				{
					AVY = AVX / ratio;
				}
			
				int ResX = (int)AVX;
				int ResY = (int)AVY;
				
				// Truncates and then rounds each side up to a multiple of 4, so 362 becomes 364
				// and 269 becomes 272.
				for (; ResX % 4 != 0; ResX++);
				for (; ResY % 4 != 0; ResY++);
				
				if (deviceBox.SelectedIndex==0)
				{
					// On device 0 a full-width result at least 250 high is forced to 272, and a
					// non-positive width falls back to 480.
					if (AVX == 480 && AVY >= 250) ResY = 272;
					if (AVX <= 0) ResX = 480;
				}
				
				if(avs)
				{
					previewVideoW = ResX.ToString();
					previewVideoH = ResY.ToString();	
				}
				else
				{
					customResX.Text = ResX.ToString();
					customResY.Text = ResY.ToString();
					PSPVCLog("Calculating resolution (AUTO mode)\r\n");
				}
			}
		} // auto resolution
		
		// quantizer min changed
		void QuantizerMinBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any explicit minimum quantizer turns CRF off and re-enables the pass options; index
			// 0 restores CRF.
			if(quantizerMinBox.SelectedIndex>0) // diable crf when using qscale
			{
				crfBar.Value=0;
				crfBar.Enabled=false;
				pass1.Enabled = true;
				pass2.Enabled = true;
				limitPSPVC(false);
			}
			else
			{
				limitPSPVC(true);
				crfBar.Enabled=true;
			}
			
			// Index 0 is the automatic setting, so the maximum is set to match.
			if(quantizerMinBox.SelectedIndex==0)
			{
				quantizerMaxBox.SelectedIndex = quantizerMinBox.SelectedIndex;
				return;
			}
				
			
			// Without H.264 the maximum is kept equal to the minimum; it is also raised when it
			// falls below the minimum.
			if(quantizerMinBox.SelectedIndex>quantizerMaxBox.SelectedIndex || !codecBox.Checked || crfBar.Value>0)
			{
				quantizerMaxBox.SelectedIndex = quantizerMinBox.SelectedIndex;
			}
		} // quant selection
		
		// quantizer max changed
		void QuantizerMaxBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Setting the maximum to index 0 moves the minimum to 0 as well.
			if(quantizerMaxBox.SelectedIndex==0)
			{
				quantizerMinBox.SelectedIndex = quantizerMaxBox.SelectedIndex;
				return;
			}
			
			
			// An explicit maximum with an automatic minimum moves the minimum to index 1 instead
			// of showing an error.
			if(quantizerMaxBox.SelectedIndex!=0 && quantizerMinBox.SelectedIndex==0)
			{
				quantizerMinBox.SelectedIndex=1;
				return;
			}

			// A maximum below the minimum pulls the minimum down to the same index.
			if(quantizerMaxBox.SelectedIndex<quantizerMinBox.SelectedIndex)
			{
				MessageBox.Show(languageMsg("quant_err"));
				quantizerMinBox.SelectedIndex=quantizerMaxBox.SelectedIndex;
			}
		} // quant selection
		
		// Motion est. should be higher then 3
		void MotionBarScroll(object sender, System.EventArgs e)
		{
			// Without H.264 the bar cannot go below 3.
			if(!codecBox.Checked && motionBar.Value<3)
			{
				motionBar.Value=3;
				MessageBox.Show(languageMsg("motion_est_err"));
			}
			
			motionLabel.Text=motionBar.Value.ToString();
		}

		// Deblock
		void DeblockBarScroll(object sender, EventArgs e)
		{
			deblockLabel.Text = deblockBar.Value.ToString();
		}

		// Trellis
		void TrellisBarScroll(object sender, System.EventArgs e)
		{
			trellisLabel.Text=trellisBar.Value.ToString();
		}
		
		// Denoise
		void NoiseBarScroll(object sender, System.EventArgs e)
		{
			noiseLabel.Text=noiseBar.Value.ToString();
		}
		
		// B-Frames
		void BframeBarScroll(object sender, System.EventArgs e)
		{
			bframeLabel.Text=bframeBar.Value.ToString();
		}
		
		// Save Preset
		void SavePresetClick(object sender, System.EventArgs e)
		{
			saveFileDialog1.Filter = "PSPVC Preset (*.xml)|*.xml";
			// Clearing FileName stops the dialog from offering the last saved name.
			saveFileDialog1.FileName=null;
			saveFileDialog1.InitialDirectory=destination+"\\presets";
			if(saveFileDialog1.ShowDialog()==DialogResult.OK)
			{
				// Booleans are written as "True" or "False" and list choices as indices; only the
				// font name and logo path are XML-escaped, so the other values must not contain
				// markup characters.
				String options = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<settings>\r\n" +
									// KILLVIDEO
									"<pspvc></pspvc>\r\n" +
									"<killvideo>"+audioOnly.Checked+"</killvideo>\r\n" +
									"<abitrate>"+comboBox1.SelectedIndex+"</abitrate>\r\n" +
									"<frequency>"+comboBox2.SelectedIndex+"</frequency>\r\n" +
									"<channels>"+comboBox3.SelectedIndex+"</channels>\r\n" +
									"<arepair>"+arepairBox.Checked+"</arepair>\r\n" +
									"<volume>"+trackBar1.Value+"</volume>\r\n<delay>"+delayBar.Value+"</delay>\r\n\r\n" +
									
									"<vbitrate>"+bitrateBox.SelectedIndex+"</vbitrate>\r\n" +
									"<framerate>"+framerateBox.SelectedIndex+"</framerate>\r\n" +
									"<resolution_x>"+customResX.Text+"</resolution_x>\r\n" +
									"<resolution_y>"+customResY.Text+"</resolution_y>\r\n" +
									"<resolution>"+resolutionBox.SelectedIndex+"</resolution>\r\n" +
									"<resize>"+resizeBox.SelectedIndex+"</resize>\r\n" +
									"<aspect>"+aspectBox.SelectedIndex+"</aspect>\r\n" +
									"<pass>"+pass1.Checked+"</pass>\r\n" + 
									"<codec>"+codecBox.Checked+"</codec>\r\n" +
									"<device>"+deviceBox.SelectedIndex+"</device>\r\n\r\n"+
									
									"<pad>"+padBox.Checked.ToString()+"</pad>\r\n" +
									"<padcolor>"+padHexBox.Text+"</padcolor>\r\n" +
									"<pad_up>"+padUp.Value+"</pad_up>\r\n" +
									"<pad_down>"+padDown.Value+"</pad_down>\r\n"+
									"<pad_left>"+padLeft.Value+"</pad_left>\r\n"+
									"<pad_right>"+padRight.Value+"</pad_right>\r\n"+
									
									"<crop>"+enableCropBox.Checked+"</crop>\r\n" +
									"<crop_auto>"+cropAutoButton.Checked+"</crop_auto>\r\n" +
									"<crop_manual>"+cropButton.Checked+"</crop_manual>\r\n" +
									"<crop_up>"+cropUp.Value+"</crop_up>\r\n" +
									"<crop_down>"+cropDown.Value+"</crop_down>\r\n" +
									"<crop_left>"+cropLeft.Value+"</crop_left>\r\n" +
									"<crop_right>"+cropRight.Value+"</crop_right>\r\n\r\n"+
									
									"<tweak>"+tweakBox.Checked+"</tweak>\r\n" +
									"<hue>"+hueBar.Value+"</hue>\r\n" +
									"<saturation>"+saturationBar.Value+"</saturation>\r\n" +
									"<brightness>"+brightBar.Value+"</brightness>\r\n" +
									"<contrast>"+contrastBar.Value+"</contrast>\r\n" +
									"<sharpen>"+sharpBar.Value+"</sharpen>\r\n" +
									"<contour>"+contourBar.Value+"</contour>\r\n" +
									"<deinterlace>"+deinterlaceBox.Checked+"</deinterlace>\r\n" +
									"<matrix>"+matrixBox.Checked+"</matrix>\r\n" +
									"<deblock>"+deblockBar.Value+"</deblock>" +
									"\r\n<denoise>"+noiseBar.Value+"</denoise>\r\n" +
									"<rotate>"+rotateBox.SelectedIndex+"</rotate>\r\n" +
									"<flip>"+flipBox.Checked+"</flip>\r\n" +
									"<reverse>"+reverseBox.Checked+"</reverse>\r\n" +
									"<fadein>"+fadeIn.Value+"</fadein>\r\n" +
									"<fadeout>"+fadeOut.Value+"</fadeout>\r\n" +
									"\r\n" +
									
									"<font>"+System.Security.SecurityElement.Escape(fontBox.Text)+"</font>\r\n" +
									"<space>"+charSpaceUpDown.Value+"</space>\r\n" +
									"<color>"+fontColorBox.Text+"</color>\r\n" +
									"<outline>"+outlineColorBox.Text+"</outline>\r\n" +
									"<custom_align>"+customSubPos.Value+"</custom_align>\r\n" +
									"<default_align>"+subtitleDefault.Checked+"</default_align>\r\n" +
									
									"<shadow>"+shadowBox.Checked+"</shadow>\r\n" +
									"<opacity>"+opacityBar.Value+"</opacity>\r\n" +
									"<distance>"+distanceBar.Value+"</distance>\r\n" +
									
									"<vobsub>"+vobsubBox.Checked+"</vobsub>\r\n" +
									
									"\r\n" +
									
									"<logo_enabled>"+logoBox.Checked+"</logo_enabled>\r\n" +
									"<logo_img>"+System.Security.SecurityElement.Escape(logoPath.Text)+"</logo_img>\r\n" +
									"<logo_offset1>"+posButton1.Checked+"</logo_offset1>\r\n" +
									"<logo_offset2>"+posButton2.Checked+"</logo_offset2>\r\n" +
									"<logo_offset3>"+posButton3.Checked+"</logo_offset3>\r\n" +
									"<logo_offset4>"+posButton4.Checked+"</logo_offset4>\r\n" +
									"<logo_x>"+logoX.Value+"</logo_x>\r\n" +
									"<logo_y>"+logoY.Value+"</logo_y>\r\n" +
									"<logo_op>"+logoBar.Value+"</logo_op>\r\n" +
									
									"\r\n" +
									
									"<quant_min>"+quantizerMinBox.SelectedIndex+"</quant_min>\r\n" +
									"<quant_max>"+quantizerMaxBox.SelectedIndex+"</quant_max>\r\n" +
									"<crf>"+crfBar.Value+"</crf>\r\n" +
									"<macro>"+macroBox.Checked+"</macro>\r\n" +
									"<motion>"+motionBar.Value+"</motion>\r\n" +
									"<cmp>"+cmpBox.SelectedIndex+"</cmp>\r\n" +
									"<range>"+rangeBar.Value+"</range>\r\n" +
									"<trellis>"+trellisBar.Value+"</trellis>\r\n" +
									"<bframe>"+bframeBar.Value+"</bframe>\r\n" +
									"<decision>"+DecisionBar.Value+"</decision>\r\n" +
									
									"\r\n" +
									
									"<screenshot>"+screenshotRandomBox.Checked+"</screenshot>\r\n" +
									
									"<force>"+forceBox.Checked+"</force>\r\n"+
									"\r\n</settings>";
	
				String filename = saveFileDialog1.FileName;
				
				// The file is overwritten, not appended to, and written as UTF-8.
				StreamWriter xmlsave = new System.IO.StreamWriter(filename, false, System.Text.Encoding.UTF8);
				xmlsave.Write(options);
				xmlsave.Close();

				presetBox.Items.Clear();
				updatePresets();
				
				// Matches the saved file by full path, ignoring case, and selects the same
				// position in presetBox; this relies on updatePresets listing the files in the
				// order GetFiles returns them, and a file saved outside the presets folder selects
				// nothing.
				String[] presetFiles = System.IO.Directory.GetFiles(destination+"\\presets\\", "*.xml");
                                int i = 0;
				foreach (String file in presetFiles)
				{
					if (System.IO.Path.GetFullPath(file).ToLower().Trim() == System.IO.Path.GetFullPath(filename).ToLower().Trim()) 
					{
						presetBox.SelectedIndex = i; 
						return; 
					}
					
					i++;
				}
				
			}
		} // Save XML
	} // class
} // namespace
