using System;
using System.Drawing;
using System.Windows.Forms;

namespace videoPlay
{
	/// <summary>
	/// Full-size preview: the main form keeps one instance and draws the video into videoPanel.
	/// </summary>
	public class videoForm : Form
	{
		public Panel videoPanel;
		
		public videoForm()
		{
			InitializeComponent();
		}
		
		void InitializeComponent()
		{
			this.videoPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// videoPanel
			// 
			this.videoPanel.BackColor = System.Drawing.Color.Black;
			this.videoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.videoPanel.Location = new System.Drawing.Point(0, 0);
			this.videoPanel.Name = "videoPanel";
			this.videoPanel.Size = new System.Drawing.Size(480, 272);
			this.videoPanel.TabIndex = 0;
			// 
			// videoForm
			// 
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(480, 272);
			this.Controls.Add(this.videoPanel);
			this.MaximizeBox = false;
			this.Name = "videoForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PSPVC - Preview";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VideoFormFormClosing);
			this.ResumeLayout(false);
		}
		
		// The main form keeps this window: closing it by hand only hides it.
		void VideoFormFormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				this.Hide();
			}
		}
	}
}
