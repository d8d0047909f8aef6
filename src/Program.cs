using System;
using System.Windows.Forms;

namespace PSP
{
	/// <summary>
	/// Class with program entry point.
	/// </summary>
	internal sealed class Program
	{
		/// <summary>
		/// Program entry point.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			MainForm form = new MainForm();
			form.Show();
			form.CLIargs();
			if (!form.IsDisposed) // an invalid command line has closed it
				Application.Run(form);
		}
	}
}
