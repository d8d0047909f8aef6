using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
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
}
