using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using PSP;
using Xunit;

public class StartTests
{
	public StartTests()
	{
		Host.Reset();
	}

	[Fact]
	public void StartsAsTheReadmeDoesAndStandsBy()
	{
		using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Host.Bin, "PSPVC.exe") + "\"") { UseShellExecute = false }))
		{
			bool standingBy = Host.WaitFor(() => Host.Log().Contains("PSPVC standing by!"), 90);
			program.Kill();
			Assert.True(standingBy, Host.Log());
		}
	}

	[Fact]
	public void LoadsTheDefaultPresetDevicesAndLanguages()
	{
		MainForm form = Host.Start();
		try
		{
			Assert.Equal("PSP", form.Get<ComboBox>("deviceBox").Text);
			Assert.Equal("96", form.Get<ComboBox>("comboBox1").Text);
			Assert.Equal("44100", form.Get<ComboBox>("comboBox2").Text);
			Assert.Equal("PSPVC - Default Configuration", form.Get<ComboBox>("presetBox").Text);
			Assert.Contains("English", form.Get<ComboBox>("languageBox").Items.Cast<object>().Select(item => item.ToString()));
			Assert.Equal("480x272", form.Get<ComboBox>("resolutionBox").Items[1].ToString().Substring(0, 7));
		}
		finally
		{
			form.Quit();
		}
	}

	[Fact]
	public void FallsBackToVideoFolderAndCountsTheStartOnClose()
	{
		string setup = Path.Combine(Host.Bin, "tools", "setup.xml");
		var doc = new XmlDocument();
		doc.Load(setup);
		XmlNodeList sets = doc.GetElementsByTagName("set");
		sets[5].InnerText = "/no/such/folder";
		sets[11].InnerText = "1";
		doc.Save(setup);

		MainForm form = Host.Start();
		Assert.Equal(Host.Bin + @"\VIDEO", form.Get<TextBox>("folderPath").Text);
		form.Quit();

		doc.Load(setup);
		sets = doc.GetElementsByTagName("set");
		Assert.Equal("2", sets[11].InnerText);
		Assert.Equal(Host.Bin + @"\VIDEO", sets[5].InnerText);
	}

	// With updates on, the start reads the update site (here through a proxy on this machine): an installed codec pack
	// older than the listed one is replaced by the installer the site sends, run in tools (its version has a space)
	[Fact]
	public void InstallsTheNewerCodecPackTheUpdateSiteLists()
	{
		string setup = Path.Combine(Host.Bin, "tools", "setup.xml");
		var doc = new XmlDocument();
		doc.Load(setup);
		doc.GetElementsByTagName("set")[2].InnerText = "True";
		doc.Save(setup);
		string installer = Path.Combine(Host.Folder("update"), "cccp.exe");
		File.WriteAllText(installer + ".cs", "class Installer { static void Main() { System.IO.File.WriteAllText(\"installed\", \"\"); } }");
		Host.Run("mcs", "-out:\"" + installer + "\" \"" + installer + ".cs\"");
		var site = new System.Collections.Generic.Dictionary<string, byte[]> {
			["/update/update.xml"] = Encoding.UTF8.GetBytes("<update><version>3.91</version><version /><version /><version>2010-10-10 Beta</version></update>"),
			["/cccp.php"] = File.ReadAllBytes(installer) };
		var proxy = new HttpListener();
		proxy.Prefixes.Add("http://*:8407/");
		proxy.Start();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					HttpListenerContext request = proxy.GetContext();
					byte[] body;
					if (!site.TryGetValue(request.Request.Url.AbsolutePath, out body))
					{
						request.Response.StatusCode = 404;
						body = new byte[0];
					}
					request.Response.Close(body, false);
				}
			}
			catch (HttpListenerException)
			{
			}
		}) { IsBackground = true }.Start();
		IWebProxy direct = WebRequest.DefaultWebProxy;
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:8407/");
		Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Combined-Community-Codec-Pack").SetValue("Version", "2010-01-01");
		string installed = Path.Combine(Host.Bin, "tools", "installed");
		try
		{
			Host.Start().Quit();
			Assert.True(File.Exists(installed), Host.Log());
			Assert.Contains("CCCP installed successfully!", Host.Log());
		}
		finally
		{
			WebRequest.DefaultWebProxy = direct;
			proxy.Close();
			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Combined-Community-Codec-Pack");
			File.Delete(installed);
		}
	}
}
