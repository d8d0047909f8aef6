/*
 * Applies command-line switches to the form's controls, then either starts work at once or turns
 * on the command-line timer. CLIargs reads the arguments from index 1 as name/value pairs. It
 * strips leading dashes from each name and writes the value into the matching control, skipping
 * names it does not know. Any parse or index failure lands in one catch, which reports an invalid
 * command line and closes the form. CheckCCCP separately looks for a codec pack and records a
 * positive result in a marker file under tools.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.IO.Pipes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace PSP
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region "Commandline Arguments"

		/// <summary>
		/// Every switch writes straight into existing controls, so this must run after the controls
		/// are created. waitStart, waitForMe and closeMe are set here for other code to read.
		/// </summary>
		public void CLIargs()
		{
			// Index 0 is the program path, so two more entries are needed for one name/value pair.
			// With fewer, the method returns before CLtimer is ever enabled.
			if (commandLine.Length <= 2)
				return;
			try
			{
				int argCount = commandLine.Length;
				bool startExplicit = false;
				bool jobExplicit = false;
				if (argCount > 1) //This must nitpick for valid commandline arguments
					for (int i = 1; i < argCount; i += 2)
					{
						// Read the argument, and the next value as the one used.
						string arg_name = commandLine[i];
						// With an odd number of arguments, the last name has no value. This index
						// then throws, and the catch reports an invalid command line.
						string arg_value = commandLine[i + 1];

						// Trim('-') accepts both -t and --t. The case labels are all lower case,
						// so switch names are case-sensitive.
						string arg = arg_name.Trim('-');
						string val = arg_value.Trim();

						// Each handled case ends with continue, which moves on to the next pair. A
						// name matching no case falls out of the switch and is ignored.
						switch ( arg )
							{
								case "i":
									textBox1.Text = val;
									continue;
								case "t":
									titleBox.Text = val;
									continue;
								case "o":
									folderPath.Text = val;
									continue;

								//AUDIO SECTION
								case "at":
									// Tracks are numbered from 1 on the command line, so -at 1
									// selects index 0.
									trackBox.SelectedIndex = int.Parse(val) - 1;
									continue;
								case "ab":
									// Turns a bitrate into a list index: walk steps by 8 from 16
									// while index trails one step behind. 24 gives index 0, 128
									// gives 13, and 16 gives -1, which clears the selection.
									// Values off the 8-step grid, or 320 and above, leave the
									// selection unchanged.
									int speed = int.Parse(val);
									int i_speed = 320, index = -1, walk = 16;
									while (walk < i_speed)
									{
										if (speed == walk)
										{
											comboBox1.SelectedIndex = index;
											break;
										}
										index++;
										walk += 8;
									}
									continue;
								case "hz":
									// 0 or auto picks the first entry. Any other value must equal
									// an item's text exactly, otherwise the selection stays as it
									// was.
									if (val == "0" || val == "auto")
									{
										comboBox2.SelectedIndex = 0;
										continue;
									}
									int hCount = comboBox2.Items.Count;
									for (int j = 0; j <hCount; j++)
									{
										string hz_var = comboBox2.Items[j].ToString();
										if (hz_var == val)
										{
											comboBox2.SelectedIndex = j;
											break;
										}
									}
									continue;
								case "ac":
									// Here the number is the list index itself, not 1-based as
									// with -at.
									if (val == "auto")
										comboBox3.SelectedIndex = 0;
									else
										comboBox3.SelectedIndex = int.Parse(val);
									continue;

								case "vol":
									if (val.ToUpper().Trim() == "AUTO")
									{
										// AUTO puts 1001 on the bar and AUTO in the label; a
										// number goes to both as typed.
										trackBar1.Value = 1001;
										volLabel.Text = "AUTO";
									}
									else
									{
										trackBar1.Value = int.Parse(val);
										volLabel.Text = val;
									}
									continue;
								case "delay":
									if (val.ToUpper().Trim() == "AUTO")
									{
										delayLabel.Text = "AUTO";
										delayBar.Value = 2001;
									}
									else
									{
										// The label keeps the raw text while the bar gets only the
										// digits. So 250ms shows 250ms and sets 250, and -250 also
										// sets 250 because the minus sign is stripped.
										delayLabel.Text = val;
										val = Regex.Replace(val, @"[^\d]", "");
										delayBar.Value = int.Parse(val);
									}
									continue;

								//VIDEO SECTION
								case "dev":
									// Devices 1 to 3 map to indexes 0 to 2; any other number
									// leaves the selection alone.
									if (int.Parse(val) <= 3 && int.Parse(val) > 0)
										deviceBox.SelectedIndex = int.Parse(val) - 1;
									continue;
								case "vb":
									int bitCount = bitrateBox.Items.Count;
									for (int j = 0; j < bitCount; j++)
									{
										// Prefix match on item text: the first item, in list
										// order, that begins with the given value is selected.
										if (bitrateBox.Items[j].ToString().StartsWith(val))
										{
											bitrateBox.SelectedIndex = j;
											break;
										}
									}
									continue;
								case "fps":
									// Unlike -dev, an out-of-range frame rate falls back to index
									// 0 instead of being ignored.
									if (int.Parse(val) <= 6 && int.Parse(val) > 0)
										framerateBox.SelectedIndex = int.Parse(val) - 1;
									else
										framerateBox.SelectedIndex = 0;
									continue;
								case "res":
									if (val.ToLower() == "auto")
									{
										customResX.Text = "";
										customResY.Text = "";
										resolutionBox.SelectedIndex = 0;
									}
									else
									{
										// Width and height come as WxH in either case, e.g.
										// 720x480. A value with no x makes resolutions[1] throw,
										// which ends in the invalid-command-line message.
										// resolutionBox is not changed on this branch.
										string[] resolutions = (val.ToLower()).Split('x');
										customResX.Text = resolutions[0];
										customResY.Text = resolutions[1];
									}
									continue;
								case "rzr":
									// Like -dev, this is 1-based and accepts only its range (1 to
									// 7 here, 1 to 3 for -asp); other values are skipped.
									if (int.Parse(val) <= 7 && int.Parse(val) > 0)
										resizeBox.SelectedIndex = int.Parse(val) - 1;
									continue;
								case "asp":
									if (int.Parse(val) <= 3 && int.Parse(val) > 0)
										aspectBox.SelectedIndex = int.Parse(val) - 1;
									continue;
								case "avc":
									// On/off switches treat zero or less as off and anything
									// larger as on.
									if (int.Parse(val) <= 0)
										codecBox.Checked = false;
									else
										codecBox.Checked = true;
									continue;
								case "pass":
									// 1 or less selects single pass; any larger number selects two
									// passes.
									if (int.Parse(val) <= 1)
										pass1.Checked = true;
									else
										pass2.Checked = true;
									continue;
								case "pad":
									if (int.Parse(val) <= 0)
										padBox.Checked = false;
									else
										padBox.Checked = true;
									continue;
								case "pad_t":
									// Negative padding values are skipped; non-negative ones go
									// straight to the control.
									if (int.Parse(val) >= 0)
										padUp.Value = int.Parse(val);
									continue;
								case "pad_b":
									if (int.Parse(val) >= 0)
										padDown.Value = int.Parse(val);
									continue;
								case "pad_l":
									if (int.Parse(val) >= 0)
										padLeft.Value = int.Parse(val);
									continue;
								case "pad_r":
									if (int.Parse(val) >= 0)
										padRight.Value = int.Parse(val);
									continue;
								case "crop":
									if (int.Parse(val) <= 0)
										enableCropBox.Checked = false;
									else
										enableCropBox.Checked = true;
									continue;
								case "acrop":
									// The two crop buttons are always set as opposites, so exactly
									// one of them ends up checked.
									if (int.Parse(val) <= 0)
									{
										cropAutoButton.Checked = false;
										cropButton.Checked = true;
									}
									else
									{
										cropAutoButton.Checked = true;
										cropButton.Checked = false;
									}
									continue;
								case "crop_t":
										if (int.Parse(val) >= 0)
											cropUp.Value = int.Parse(val);
										continue;
								case "crop_b":
										if (int.Parse(val) >= 0)
											cropDown.Value = int.Parse(val);
										continue;
								case "crop_l":
										if (int.Parse(val) >= 0)
											cropLeft.Value = int.Parse(val);
										continue;
								case "crop_r":
										if (int.Parse(val) >= 0)
											cropRight.Value = int.Parse(val);
										continue;
								case "tweak":
									if (int.Parse(val) < 1)
										tweakBox.Checked = false;
									else
										tweakBox.Checked = true;
									continue;
								case "hue":
										// The picture adjustments share one pattern: an
										// out-of-range value is skipped with continue, and an
										// in-range value sets the bar and is echoed in its label.
										if (int.Parse(val) < -180 || int.Parse(val) > 180)
											continue;
										hueBar.Value = int.Parse(val);
										hueLabel.Text = val;
										continue;
								case "sat":
										// Saturation accepts a trailing symbol such as 50%: the
										// digits alone are range-checked and set on the bar, while
										// the label shows the original text. A value with no
										// digits leaves an empty string, and int.Parse then
										// throws.
										string sat = Regex.Replace(val, @"[^\d]", "");
										if (int.Parse(sat) < 0 || int.Parse(sat) > 100)
											continue;
										saturationBar.Value = int.Parse(sat);
										saturationLabel.Text = val;
										continue;
								case "bri":
										if (int.Parse(val) < -255 || int.Parse(val) > 255)
											continue;
										brightBar.Value = int.Parse(val);
										brightnessLabel.Text = val;
										continue;
								case "con":
										// Same digit-stripping as saturation, so 75% sets 75 and
										// the label shows 75%.
										string con = Regex.Replace(val, @"[^\d]", "");
										if (int.Parse(con) < 0 || int.Parse(con) > 100)
											continue;
										contrastBar.Value = int.Parse(con);
										contrastLabel.Text = val;
										continue;
								case "shp":
										if (int.Parse(val) < -10 || int.Parse(val) > 200)
											continue;
										sharpBar.Value = int.Parse(val);
										sharpLabel.Text = val;
										continue;
								case "ldk":
										if (int.Parse(val) < 0 || int.Parse(val) > 10)
											continue;
										contourBar.Value = int.Parse(val);
										contourLabel.Text = val;
										continue;
								case "dil":
									if (int.Parse(val) < 1)
										deinterlaceBox.Checked = false;
									else
										deinterlaceBox.Checked = true;
									continue;
								case "cmx":
									if (int.Parse(val) < 1)
										matrixBox.Checked = false;
									else
										matrixBox.Checked = true;
									continue;
								case "dbl":
									// Deblocking accepts 0 to 60 and noise reduction 0 to 30. The
									// indented lines after each continue run only for in-range
									// values.
									if (int.Parse(val) < 0 || int.Parse(val) > 60)
										continue;
										deblockBar.Value = int.Parse(val);
										deblockLabel.Text = val;
									continue;
								case "dno":
									if (int.Parse(val) < 0 || int.Parse(val) > 30)
										continue;
										noiseBar.Value = int.Parse(val);
										noiseLabel.Text = val;
									continue;
								case "rot":
									// Only the exact strings 0, -90, 90 and 180 are recognised;
									// anything else, such as 270, changes nothing.
									switch (val)
									{
										case "0":
											rotateBox.SelectedIndex = 0;
											break;
										case "-90":
											rotateBox.SelectedIndex = 1;
											break;
										case "90":
											rotateBox.SelectedIndex = 2;
											break;
										case "180":
											rotateBox.SelectedIndex = 3;
											break;
										default:
											break;
									}
									continue;
								case "flip":
									if (int.Parse(val) < 1)
										flipBox.Checked = false;
									else
										flipBox.Checked = true;
									continue;
								case "rev":
									if (int.Parse(val) < 1)
										reverseBox.Checked = false;
									else
										reverseBox.Checked = true;
									continue;
								case "subs":
									if (int.Parse(val) < 1)
										subcheckBox.Checked = false;
									else
										subcheckBox.Checked = true;
									continue;
								case "subl":
									// Values of one character or less are ignored.
									if (val.Length > 1)
									{
										int countSB = subBox.Items.Count;
										for (int j = 0; j <countSB; j++)
										{
											string str = subBox.Items[j].ToString().ToLower();
											// Items are matched by digits, a closing parenthesis
											// and optional spaces, then the given text, ignoring
											// case. For example, eng would match text like 2) eng.
											// The value is inserted into the pattern unchanged, so
											// regex characters in it act as pattern syntax.
											if (Regex.Match(str, (@"\d+\)\s*" + val), RegexOptions.IgnoreCase).Success)
											{
												subBox.SelectedIndex = j;
												break;
											}
										}
									}
									continue;
								case "subf":
									if (val.Length > 1)
									{
										subtitleBox.Text = val;
									}
									continue;
								case "qmin":
									// Quantizer limits are raw list indexes. -cq and -threads also
									// pass the number straight to the control.
									quantizerMinBox.SelectedIndex = int.Parse(val);
									continue;
								case "qmax":
									quantizerMaxBox.SelectedIndex = int.Parse(val);
									continue;
								case "cq":
									crfBar.Value = int.Parse(val);
									continue;
								case "threads":
									threads.Value = int.Parse(val);
									continue;
								case "mblocks":
									if (int.Parse(val) < 1)
										macroBox.Checked = false;
									else
										macroBox.Checked = true;
									continue;
								case "mest":
									if (int.Parse(val) < 1 || int.Parse(val) > 8)
										continue;
									// Motion estimation is 1-based on the command line but 0-based
									// on the bar, so -mest 1 sets the bar to 0 while the label
									// shows 1.
									motionBar.Value = int.Parse(val) - 1;
									motionLabel.Text = val;	
									continue;
								case "mcmp":
									if (int.Parse(val) < 1 || int.Parse(val) > 12)
										continue;
									// Comparison methods 1 to 12 map to list indexes 0 to 11.
									cmpBox.SelectedIndex = int.Parse(val) - 1;
									continue;
								case "trellis":
									if (int.Parse(val) < 0 || int.Parse(val) > 2)
										continue;
									trellisBar.Value = int.Parse(val);
									trellisLabel.Text = val;
									continue;
								case "prange":
									if (int.Parse(val) < 0 || int.Parse(val) > 24)
										continue;
									rangeBar.Value = int.Parse(val);
									rangeLabel.Text = val;
									continue;
								case "bframe":
									if (int.Parse(val) < 0 || int.Parse(val) > 16)
										continue;
									bframeBar.Value = int.Parse(val);
									bframeLabel.Text = val;
									continue;
								case "mq":
									if (int.Parse(val) < 1 || int.Parse(val) > 9)
										continue;
									DecisionBar.Value = int.Parse(val);
									pDecisionLabel.Text = val;
									continue;
								case "job":
									// This only records that a job is wanted. Queueing happens
									// after every argument is read, so the job sees all other
									// switches wherever -job appears.
									if (int.Parse(val) < 1)
										continue;
									jobExplicit = true;
									continue;
								case "preset":
									int prsCount = presetBox.Items.Count;
									for (int j = 0; j < prsCount; j++)
									{
										// On the command line a preset carries its .xml extension;
										// it is compared case-insensitively with item names that
										// have none.
										if (val.ToLower() == presetBox.Items[j].ToString().ToLower() + ".xml")
										{
											presetBox.SelectedIndex = j;
											break;
										}
									}
									continue;
								case "start":
									if (int.Parse(val) < 1)
									{
										startExplicit = false;
										continue;
									}
									startExplicit = true;
									continue;
								case "wait":
									// A value of one character or less turns waiting off. Anything
									// longer turns it on and is stored in waitForMe.
									if (val.Length <= 1)
									{
										waitStart = false;
										waitForMe = "";
									}
									else
									{
										waitStart = true;
										waitForMe = val;
									}
									continue;
								case "close":
									// Any non-empty value, including 0, sets closeMe.
									if (val.Length < 1)
									{
										closeMe = false;
										continue;
									}
									closeMe = true;
									continue;
							}
					}
				// Declared Variables
				if (jobExplicit)
					AddJobToQue(true);
				// The job is queued first, so it is already in the queue when prepareStart runs.
				if (startExplicit)
				{
					// CLtimer is stopped and disabled before prepareStart. The return then skips
					// the re-enable at the end of the method.
					Thread.Sleep(200);
					CLtimer.Stop();
					CLtimer.Enabled = false;
					prepareStart(); //last thing to do if start is explicit in commandline
					return;
				}
			}
			catch
			{
				// One handler covers format errors from int.Parse, a missing value and
				// out-of-range control values alike. The form closes after the message.
				MessageBox.Show("Invalid Command Line!");
				Close();
				return;
			}
			// Reached after a successful parse without -start, leaving CLtimer running.
			CLtimer.Enabled = true;
			CLtimer.Start();
		}

		#endregion

		#region "Check For Combined Community Codec Pack"

		//Checks for Combined Community Codec Pack installation
		private void CheckCCCP()
		{
			// The marker file in tools records an earlier successful check, so the registry is
			// read only while the file is absent.
			if (File.Exists(destination + "\\tools\\cpack.ind"))
			{
				string status = File.ReadAllText(destination + "\\tools\\cpack.ind");
				// Only the exact content :( logs a warning; any other content, such as :), passes
				// silently. This method itself only ever writes :).
				if (status == @":(")
					PSPVCLog("Uh Ohh! CCCP not installed - this might cause problems!!\r\n");
			}
			else
			{
				try
				{
					// A null key means the pack's registry entry is absent. A registry access
					// error goes to the outer catch, which shows the same codecpack window.
					RegistryKey cccp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Combined-Community-Codec-Pack");
					if (cccp != null)
					{
						try
						{
							// Write failures are ignored, so without the marker the registry check
							// simply repeats on the next start.
							StreamWriter status = new StreamWriter(destination + "\\tools\\cpack.ind");
							status.Write(":)");
							status.Close();
						}
						catch {}
						cccp.Close();
					}
					else // It's not there!!
					{
						// No marker is written when the key is missing, so this window appears
						// again at every start until the pack is found.
						CCCP.codecpack FindCCCP = new CCCP.codecpack();
						FindCCCP.Show();
					}
				}
				catch
				{
					CCCP.codecpack FindCCCP = new CCCP.codecpack();
					FindCCCP.Show();
				}
			}
		}
		#endregion
	}
}
