/*
 * Builds a borderless, topmost 320 by 80 window, centred on screen and kept off the taskbar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FormSplash
{
	/// <summary>
	/// Borderless splash that tells what PSPVC is doing (the code sets label1.Text).
	/// </summary>
	public class Form1 : Form
	{
		/// <summary>
		/// Public so other code can set the status text.
		/// </summary>
		public Label label1;
		
		public Form1()
		{
			InitializeComponent();
		}
		
		void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(320, 80);
			this.label1.TabIndex = 0;
			this.label1.Text = "Starting PSP Video Converter...";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Form1
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(320, 80);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Form1";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PSPVC";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
