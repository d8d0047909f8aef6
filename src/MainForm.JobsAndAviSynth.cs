/*
 * Stores the form's encoding settings as pipe-separated job lines in jobList, mirrored by numbered
 * titles in jobBox, and writes that queue to an XML file. It also turns the same settings into
 * AviSynth scripts. BuildAVS assembles a source line and a filter chain, calling the AVS helpers
 * for crop, subtitles, logo and fades. AVSAutoCrop and AVSSubtitles run ffmpeg through
 * startConvert and then read what it wrote. BuildAVS finishes by pointing source at encode.avs and
 * setting use_avisynth.
 */
using System;
using System.IO;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PSP
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Job queue

		// The job line QueueUpdate reads, field by field
		void AddJobToQue(bool add)
		{
			// The field order is the job line's format, so reordering, inserting or removing an
			// entry shifts every field after it for any code that reads jobs by position.
			object[] fields = new object[] {
				textBox1.Text, titleBox.Text, comboBox1.SelectedIndex, comboBox2.SelectedIndex, comboBox3.SelectedIndex,
				trackBar1.Value, delayBar.Value, "", "", bitrateBox.SelectedIndex,
				"", framerateBox.SelectedIndex, resolutionBox.SelectedIndex, customResX.Text, customResY.Text,
				aspectBox.SelectedIndex, codecBox.Checked, pass1.Checked.ToString().ToLower(), padBox.Checked, padHexBox.Text,
				padUp.Value, padDown.Value, padRight.Value, padLeft.Value, enableCropBox.Checked,
				cropAutoButton.Checked.ToString().ToLower(), cropUp.Value, cropDown.Value, cropRight.Value, cropLeft.Value,
				tweakBox.Checked, hueBar.Value, saturationBar.Value, brightBar.Value, contrastBar.Value,
				sharpBar.Value, matrixBox.Checked, subcheckBox.Checked, subtitleBox.Text, fontBox.Text,
				charSpaceUpDown.Value, fontColorBox.Text, outlineColorBox.Text, customSubPos.Value, subtitleDefault.Checked,
				full_duration, audioInfo.Text, videoInfo.Text, deinterlaceBox.Checked, quantizerMinBox.SelectedIndex,
				quantizerMaxBox.SelectedIndex, threads.Value, macroBox.Checked, trellisBar.Value, motionBar.Value,
				deblockBar.Value, noiseBar.Value, bframeBar.Value, rangeBar.Value, resizeBox.SelectedIndex,
				screenshotRandomBox.Checked, filesizeBox.Text, audioOnly.Checked, trimBar.Maximum, videoError,
				trimInfo[0], trimInfo[1], trimInfo[2], video_fps, "",
				rotateBox.SelectedIndex, flipBox.Checked, reverseBox.Checked, fadeIn.Value, fadeOut.Value,
				trackBox.SelectedIndex, videoMap, audioMap, subBox.SelectedIndex, DecisionBar.Value,
				shadowBox.Checked, opacityBar.Value, distanceBar.Value, cmpBox.SelectedIndex, crfBar.Value,
				forceBox.Checked, presetBox.SelectedIndex, vobsubBox.Checked, contourBar.Value, logoBox.Checked,
				logoPath.Text, posButton1.Checked, posButton2.Checked, posButton3.Checked, posButton4.Checked,
				logoX.Value, logoY.Value, logoBar.Value, fadeLogoIn.Value, fadeLogoOut.Value,
				logoInfo[0], logoInfo[1], deviceBox.SelectedIndex, arepairBox.Checked
			};
			// Every field goes through ToString, so booleans become "True"/"False", except the two
			// lowered on purpose.
			string job = string.Join("|", Array.ConvertAll(fields, field => field.ToString()));
			if (add)
			{
				jobList.Add(job);
				jobBox.Items.Add(jobList.Count + ") " + titleBox.Text);
				// Only a new job adds its duration to total_duration; updating a job leaves the
				// total unchanged.
				total_duration += full_duration;
				PSPVCLog("Added job to batch-list: " + titleBox.Text + "\r\n");
			}
			else
			{
				// Updating overwrites the job at the list's selected row, so jobList and jobBox
				// must stay index-aligned.
				int selected = jobBox.SelectedIndex;
				jobList[selected] = job;
				jobBox.Items[selected] = (selected + 1) + ") " + titleBox.Text;
				PSPVCLog("Updated job in batch-list: " + titleBox.Text + "\r\n");
			}
			batchjobs.Text = languageMsg("que") + " » " + languageMsg("qjob") + " " + jobList.Count;
			updateButton.Enabled = true;
			deleteButton.Enabled = true;
			trashButton.Enabled = true;
			saveJobs.Enabled = true;
			joinBox.Enabled = true;
		}

		// Refresh the job list lines from jobList
		void VideoListUpdate()
		{
			jobBox.Items.Clear();
			int upd = 1;
			foreach (string element in jobList)
			{
				// Field 1 is the title, because titleBox.Text is the second entry AddJobToQue
				// joins.
				jobBox.Items.Add(upd + ") " + element.Split('|')[1]);
				upd++;
			}
		}

		void JobBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (jobBox.SelectedIndex >= 0)
				QueueUpdate();
		}

		// Save the queue as <job> elements; choosing the file as the source loads it back
		void SaveJobsClick(object sender, EventArgs e)
		{
			saveFileDialog1.Filter = "PSPVC Jobs (*.xml)|*.xml";
			// Clearing the name keeps the previous file from being offered again.
			saveFileDialog1.FileName = null;
			if (saveFileDialog1.ShowDialog() != DialogResult.OK)
				return;
			StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<jobs>\r\n");
			foreach (string job in jobList)
			{
				// Escaping keeps <, > and & in paths or titles from breaking the XML.
				xml.Append("\t<job>" + SecurityElement.Escape(job) + "</job>\r\n");
			}
			xml.Append("</jobs>\r\n");
			File.WriteAllText(saveFileDialog1.FileName, xml.ToString());
			PSPVCLog("Saved batch-list to " + saveFileDialog1.FileName + "\r\n");
		}

		#endregion

		#region AviSynth

		// Write encode.avs, preview.avs and preview_full.avs from the form's settings
		void BuildAVS()
		{
			string avs;
			// For MPEG sources the lowercased path has a two to four character extension swapped
			// for .d2v, so "C:\Clip.VOB" reads "c:\clip.d2v".
			if (isMPEG)
				avs = "LoadPlugin(\"" + destination + "\\tools\\DGIndex\\DGDecode.dll\")\r\nMPEG2Source(\"" + Regex.Replace(textBox1.Text.ToLower(), "\\..{2,4}$", "") + ".d2v\")\r\n";
			else
				avs = "DirectShowSource(\"" + textBox1.Text + "\", audio=false)\r\n";

			string resX = customResX.Text, resY = customResY.Text;
			// The size fallback takes an entry's first seven characters split at 'x', so an entry
			// beginning "480x272" gives 480 and 272; Math.Max skips index 0.
			if (resX.Length == 0 || resY.Length == 0)
			{
				// no size worked out for the automatic entry (a source without video): the device's first size
				string[] res = resolutionBox.Items[Math.Max(resolutionBox.SelectedIndex, 1)].ToString().Substring(0, 7).Split('x');
				resX = res[0];
				resY = res[1];
			}
			string resizer = resizeBox.Text + "Resize(";

			// The filters run in the order they are appended: deinterlace and crop first, then
			// colour and cleanup, geometry, resize and finally subtitles.
			string filters = "";
			if (deinterlaceBox.Checked)
				filters += "Yadif()\r\n";
			if (enableCropBox.Checked && cropAutoButton.Checked)
				filters += AVSAutoCrop();
			else if (enableCropBox.Checked)
				filters += "Crop(" + cropLeft.Value + "," + cropUp.Value + ",-" + cropRight.Value + ",-" + cropDown.Value + ")\r\n";
			if (matrixBox.Checked)
				filters += "ColorMatrix(mode=\"Rec.709->Rec.601\")\r\n";
			if (deblockBar.Value > 0)
				filters += "Deblock(quant=" + deblockBar.Value + ")\r\n";
			if (noiseBar.Value > 0)
				filters += "hqdn3d(" + noiseBar.Value + ")\r\n";
			if (tweakBox.Checked)
				filters += "Tweak(hue=" + hueBar.Value + ", sat=" + AVSNumber(saturationBar.Value / 10m) + ", bright=" + brightBar.Value + ", cont=" + AVSNumber(contrastBar.Value / 10m) + ")\r\n";
			if (sharpBar.Value < 0)
				filters += "Blur(" + AVSNumber(-sharpBar.Value / 10m) + ")\r\n";
			else if (sharpBar.Value > 0)
				filters += "Sharpen(" + AVSNumber(Math.Min(sharpBar.Value / 100m, 1.58m)) + ")\r\n";
			if (contourBar.Value > 0)
				filters += "aWarpSharp(depth=" + AVSNumber(contourBar.Value / 10m) + ")\r\n";
			if (rotateBox.SelectedIndex > 0)
				filters += new string[] { "", "TurnLeft()", "TurnRight()", "Turn180()" }[rotateBox.SelectedIndex] + "\r\n";
			if (flipBox.Checked)
				filters += "FlipVertical()\r\n";
			if (reverseBox.Checked)
				filters += "Reverse()\r\n";
			if (padBox.Checked)
			{
				// Padding shrinks the picture by the borders before AddBorders restores the full
				// size: width 480 with 10 left and 10 right resizes to 460 and adds 20 back.
				filters += resizer + (int.Parse(resX) - padLeft.Value - padRight.Value) + "," + (int.Parse(resY) - padUp.Value - padDown.Value) + ")\r\n";
				// A colour "#000000" becomes AviSynth's hex form "$000000".
				filters += "AddBorders(" + padLeft.Value + "," + padUp.Value + "," + padRight.Value + "," + padDown.Value + "," + padHexBox.Text.Replace("#", "$") + ")\r\n";
			}
			else
				filters += resizer + resX + "," + resY + ")\r\n";
			if (subcheckBox.Checked)
				filters += AVSSubtitles();
			string fades = AVSFade("", "FadeIn0", fadeIn.Value) + AVSFade("", "FadeOut0", fadeOut.Value);

			string encode = avs;
			// Only encode.avs is trimmed; the preview scripts show the whole source.
			bool trim = trimInfo[0] > -1 && trimInfo[1] > -1;
			if (trim)
				encode += "Trim(" + trimInfo[0] + "," + trimInfo[1] + ")\r\n";
			// The logo's frames count from the trim start in the encode and from 0 in the
			// previews, so it lands on the same source frames in both.
			encode += filters + AVSLogo(trim ? trimInfo[0] : 0) + fades;
			string preview = avs + filters + AVSLogo(0) + fades;

			File.WriteAllText(destination + @"\tools\temp\encode.avs", encode, Encoding.Default);
			// The small preview adds one more resize to 214x122; preview_full keeps the output
			// size.
			File.WriteAllText(destination + @"\tools\temp\preview.avs", preview + resizer + "214,122)\r\n", Encoding.Default);
			File.WriteAllText(destination + @"\tools\temp\preview_full.avs", preview, Encoding.Default);
			source = destination + @"\tools\temp\encode.avs";
			use_avisynth = true;
		}

		// A number as AviSynth writes it
		string AVSNumber(decimal value)
		{
			// The decimal is formatted in the current culture, so a comma separator such as "1,2"
			// is turned into AviSynth's "1.2".
			return value.ToString().Replace(",", ".");
		}

		// A fade line of the clip ("" for last, "logo = logo." for the logo), when it has frames
		string AVSFade(string clip, string fade, decimal frames)
		{
			// Zero frames gives no line, so ("", "FadeIn0", 25) yields "FadeIn0(25)" and a 0
			// yields "".
			return frames > 0 ? clip + fade + "(" + frames + ")\r\n" : "";
		}

		// The black borders ffmpeg's cropdetect finds a third into the source, as a Crop line
		string AVSAutoCrop()
		{
			string log = destination + @"\tools\temp\crop.vc";
			// ffmpeg's stderr, where cropdetect reports, goes to crop.vc; the seek is a third of
			// full_duration.
			startConvert(true, "ffmpeg.exe -ss " + full_duration / 3 + " -i \"" + textBox1.Text + "\" -vframes 100 -an -vf cropdetect -f null - 2> \"" + log + "\"", destination + @"\tools\ffmpeg");
			MatchCollection found = Regex.Matches(File.ReadAllText(log), @"crop=(\d+):(\d+):(\d+):(\d+)");
			if (found.Count == 0)
				return "";
			// The last match is used, the value reported after the most frames.
			GroupCollection crop = found[found.Count - 1].Groups;
			// cropdetect reports width:height:x:y while Crop takes left, top, width, height, so
			// crop=640:352:0:64 becomes Crop(0,64,640,352).
			return "Crop(" + crop[3] + "," + crop[4] + "," + crop[1] + "," + crop[2] + ")\r\n";
		}

		// The subtitle line: the external file, or the source's track chosen in subBox extracted to tmp_subtitle.*
		string AVSSubtitles()
		{
			string file = subtitleBox.Text;
			if (subBox.SelectedIndex > 0)
			{
				// An entry like "3) English *.srt" gives track 3 and extension srt.
				Match track = Regex.Match(subBox.Text, @"^(\d+)\).*\*\.(\w+)$");
				file = destination + @"\tools\temp\tmp_subtitle." + track.Groups[2].Value;
				// The extracted file is reused while isSubtitleExtracted is set and the file still
				// exists; otherwise it is extracted again.
				if (!isSubtitleExtracted || !File.Exists(file))
				{
					// subBox numbers .mkv tracks from 1 (mkvextract's IDs), ffmpeg counts streams from 0
					int stream = int.Parse(track.Groups[1].Value) - (textBox1.Text.ToLower().EndsWith(".mkv") ? 1 : 0);
					startConvert(true, "ffmpeg.exe -y -i \"" + textBox1.Text + "\" -map 0." + stream + " \"" + file + "\"", destination + @"\tools\ffmpeg");
					isSubtitleExtracted = true;
				}
			}
			if (vobsubBox.Checked)
				return "VobSub(\"" + file + "\")\r\n";
			// The font text must match "Name, Size: N"; otherwise both groups are empty and font
			// and size are written empty.
			Match font = Regex.Match(fontBox.Text, @"^(.+), Size: (\d+)$");
			// "#RRGGBB" colours become "$00RRGGBB".
			string style = ", font=\"" + font.Groups[1].Value + "\", size=" + font.Groups[2].Value + ", spc=" + charSpaceUpDown.Value
				+ ", text_color=" + fontColorBox.Text.Replace("#", "$00") + ", halo_color=" + outlineColorBox.Text.Replace("#", "$00");
			if (!subtitleDefault.Checked)
				style += ", align=" + customSubPos.Value;
			if (shadowBox.Checked)
				style += ", shadow=" + distanceBar.Value + ", shadow_color=$" + (255 - opacityBar.Value * 255 / 100).ToString("X2") + "000000";
			return "TextSub(\"" + file + "\"" + style + ")\r\n";
		}

		// The logo lines: the image between logoInfo's frames (counted from frame first) with its fades, over its corner
		string AVSLogo(int first)
		{
			if (!logoBox.Checked)
				return "";
			string end = "FrameCount-1", before = "";
			// Without a frame range, the image lasts until FrameCount-1 of the clip.
			if (logoInfo[0] > -1 && logoInfo[1] > -1)
			{
				end = (logoInfo[1] - logoInfo[0]).ToString();
				// The logo is delayed by blank frames only when it starts after first: range
				// 100–250 with first 40 gives end=150 and 60 blank frames; a start at or before
				// first gets no delay.
				if (logoInfo[0] > first)
					before = "BlankClip(logo, length=" + (logoInfo[0] - first) + ") ++ ";
			}
			string logo = "logo = ImageSource(\"" + logoPath.Text + "\", end=" + end + ", fps=FrameRate, pixel_type=\"RGB32\")\r\n"
				+ AVSFade("logo = logo.", "FadeIn0", fadeLogoIn.Value) + AVSFade("logo = logo.", "FadeOut0", fadeLogoOut.Value)
				+ "logo = " + before + "logo ++ BlankClip(logo, length=1)\r\n";
			// Buttons 2 and 4 measure x from the right edge, 3 and 4 measure y from the bottom;
			// otherwise the offsets are from the left and top.
			string x = posButton2.Checked || posButton4.Checked ? "Width-Width(logo)-" + logoX.Value : logoX.Value.ToString();
			string y = posButton3.Checked || posButton4.Checked ? "Height-Height(logo)-" + logoY.Value : logoY.Value.ToString();
			// The mask is the RGB32 image's alpha channel, and logoBar is a percentage, so 75
			// gives opacity 0.75.
			return logo + "Overlay(last, logo, x=" + x + ", y=" + y + ", mask=ShowAlpha(logo), opacity=" + AVSNumber(logoBar.Value / 100m) + ")\r\n";
		}

		#endregion
	}
}
