/*
 * Exercises the job queue of MainForm: jobs come from the -job switch, the open dialog, a saved
 * XML list or a whole folder, and are edited, deleted, saved, run in order, stopped after the
 * current one or joined into one file. Sources sit in one temp folder and outputs in a separate
 * one, since the output files take the job titles, which match the source names a and b.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PSP;
using Xunit;

public class QueueTests
{
	readonly string folder, output, a, b;

	public QueueTests()
	{
		Host.Reset();
		folder = Host.Folder("queue");
		output = Host.Folder("queue-out");
		a = Host.Clip(Path.Combine(folder, "a.mp4"), 2);
		b = Host.Clip(Path.Combine(folder, "b.mp4"), 2);
	}

	// a queued from the command line, b chosen in the open dialog and added with the job button
	MainForm QueueBoth()
	{
		MainForm form = Host.Start("-i", a, "-o", output, "-job", "1");
		// ChooseFiles must come before Button1Click: Call blocks until the dialog closes, and the
		// timer it arms fills in and confirms the dialog from inside the dialog's own loop.
		Host.ChooseFiles(b);
		form.Call("Button1Click");
		form.Call("ButtonJobClick");
		return form;
	}

	static string Jobs(MainForm form)
	{
		return string.Join(",", form.Get<ComboBox>("jobBox").Items.Cast<object>()) + " / " + form.Get<Label>("batchjobs").Text;
	}

	static void Run(MainForm form)
	{
		form.Call("Button3Click");
		Assert.True(Host.WaitFor(() => Host.Log().Contains("Conversion started"), 30), Host.Log());
		// Finished means not running, Convert enabled again and the cancel button hidden; two jobs
		// get up to four minutes.
		Assert.True(Host.WaitFor(() => Host.Do(() => !form.isRunning && form.Get<Button>("button3").Enabled && !form.Get<Button>("button2").Visible), 240), Host.Log());
	}

	string Probe(string title)
	{
		return Host.Probe(Path.Combine(output, title + ".mp4"));
	}

	[Fact]
	public void AddsLoadsUpdatesDeletesAndClearsJobs()
	{
		MainForm form = QueueBoth();
		try
		{
			Assert.Equal("1) a,2) b / Queue » Jobs: 2", Jobs(form));
			Host.Do(() => form.Get<ComboBox>("jobBox").SelectedIndex = 0);
			Assert.Equal(a, form.Get<TextBox>("textBox1").Text);
			Host.Do(() => form.Get<TextBox>("titleBox").Text = "first");
			form.Call("UpdateButtonClick");
			Assert.Equal("1) first,2) b / Queue » Jobs: 2", Jobs(form));
			// Each jobList entry is a string of fields split by '|', the source path first and the
			// title second.
			Assert.StartsWith(a + "|first|", (string)form.jobList[0]);
			// Deleting the selected first job loads the next one, b, into the form.
			form.Call("DeleteButtonClick");
			Assert.Equal("1) b / Queue » Jobs: 1", Jobs(form));
			Assert.Equal("b", form.Get<TextBox>("titleBox").Text);
			form.Call("TrashButtonClick");
			Assert.Equal(" / Queue » Jobs: 0", Jobs(form));
			Assert.False(form.Get<Button>("trashButton").Enabled);
			Assert.False(form.Get<CheckBox>("joinBox").Enabled);
		}
		finally
		{
			form.Quit();
		}
	}

	[Fact]
	public void SavesReloadsAndRunsTheJobsInOrderWithTheUpdatedSetting()
	{
		string xml = Path.Combine(folder, "jobs.xml");
		MainForm form = QueueBoth();
		Host.Do(() => form.Get<ComboBox>("jobBox").SelectedIndex = 1);
		Host.Do(() => form.Get<ComboBox>("resolutionBox").SelectedIndex = 2);
		form.Call("UpdateButtonClick");
		// The same file saves the list and, after the queue is emptied, loads it back through the
		// open dialog.
		Host.ChooseFiles(xml);
		form.Call("SaveJobsClick");
		form.Call("TrashButtonClick");
		Host.ChooseFiles(xml);
		form.Call("Button1Click");
		Assert.Equal(2, form.jobList.Count);
		Run(form);
		form.Quit();
		Assert.Equal(2, new XmlDocument { InnerXml = File.ReadAllText(xml) }.GetElementsByTagName("job").Count);
		Assert.Contains("h264|codec_type=video|width=364|height=272", Probe("a"));
		// Only b was updated with resolution index 2, so its size differs from a's 364x272.
		Assert.Contains("h264|codec_type=video|width=368|height=208", Probe("b"));
		string log = Host.Log();
		// IndexOf with a start index finds b being loaded after conversion began, and the next-job
		// message must come before that.
		Assert.True(log.IndexOf("Preparing for next job") < log.IndexOf("New file selected: " + b, log.IndexOf("Conversion started")), log);
	}

	[Fact]
	public void AnsweringNoStopsAfterTheCurrentJob()
	{
		MainForm form = QueueBoth();
		form.Call("Button3Click");
		Assert.True(Host.WaitFor(() => Host.Log().Contains("Converting Video!"), 60), Host.Log());
		// No is the answer to the question Button2Click raises while a is converting.
		Host.Answer = DialogResult.No;
		form.Call("Button2Click");
		Assert.True(Host.WaitFor(() => !form.isRunning && !form.Get<Button>("button2").Visible, 240), Host.Log());
		form.Quit();
		Assert.Contains("width=364|height=272", Probe("a"));
		Assert.False(File.Exists(Path.Combine(output, "b.mp4")));
		Assert.DoesNotContain("Preparing for next job", Host.Log());
	}

	[Fact]
	public void JoinsTheJobsIntoOneMp4()
	{
		MainForm form = QueueBoth();
		Host.Do(() => form.Get<CheckBox>("joinBox").Checked = true);
		Run(form);
		form.Quit();
		Assert.Equal(new[] { "a.jpg", "a.mp4" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(f => f));
		string probe = Probe("a");
		Assert.Contains("codec_name=h264", probe);
		// The compact output ends with the format line, so the text after the last '=' is the
		// duration: two 2-second clips give about 4.
		Assert.InRange(double.Parse(probe.Split('=').Last(), System.Globalization.CultureInfo.InvariantCulture), 3.9, 4.3);
		Assert.Contains("Files merged successfully!", Host.Log());
	}

	[Fact]
	public void QueuesEveryVideoOfTheFolderOrOfTheChoice()
	{
		File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a video");
		string setup = Path.Combine(Host.Bin, "tools", "setup.xml");
		var doc = new XmlDocument();
		doc.Load(setup);
		// The fifth set of setup.xml is pointed at the source folder, which also holds a non-video
		// file that must not be queued.
		doc.GetElementsByTagName("set")[4].InnerText = folder;
		doc.Save(setup);
		MainForm form = Host.Start("-o", output);
		try
		{
			Host.Do(() => form.Get<CheckBox>("allFiles").Checked = true);
			// Sorted, since the order of a folder listing is not fixed.
			Assert.Equal(new[] { a, b }, form.jobList.Cast<string>().Select(job => job.Split('|')[0]).OrderBy(f => f));
			form.Call("TrashButtonClick");
			Host.ChooseFiles(b, a);
			form.Call("Button1Click");
			// Files chosen together are queued in the order given, b before a.
			Assert.Equal("1) b,2) a / Queue » Jobs: 2", Jobs(form));
		}
		finally
		{
			form.Quit();
		}
	}

	[Fact]
	public void QueuesAndStartsFromTheCommandLine()
	{
		MainForm form = Host.Start("-i", a, "-t", "cli", "-o", output, "-job", "1", "-start", "1");
		Assert.True(Host.WaitFor(() => Host.Log().Contains("Conversion started"), 30), Host.Log());
		Assert.True(Host.WaitFor(() => !form.isRunning && !form.Get<Button>("button2").Visible, 240), Host.Log());
		Assert.Equal("1) cli / Queue » Jobs: 1", Jobs(form));
		form.Quit();
		Assert.Contains("width=364|height=272", Probe("cli"));
	}

	[Fact]
	public void QueuesNothingWithoutASourceOrAConsentAndReloadsOnlyExistingSources()
	{
		string xml = Path.Combine(folder, "jobs.xml");
		MainForm form = Host.Start("-o", output);
		try
		{
			// With no source chosen the job button adds nothing.
			form.Call("ButtonJobClick");
			Assert.Empty(form.jobList);
			// An existing b.mp4 in the output folder makes queuing b ask to replace it, and Host
			// answers No.
			File.Copy(a, Path.Combine(output, "b.mp4"));
			Host.Answer = DialogResult.No;
			Host.ChooseFiles(a, b);
			form.Call("Button1Click");
			form.Call("ButtonJobClick");
			Assert.Equal(2, form.jobList.Count);
			Assert.Contains("b.mp4 already exists. Replace it?", Host.Messages);
			Host.ChooseFiles(xml);
			form.Call("SaveJobsClick");
			File.Delete(a);
			Host.ChooseFiles(xml);
			form.Call("Button1Click");
			// The reload skips the job whose source a was deleted, leaving only b.
			Assert.Equal(new[] { "b" }, form.Get<ComboBox>("jobBox").Items.Cast<string>());
		}
		finally
		{
			form.Quit();
		}
	}
}
