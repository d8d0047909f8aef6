/*
 * Handles two form events: the subtitle checkbox enables or disables the subtitle controls
 * together, and the job button confirms overwriting an existing output file before queuing a job.
 */
using System;
using System.IO;
using System.Media;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Xsl;

using System.Management;
using System.Security.Principal;


using Microsoft.DirectX.AudioVideoPlayback;
namespace PSP
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		void SubcheckBoxCheckedChanged(object sender, EventArgs e)
		{
			if (subcheckBox.Checked) {
				fontButton.Enabled = true;
				charSpaceUpDown.Enabled = true;
				fontColorBox.Enabled = true;
				outlineColorBox.Enabled = true;
				subtitleDefault.Enabled = true;
				// The custom position control is usable only while the default subtitle position
				// is unchecked.
				customSubPos.Enabled = (subtitleDefault.Checked ? false : true);
				subBox.Enabled = true;
				vobsubBox.Enabled = true;
			} else {
				fontButton.Enabled = false;
				charSpaceUpDown.Enabled = false;
				fontColorBox.Enabled = false;
				outlineColorBox.Enabled = false;
				subtitleDefault.Enabled = false;
				customSubPos.Enabled = false;
				subBox.Enabled = false;
				vobsubBox.Enabled = false;
			}
			// Unchecking then rechecking raises vobsubBox's CheckedChanged event twice and leaves
			// it checked.
			if(vobsubBox.Checked){
				vobsubBox.Checked = false;
				vobsubBox.Checked = true;
			}
		}
		
		
		void ButtonJobClick(object sender, EventArgs e)
		{
			// Nothing is queued while textBox1 is empty.
			if(textBox1.Text.Length<=0)
				return;
			// The output path is folderPath, a backslash, titleBox and ".mp4"; answering No
			// cancels the job.
			if (File.Exists(folderPath.Text + "\\" + titleBox.Text + ".mp4")) {
			if (MessageBox.Show(languageMsg("file_exists").Replace("[file]",titleBox.Text + ".mp4"), "Replace?", MessageBoxButtons.YesNo) == DialogResult.No) {
					return;
				}
			}
			AddJobToQue(true);
		}

		
	}
}
