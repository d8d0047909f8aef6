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
			string job = string.Join("|", Array.ConvertAll(fields, field => field.ToString()));
			if (add)
			{
				jobList.Add(job);
				jobBox.Items.Add(jobList.Count + ") " + titleBox.Text);
				total_duration += full_duration;
				PSPVCLog("Added job to batch-list: " + titleBox.Text + "\r\n");
			}
			else
			{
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
			saveFileDialog1.FileName = null;
			if (saveFileDialog1.ShowDialog() != DialogResult.OK)
				return;
			StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<jobs>\r\n");
			foreach (string job in jobList)
			{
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
			if (isMPEG)
				avs = "LoadPlugin(\"" + destination + "\\tools\\DGIndex\\DGDecode.dll\")\r\nMPEG2Source(\"" + Regex.Replace(textBox1.Text.ToLower(), "\\..{2,4}$", "") + ".d2v\")\r\n";
			else
				avs = "DirectShowSource(\"" + textBox1.Text + "\", audio=false)\r\n";

			string resX = customResX.Text, resY = customResY.Text;
			if (resX.Length == 0 || resY.Length == 0)
			{
				string[] res = resolutionBox.Text.Substring(0, 7).Split('x');
				resX = res[0];
				resY = res[1];
			}
			string resizer = resizeBox.Text + "Resize(";

			string encode = avs;
			if (trimInfo[0] > -1 && trimInfo[1] > -1)
				encode += "Trim(" + trimInfo[0] + "," + trimInfo[1] + ")\r\n";
			if (padBox.Checked)
			{
				encode += resizer + (int.Parse(resX) - padLeft.Value - padRight.Value) + "," + (int.Parse(resY) - padUp.Value - padDown.Value) + ")\r\n";
				encode += "AddBorders(" + padLeft.Value + "," + padUp.Value + "," + padRight.Value + "," + padDown.Value + "," + padHexBox.Text.Replace("#", "$") + ")\r\n";
			}
			else
				encode += resizer + resX + "," + resY + ")\r\n";

			File.WriteAllText(destination + @"\tools\temp\encode.avs", encode, Encoding.Default);
			File.WriteAllText(destination + @"\tools\temp\preview.avs", avs + resizer + "214,122)\r\n", Encoding.Default);
			File.WriteAllText(destination + @"\tools\temp\preview_full.avs", avs + resizer + resX + "," + resY + ")\r\n", Encoding.Default);
			source = destination + @"\tools\temp\encode.avs";
			use_avisynth = true;
		}

		#endregion
	}
}
