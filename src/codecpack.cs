/*
 * A fixed-size notice dialog: OK or Enter writes a marker file under the executable's tools folder
 * and closes it, while closing from the title bar writes nothing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CCCP
{
	/// <summary>
	/// Says the Combined Community Codec Pack is missing; its button leaves ":(" in tools\cpack.ind
	/// so that CheckCCCP only logs it from then on.
	/// </summary>
	public class codecpack : Form
	{
		private Label label1;
		private Button button1;
		
		public codecpack()
		{
			InitializeComponent();
		}
		
		void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(336, 72);
			this.label1.TabIndex = 0;
			this.label1.Text = "The Combined Community Codec Pack (CCCP) is not installed.\r\n\r\nPSPVC might not read every video without it.";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(273, 92);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.Button1Click);
			// 
			// codecpack
			// 
			this.AcceptButton = this.button1;
			this.ClientSize = new System.Drawing.Size(360, 127);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "codecpack";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CCCP not found";
			this.ResumeLayout(false);
		}
		
		void Button1Click(object sender, EventArgs e)
		{
			string cpack = Path.GetDirectoryName(Application.ExecutablePath) + "\\tools\\cpack.ind";
			// Write errors are swallowed so the dialog still closes.
			try { File.WriteAllText(cpack, ":("); } catch {}
			this.Close();
		}
	}
}
