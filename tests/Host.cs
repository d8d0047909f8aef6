using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PSP;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Hosts MainForm on one UI thread the way Program.Main does, answers the program's message boxes,
// and makes the test clips with Debian's ffmpeg. The program's folder (destination) is bin/, beside this exe.
static class Host
{
	public static readonly string Bin = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
	public static readonly List<string> Messages = new List<string>();
	public static DialogResult Answer = DialogResult.Yes;
	static readonly Control ui;

	/// <summary>
	/// A UI thread of its own runs the message loop. The created Control gives Invoke a handle to
	/// marshal through.
	/// </summary>
	static Host()
	{
		Control created = null;
		var ready = new ManualResetEventSlim();
		var thread = new Thread(() =>
		{
			created = new Control();
			created.CreateControl();
			var watcher = new System.Windows.Forms.Timer { Interval = 100 };
			// The timer runs on the UI thread and keeps ticking inside a modal message box's loop,
			// which is how open boxes get answered.
			watcher.Tick += (s, e) => AnswerMessageBoxes();
			watcher.Start();
			ready.Set();
			Application.Run();
		});
		// Windows Forms needs an STA thread. As a background thread it does not keep the test run
		// alive.
		thread.SetApartmentState(ApartmentState.STA);
		thread.IsBackground = true;
		thread.Start();
		// Waiting here keeps ui from being read before the control exists.
		ready.Wait();
		ui = created;
	}

	static void AnswerMessageBoxes()
	{
		// ToArray is needed because setting DialogResult closes the box and changes OpenForms
		// while it is being walked. Boxes whose text is in Held are left open.
		foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && !Held.Contains((string)Field(f, "msgbox_text"))).ToArray())
		{
			Messages.Add((string)Field(box, "msgbox_text"));
			box.DialogResult = (MessageBoxButtons)Field(box, "msgbox_buttons") == MessageBoxButtons.OK ? DialogResult.OK : Answer;
		}
	}

	public static object Field(object target, string name)
	{
		// A wrong name gives a null FieldInfo and so a NullReferenceException.
		return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
	}

	public static T Do<T>(Func<T> action)
	{
		return (T)ui.Invoke(action);
	}

	public static void Do(Action action)
	{
		ui.Invoke(action);
	}

	// A control or field of the form, read on the UI thread
	public static T Get<T>(this MainForm form, string name)
	{
		return Do(() => (T)Field(form, name));
	}

	// Runs a method or handler of the form on the UI thread
	public static void Call(this MainForm form, string name, params object[] args)
	{
		MethodInfo method = typeof(MainForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
		// A two-parameter handler called without arguments gets (null, EventArgs.Empty), like a
		// click.
		Do(() => method.Invoke(form, method.GetParameters().Length == 2 && args.Length == 0 ? new object[] { null, EventArgs.Empty } : args));
	}

	// The shipped settings, a fresh log and no answers given yet
	public static void Reset()
	{
		File.Copy(Path.Combine(Bin, "..", "data", "tools", "setup.xml"), Path.Combine(Bin, "tools", "setup.xml"), true);
		File.WriteAllText(Path.Combine(Bin, "tools", "cpack.ind"), ":)");
		File.Delete(Path.Combine(Bin, "PSPVC.log"));
		Messages.Clear();
		Answer = DialogResult.Yes;
	}

	// The form as Program.Main makes it, with these command-line switches
	public static MainForm Start(params string[] args)
	{
		return Do(() =>
		{
			var form = new MainForm();
			// The program name comes first, as in the array Program.Main passes on.
			form.commandLine = new[] { "PSPVC.exe" }.Concat(args).ToArray();
			form.Show();
			form.CLIargs();
			return form;
		});
	}

	public static void Quit(this MainForm form)
	{
		Do(() => { form.Close(); form.Dispose(); });
	}

	public static bool WaitFor(Func<bool> condition, int seconds)
	{
		var clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds)
		{
			if (condition())
				return true;
			Thread.Sleep(250);
		}
		// A last check after the deadline counts a condition that became true during the final
		// sleep.
		return condition();
	}

	public static string Log()
	{
		string log = Path.Combine(Bin, "PSPVC.log");
		return File.Exists(log) ? File.ReadAllText(log) : "";
	}

	// A new empty folder for a test's own files
	public static string Folder(string name)
	{
		string folder = Path.Combine(Path.GetTempPath(), "pspvc-tests", name);
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
		Directory.CreateDirectory(folder);
		return folder;
	}

	// A test clip made with ffmpeg: a moving test picture with a tone (or only the picture)
	public static string Clip(string path, double seconds = 3, string size = "320x240", bool sound = true, int rate = 25)
	{
		string audio = sound ? " -f lavfi -i sine=frequency=440:sample_rate=44100 -c:a aac" : "";
		Run("ffmpeg", "-loglevel error -y -f lavfi -i testsrc=size=" + size + ":rate=" + rate + audio + " -t " + seconds + " -pix_fmt yuv420p \"" + path + "\"");
		return path;
	}

	public static string Run(string program, string arguments)
	{
		var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
		using (Process process = Process.Start(info))
		{
			string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	// Width, height, duration and codecs of a media file, from ffprobe
	public static string Probe(string path)
	{
		return Run("ffprobe", "-v error -show_entries stream=codec_type,codec_name,width,height:format=duration -of compact \"" + path + "\"");
	}

	// Message boxes with these texts are left open for the test (OpenForm finds them)
	public static readonly List<string> Held = new List<string>();

	// The first open form of this type name (the program's small forms, message boxes, Mono's dialog forms), or null
	public static Form OpenForm(string typeName)
	{
		return Do(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible));
	}

	// Answers the next file dialog the program opens (Mono's FileDialog shows a form of its own) with these files
	public static void ChooseFiles(params string[] paths)
	{
		Func<object, string, object> field = (target, name) => typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		Do(() =>
		{
			var watcher = new System.Windows.Forms.Timer { Interval = 100 };
			watcher.Tick += (s, e) =>
			{
				FileDialog dialog = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "DialogForm").Select(f => Field(f, "owner") as FileDialog).FirstOrDefault(d => d != null);
				if (dialog == null)
					return;
				// The timer is disposed before the click, so it answers only one dialog.
				watcher.Dispose();
				((ComboBox)field(dialog, "fileNameComboBox")).Text = paths.Length == 1 ? paths[0] : "\"" + string.Join("\" \"", paths) + "\"";
				((Button)field(dialog, "openSaveButton")).PerformClick();
			};
			watcher.Start();
		});
	}
}
