/*
 * Fixed-size dialog where the Close button, Enter and Escape all click one button, which returns
 * OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Donate
{
	/// <summary>
	/// Asks for a donation when PSPVC closes (the code sets label1.Text).
	/// </summary>
	public class donation : Form
	{
		public Label label1;
		private Button closeButton;
		
		public donation()
		{
			InitializeComponent();
		}
		
		void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(336, 72);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			// 
			// closeButton
			// 
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.closeButton.Location = new System.Drawing.Point(273, 92);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(75, 23);
			this.closeButton.TabIndex = 1;
			this.closeButton.Text = "Close";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new System.EventHandler(this.CloseButtonClick);
			// 
			// donation
			// 
			this.AcceptButton = this.closeButton;
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(360, 127);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "donation";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PSP Video Converter";
			this.ResumeLayout(false);
		}
		
		void CloseButtonClick(object sender, EventArgs e)
		{
			// This also closes a modeless show, where the button's dialog result alone would not
			// close the form.
			this.Close();
		}
	}
}
