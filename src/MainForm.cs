/*
 * Builds the main window. The constructor runs the whole startup sequence around
 * InitializeComponent, and the remaining handlers feed video paths into textBox1. Startup loads
 * settings by position from tools\setup.xml, reads CPU instruction sets from a text report, and
 * checks the Windows build and DirectX. It then adjusts a DVD tool's registry values and, when no
 * server process is running, checks online versions and downloads engine updates. Every way of
 * picking input (drag and drop, file dialog, whole-folder mode) ends by assigning textBox1.Text.
 * Its TextChanged handler resets per-file state, imports .xml job lists and analyses the file.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Threading;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Reflection;
using videoPlay;
using Microsoft.DirectX;
using Microsoft.DirectX.AudioVideoPlayback;
using System.Management;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Microsoft.Win32;
using FormSplash;

namespace PSP
{
	public partial class MainForm : Form
    {
		#region public variables
		
		public String dvddecrypter = "";
		/// <summary>
		/// The bracketed placeholders are meant to be replaced with live values when the status is
		/// shown.
		/// </summary>
		public String statsVideo = "Status: pass [pass1] of [pass2], ETA [time]";
		public string statsAudio = "Status: converting audio, please wait...";
        public string statsPlay = "Status: click X to play video";
        public string statsStop = "Status: playing... [time] (Click \"TRIANGLE\" to stop)";
        public string statsShutdwn = "";
        public string tempfolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+@"\PSPVC";
        public string query_path = "";
        /// <summary>
        /// Compared with the first version entry of the online update list; any difference offers
        /// an update.
        /// </summary>
        public string curr_version = "3.91";
        public Byte[] data = new Byte[0];
        public int size = 1024;
        public StringBuilder sb = new StringBuilder();
        public WebClient client = new WebClient();
        public WebClient version = new WebClient();
        /// <summary>
        /// destination comes from the executable's path and destination_folder from the executing
        /// assembly's location. The tools, language, DVD and VIDEO paths in this file are all built
        /// on destination.
        /// </summary>
        public string destination = Path.GetDirectoryName(Application.ExecutablePath);
		public string ffmpeg = @"ffmpeg.exe";
        public string outputFolder = ""; 
        public string selectedServerPath = "";
        public int nr_pass = 1;
		public int current_pass = 1;
		public int[] trimInfo = new int[3];
		public int[] logoInfo = new int[2];
		public string cpu_type = "";
        private int shutcount = 30;
        public string videoMap = "0:0";
        public string audioMap = "1:0";
        public bool checkSnd=true;
        public bool checkUpd=true;
        /// <summary>
        /// Holds the raw job strings from an imported job list. They are added together with jobBox
        /// items, so both share the same indexes.
        /// </summary>
        public ArrayList jobList = new ArrayList();
        public string ServerAVC="";
        public string ServerIP="";
        public string is_running = "PSPVC is already running!";
        public string PSPVC_language = "English.xml";
        public string ffmpeg_version = "";
        public string avisynth_version = "";        
        public bool limited = true;
        private string remember_video_folder ="";
        /// <summary>
        /// Index 0 holds the program path, which is why CLIargs starts reading at index 1.
        /// </summary>
        public string[] commandLine = Environment.GetCommandLineArgs();
        public string repairedFile = "";
        public string keyint_min = "";
        public string previewVideoW = "";
        public string previewVideoH = "";
        private videoForm goFullScr = new videoForm();
        private bool upload_status = true;
        public string video_source_path = "";
        public string trimTime="";
        private string vollabel = "";
        private Form1 splash = new Form1();
        private string clFile = "cl.inf";
        private string waitForMe = "";
        public string blutt = "";
        public string destination_folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public String warn_force = "Force-mode Enabled!";
        public String warn_force_off = "(Force Off!)";
        public String warn_force_on = "(Force On!)";
        /// <summary>
        /// All of these start as false. TextChanged resets the per-file ones for each new input.
        /// </summary>
        public bool interNetConnection, checkFldr, isRunning, audio_converted, audio_extracted, audio_load, videoError, previewActive, playVideoFile, GoPreviewVideo, isSize, isMPEG, use_avisynth, avisynth_state, isMuxed, AC3Exist, isSubtitleExtracted, isDemuxing, screenshotMade, noAudio, loadMPEG, download_batch, download_batch_done, download_error, job_selected, selected_from_queue, newJobSelected, StopAfterCurrentConversion, preview_status, closeMe, waitStart, serverActive;
        public int timesUsed, selectedServer, SelectedAudioLanguage, SelectedSubtitlesLanguage, duration, full_duration, total_duration, video_width, video_height, multiple_select, audio_error, error_attempt, prev_frame, next_in_line, tries, download_nr, DownloadPresetIndex, PSPVCStatus, maq_nr, valueX, valueY;
        public decimal video_fps;
        public double trimTimePos, previewDuration, change_pos;
        public string ffmpeg_cmd = "", source = "", videoDelay = "0", picname = "", audioFilename = "";
        public string[] download_task = new string[0];
        public MatchCollection audio_maps;
        public Video video;
        public PerformanceCounter cpuCounter;
        #endregion

        #region construct

        /// <summary>
        /// Most startup work runs before InitializeComponent. Results are kept in fields and only
        /// applied to controls once the designer code has created them.
        /// </summary>
        public MainForm()
		{
            toolToggle();
            #region cpu_type
            cpuStats();
            #endregion
            PSPVCLog("Starting PSPVC...\r\n");
            #region check_settings
            // setup.xml is read by position: the n-th set element is a fixed setting, from sound
            // at 0 to subtitle language at 10 and use count at 11. Reordering the elements changes
            // which value lands where. A missing file or a non-numeric entry throws out of the
            // constructor.
            XmlDocument doc = new XmlDocument();
            doc.Load(destination+@"\tools\setup.xml");
            XmlNodeList nodelist = doc.GetElementsByTagName("set");
            timesUsed = int.Parse(nodelist[11].InnerText.Trim());
            timesUsed++;
            checkSnd = System.Convert.ToBoolean(nodelist[0].InnerText.Trim()); 
            checkFldr = System.Convert.ToBoolean(nodelist[1].InnerText.Trim());
            checkUpd = System.Convert.ToBoolean(nodelist[2].InnerText.Trim());
            PSPVC_language = nodelist[3].InnerText.Trim();
            remember_video_folder = nodelist[4].InnerText.Trim();            
            outputFolder = nodelist[5].InnerText.Trim();  
            selectedServer = Convert.ToInt32 (nodelist[6].InnerText.Trim());
            ffmpeg_version = nodelist[7].InnerText.Trim();
            avisynth_version = nodelist[8].InnerText.Trim();
            SelectedAudioLanguage = int.Parse(nodelist[9].InnerText.Trim());
            SelectedSubtitlesLanguage = int.Parse(nodelist[10].InnerText.Trim());
            // A saved output folder that no longer exists falls back to VIDEO under the program
            // folder.
            if (Directory.Exists (outputFolder)==false)
            {
                outputFolder = destination + @"\VIDEO";
            }
            doc = null;
            nodelist = null;
            if (remember_video_folder=="")
            {
                remember_video_folder = destination;
            }
            PSPVCLog("Settings loaded...\r\n");
            #endregion
            // This splash window stays up through the slow checks below and is hidden near the end
            // of the constructor.
            Form1 frm = new Form1();
            frm.Show();
            frm.Update();
            #region cpu_type_autodetect
            //===============================================================
            //======================= Auto-detect cpu type ==================
            //===============================================================
            if (!File.Exists(destination + @"\tools\cpuz\cpu.txt"))
            {
                // With no cached report, the CPU tool is started to write cpu.txt, and the
                // constructor pauses 800 ms before opening it.
                startConvert(true, @"cpuz.exe -txt=cpu", destination + @"\tools\cpuz");
                Thread.Sleep(800);
            }
            // FileShare.ReadWrite lets the report be read even while another process still has it
            // open.
            FileStream fs = new FileStream(destination + @"\tools\cpuz\cpu.txt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader sr = new StreamReader(fs);
            string str = sr.ReadToEnd();
            sr.Close();
            fs.Close();
            fs.Dispose();
            fs = null;
            // Captures the rest of the line that follows the Instructions sets label.
            Match m = Regex.Match(str, @"(?<=Instructions sets)\s+([^\r\n]+)");
            str = null;
            string sse = Regex.Replace(m.Value.Trim(), @"\s+", "");
            string[] array = sse.Split(',');
            // The list is searched from its end, so the last of SSE3, SSE2 or SSE listed wins. For
            // example, MMX, SSE, SSE2, SSE3 reverses to SSE3,SSE2,SSE,MMX and yields SSE3. An
            // entry such as SSE4.1 equals none of the three and is passed over.
            Array.Reverse(array);
            foreach (string i in array)
            {
                if (i == "SSE3")
                {
                    cpu_type = "SSE3";
                    break;
                }
                else if (i == "SSE2")
                {
                    cpu_type = "SSE2";
                    break;
                }
                else if (i == "SSE")
                {
                    cpu_type = "SSE";
                    break;
                }
            }
            // No match stores S, and plain SSE is stored as an empty string; SSE2 and SSE3 keep
            // their names.
            if (cpu_type == "")
            {
                cpu_type = "S";
            }
            if (cpu_type == "SSE")
            {
                cpu_type = "";
            }
            #endregion
            #region is_wnd7_old
            //===============================================================
            //======================= is windows 7 build old? ==================
            //===============================================================
            OperatingSystem os = Environment.OSVersion;
            Version vs = os.Version;
            //========== major version is 6 and minor is 1 ==========
            //========== windows 7 build is below 7600 ==============
            Int32 major = vs.Major;
            Int32 minor = vs.Minor;
            try
            {
                RegistryKey rk = Registry.LocalMachine;
                rk = rk.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                object val = rk.GetValue("CurrentBuild");
                int build = Int32.Parse(val.ToString());
                // Major 6, minor 1 is Windows 7; a build below 7600 only produces a log warning. A
                // missing key or unreadable build number is swallowed by the empty catch.
                if (major == 6 && minor == 1 
                    && build < 7600)
                {
                    PSPVCLog("Your Windows 7 build ("+val.ToString()+") is old, please update to the most recent build if you're having problems!\r\n");
                }
            }
            catch { }
            #endregion
            #region directx_check
            //===============================================================
            //========================= Check DirectX =======================
            //===============================================================
            String path = @"\Microsoft.NET\DirectX for Managed Code\1.0.2902.0\Microsoft.DirectX.AudioVideoPlayback.dll";
            // Looks for the managed DirectX playback assembly under the machine's windir. If it is
            // missing, the program kills its own process after the prompt, whether or not the
            // updater was launched.
            if (!File.Exists(Environment.GetEnvironmentVariable("windir", EnvironmentVariableTarget.Machine) + path))
            {
                PSPVCLog("DirectX update required!\r\n");
                frm.label1.Text = languageMsg("splash_dx");
                if (MessageBox.Show(languageMsg("splash_dx_info"), "DirectX Update Required!", 
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    PSPVCLog("Updating DirectX...\r\n");
                    Process.Start(destination + @"\tools\DirectX Update (Required!).exe");
                }
                frm.Hide();
				Process.GetCurrentProcess().Kill();
            }
            #endregion
            #region DVDDecrypter_install
            //===============================================================
            //=============== Install DVDDecrypter settings =================
            //===============================================================
            try
            {
                RegistryKey regkey = Registry.CurrentUser;
                // Opened writable so the values below can be set. If the key does not exist,
                // OpenSubKey returns null and GetValue throws into the empty catch. Then none of
                // these values are written and no DVD folder is created.
                regkey = regkey.OpenSubKey(@"Software\DVD Decrypter", true);
                object regvalue = regkey.GetValue("InstallDirectory");
                dvddecrypter = regvalue.ToString();

                // Turns off the tool's cancel prompt, sounds, update check and log window. The
                // numeric values are written exactly as given.
                regkey.SetValue("EVENTS_AskDoYouReallyWantToCancel", 0);
                regkey.SetValue("SOUNDS_PlaySuccessSound", 0);
                regkey.SetValue("SOUNDS_PlayErrorSound", 0);
                regkey.SetValue("EVENTS_CheckForProgramUpdate", 0);
                regkey.SetValue("EVENTS_DeleteIncompleteFiles", 2);
                regkey.SetValue("LogWindowOpen", 0);
                regkey.Close();

                // The DVD folder is created only when an install path longer than five characters
                // was read.
                if (dvddecrypter.Length > 5 && !Directory.Exists(destination + @"\DVD"))
                {
                    Directory.CreateDirectory(destination + @"\DVD");
                }
            }
            catch { }
            #endregion
            #region check_if_server_running
            //======================== Check if SERVER is running ===============
            Process[] servers = Process.GetProcessesByName(@"PSPVC (Server)");
            #endregion
            // If any process with that name is running, the whole online section is skipped.
            // interNetConnection then stays false, so no update prompt or news page appears.
            if (servers.Length <= 0)
            {
            #region check_internet
            XmlNodeList versionList = null;
            //===============================================================
            //====================== Check for Internet connection ==========
            //===============================================================
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops the loader from fetching external DTDs or entities.
                xmlDoc.XmlResolver = null;
                WebRequest webrqst = WebRequest.Create("http://converter-updates.example/update/update.xml");
                // The 3000 ms timeout keeps a missing connection from stalling startup for long.
                webrqst.Timeout = 3000;
                xmlDoc.Load(webrqst.GetResponse().GetResponseStream());

                #region check_for_update
                //===============================================================
                //===============================================================
                //===============================================================
                //================== Check for PSPVC updates ====================
                //===============================================================
                versionList = xmlDoc.GetElementsByTagName("version"); //== 4 - if ok
                // Fewer than four version entries counts as no connection, because entries 0 to 3
                // are all read later.
                if (versionList.Count < 4)
                {
                    interNetConnection = false;
                    PSPVCLog("No internet connection found!\r\n");
                }
                else
                {
                    interNetConnection = true;
                    PSPVCLog("Internet connection found\r\n");
                }
            }
            catch
            {
                PSPVCLog("No internet connection available!\r\n");
                interNetConnection = false;
            }
            #endregion
            try
            {
                // If the request failed, versionList is still null; this throws into the empty
                // catch and the prompt is skipped. The site is opened and the process killed only
                // when the user answers Yes.
                if (curr_version != versionList[0].InnerText && MessageBox.Show(
                    languageMsg("splash_new").Replace("[new]", versionList[0].InnerText),
                    "PSPVC Update!", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    try
                    {
                        System.Diagnostics.Process.Start("http://converter-updates.example/");
                        Thread.Sleep(600);
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                        return;
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // Process.Start raises Win32Exception when the address cannot be opened;
                        // the program keeps running after the message.
                        MessageBox.Show(languageMsg("con_err"));
                    }
                }
            }
            catch
            {
            }
            #endregion
            #region check_other_update
            //===============================================================
            //===============================================================
            //===============================================================
            //=================== Check for OTHER updates ===================
            //===============================================================
            if (checkUpd == true && interNetConnection == true)
            {
                frm.label1.Text = languageMsg("splash_engine");
                WebClient setupClient = new WebClient();
                try
                {
                    // A one-off request whose result and failure are both ignored.
                    setupClient.DownloadString("http://converter-updates.example/update/activeusers.php?status=on");
                }
                catch
                {
                }
                // Each engine is compared with its own entry: 1 for ffmpeg, 2 for AviSynth, 3 for
                // the codec pack. The stored version changes only after its download succeeds, so
                // a failed download is tried again on the next start.
                if (ffmpeg_version != versionList[1].InnerText.Trim())
                {
                    try
                    {
                        PSPVCLog("New FFmpeg version found, updating...\r\n");
                        frm.label1.Text = languageMsg("splash_ffmpeg");
                        frm.Update();
                        setupClient.DownloadFile("http://converter-updates.example/update/ffmpeg.exe", destination + @"\tools\ffmpeg\ffmpeg.exe");
                        ffmpeg_version = versionList[1].InnerText.Trim();
                    }
                    catch
                    {
                    }
                }
                if (avisynth_version != versionList[2].InnerText.Trim())
                {
                    try
                    {
                        PSPVCLog("New AviSynth version found, updating...\r\n");
                        frm.label1.Text = languageMsg("splash_avisynth");
                        frm.Update();
                        setupClient.DownloadFile("http://converter-updates.example/update/avisynth.exe", destination + @"\tools\avisynth.exe");
                        avisynth_version = versionList[2].InnerText.Trim();
                        frm.label1.Text = languageMsg("splash_avisynth_upd");
                        frm.Update();
                        // Runs the downloaded installer through cmd with /S and waits for it to
                        // finish. The installer is then deleted from tools.
                        ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("CMD", "/C avisynth.exe /S");
                        psi.UseShellExecute = false;
                        psi.WorkingDirectory = destination + @"\tools";
                        psi.CreateNoWindow = true;
                        Process proc1 = Process.Start(psi);
                        proc1.WaitForExit();
                        System.Threading.Thread.Sleep(200);
                        try
                        {
                            FileInfo fileDel = new FileInfo(destination + @"\tools\AviSynth.exe");
                            fileDel.Delete();
                            PSPVCLog("AviSynth installed successfully!\r\n");
                        }
                        catch
                        {
                            PSPVCLog("Error! Couldn't install AviSynth!\r\n");
                        }
                    }
                    catch
                    {
                    }
                }
                RegistryKey cc = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Combined-Community-Codec-Pack"); 
                // Only an installed pack whose Version value differs from entry 3 is upgraded; if
                // the key is missing, this step is skipped.
                if (cc!=null && cc.GetValue("Version").ToString() != versionList[3].InnerText)
                {                     
                    string file = "cccp_" + versionList[3].InnerText + ".exe";
                    try
                    {
                        PSPVCLog("New CCCP version found, downloading...\r\n");
                        frm.label1.Text = "Downloading CCCP, wait...";
                        frm.Update();
                        setupClient.DownloadFile("http://converter-updates.example/cccp.php", destination + @"\tools\" + file);
                        frm.label1.Text = "Installing CCCP, please wait!";
                        frm.Update();
                        ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(destination + @"\tools\" + file);
                        psi.UseShellExecute = false;
                        psi.WorkingDirectory = destination + @"\tools";
                        Process proc1 = Process.Start(psi);
                        proc1.WaitForExit();
                        System.Threading.Thread.Sleep(200);
                        try
                        {
                            FileInfo fileDel = new FileInfo(destination + @"\tools\avisynth.exe");
                            fileDel.Delete();
                            PSPVCLog("AVISynth installed successfully!\r\n");
                        }
                        catch
                        {
                            PSPVCLog("Error! Couldn't install AVISynth!\r\n");
                        }
                        try
                        {
                            FileInfo fileDel = new FileInfo(destination + @"\tools\" + file);
                            fileDel.Delete();
                            PSPVCLog("CCCP installed successfully!\r\n");
                        }
                        catch
                        {
                            PSPVCLog("Error! Couldn't install CCCP Codec Pack!\r\n");
                        }
                    }
                    catch
                    {
                    }
                }
                // updateSettings is called once the version fields for this run are final.
                versionList = null;
                setupClient.Dispose();
                updateSettings();
            }
            #endregion
            }

            // Designer controls exist only from this point on, and everything below relies on
            // them.
            InitializeComponent();
            #region settings_from_xml
            XmlDocument xmlDoc2 = new XmlDocument();
            try
            {
                // If the configured language file fails to load, English.xml is used. A failure
                // there throws out of the constructor.
                xmlDoc2.Load(destination + @"\language\" + PSPVC_language);
            }
            catch
            {
                xmlDoc2.Load(destination + @"\language\English.xml");
            }
            XmlNodeList isLlist=xmlDoc2.GetElementsByTagName("run");
            // The first run element replaces the default already-running message with its
            // translated text.
            is_running=isLlist[0].InnerText;
            if (interNetConnection == true)
            {
                // The news page is shown only when the update list loaded during this run.
                webBrowser1.Navigate("http://converter-updates.example/info/news.php");
                webBrowser1.Visible = true;
                webBrowser1.BringToFront();
            }
            // The option checkboxes take the values read from setup.xml before the controls
            // existed.
            playSound.Checked = checkSnd;
            Thread.Sleep(50); 
            openFolder.Checked = checkFldr;
            Thread.Sleep(50); 
            engineUpdate.Checked = checkUpd;
            Thread.Sleep(50); 
            #endregion
            folderPath.Text=outputFolder;
            frm.label1.Text = languageMsg("splash_ok");            
            frm.Update();
            Thread.Sleep(600);
            frm.Hide();
            PSPVCLog("PSPVC standing by!\r\n\r\n");
            // The codec pack check runs last, after the splash window is hidden.
            CheckCCCP();
		}

        #endregion

        void SplashMe()
        {
            // Creates and shows a splash window without keeping a reference to it, so nothing in
            // this method hides it again.
            Form1 frm = new Form1();
            frm.Show();
            frm.Update();
        }

		//===============================================================
        //==========================// Drag & Drop Event //==============
        //===============================================================
        void textBox1_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get an effect. Anything else keeps the default None, so the drop is
            // refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                e.Effect = DragDropEffects.All;
            }
        }

        void textBox1_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is used; any others are ignored.
            string[] droppedFiles = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            string file = droppedFiles[0];
            Form1 frm = new Form1();
            frm.label1.Text = languageMsg("splash_analyze").Replace("[current]", "1");
            frm.label1.Text = frm.label1.Text.Replace("[total]", "1");
            frm.Show();
            frm.Update();
            // The assignment runs TextChanged at once, so the splash stays visible during analysis
            // and is hidden afterwards.
            textBox1.Text = file;
            frm.Hide();
        }

		//===============================================================
		//========================// Destination/Save As //================
		//===============================================================
		void Button1Click(object sender, EventArgs e)
		{	SelectFile();		}

		//===============================================================
		//====================// Multiple video select/Bulk Mode //========
		//===============================================================
		void AllFilesCheckedChanged(object sender, EventArgs e)
        {
            // Checking the box processes every file in the last-used folder (top level only).
            // Unchecking it just re-enables the browse button.
            if (allFiles.Checked == true)
            {
                button1.Enabled = false;
            	//Get file list in remember_video_folder - all files...
                String[] currentDir = System.IO.Directory.GetFiles(remember_video_folder);
                // multiple_select holds the file total for the progress text and is reset to 0
                // when the loop ends.
                multiple_select = currentDir.Length;  
                Form1 frm = new Form1();
                frm.label1.Text = "";
                frm.Show();
                frm.Update();
                //now sends file names to textbox in raw-mode
                int i=1;
                string str="";
                // Files with these extensions are never sent for analysis. The path is lower-cased
                // and the dot added, so .JPG and .jpg are both skipped, while .xml is not listed.
                string[] exceptExt = new string []
                {
                        "exe",
                        "bat",
                        "txt",
                        "log",
                        "rtf",
                        "docx",
                        "csv",
                        "db",
                        "xls",
                        "dll",
                        "bmp",
                        "gif",
                        "jpg",
                        "jpeg",
                        "psd",
                        "tif",
                        "asp",
                        "htm",
                        "html",
                        "xhtml",
                        "php",
                        "lnk",
                        "sys",
                        "ini",
                        "tmp",
                        "bak",
                        "zip",
                        "rar",
                        "bz",
                        "bz1",
                        "bz2",
                        "cfg",
                        "cgi",
                        "bin",
                        "old",
                        "org",
                        "iso",
                        "msi",
                        "torrent",
                        "srt",
                        "ass",
                        "ssa",
                        "sub",
                        "pdf"
                };                
                isRunning = false;
                bool isEqual = false;
                foreach (string files in currentDir)
                {
                	str = languageMsg("splash_analyze").Replace("[current]",i.ToString());
                    str = str.Replace("[total]",multiple_select.ToString());
                    frm.label1.Text = str;
                    frm.Update();                    
                    foreach (string file in exceptExt)
                    {                    	
                        // A match on any excluded extension marks this file and stops the inner
                        // search.
                        if (files.ToLower().EndsWith("." + file))
                        {
                            isEqual = true;
                            break;
                        }
                    }
                    if (!isEqual)
                    {
                        // Each assignment triggers the full TextChanged analysis. TextChanged
                        // skips job-list import while this box is checked, so .xml files are
                        // analysed as ordinary files.
                        textBox1.Text = files;
                        Thread.Sleep(500);
                    }                       
                    // Reset for each file, so one excluded file does not mark the next as
                    // excluded.
                    isEqual = false;
                    i++;
                }
                currentDir = null;
                frm.Hide();
                multiple_select = 0;
                // Unchecking raises this handler again, and its else branch re-enables button1.
                allFiles.Checked = false;
            }
            else
            {
                button1.Enabled = true;
            }
		}
		
		//===============================================================
		//=================// File -> textBox1 //========================
		//===============================================================
		void SelectFile()
		{
			// The preview timers are stopped before a new file replaces the current one.
			playTimer.Stop();
			playTimer.Enabled = false;
			trimTimer.Stop();
        	trimTimer.Enabled = false;		
			// Removes the previous info.vc; FileInfo.Delete does not throw when the file itself is
			// absent.
			FileInfo fileDel = new FileInfo(destination + @"\tools\temp\info.vc");
			fileDel.Delete();
			// Does nothing while whole-folder mode is checked.
			if (allFiles.Checked != true)
			{
				openFileDialog1.Filter = "Select video|*.*";
				openFileDialog1.FileName = null;
            	openFileDialog1.InitialDirectory = remember_video_folder;
				exitPreview();
				if (openFileDialog1.ShowDialog() == DialogResult.OK)  
				{ 
					String[] files = openFileDialog1.FileNames; 
					multiple_select = files.Length;
					if (multiple_select > 0)
					{
						allFiles.Enabled = true;
					}
					Form1 frm = new Form1();
					frm.label1.Text="";
					frm.Show();
					frm.Update();
					int i=1;
					string str="";
					// Files are analysed one after another through TextChanged, so the last
					// selected file is the one left in textBox1.
					foreach (string file in files)
                    {
						str = languageMsg("splash_analyze").Replace("[current]",i.ToString());
                    	str = str.Replace("[total]",multiple_select.ToString());
                    	frm.label1.Text = str;
                    	frm.Update();
                        textBox1.Text = file;
                        i++;
                        Thread.Sleep(100);
                    }
					frm.Hide();
					multiple_select = 0;
				}
			}
		}
        //===============================================================
        //===================// TextBox1 Change //========================
        //===============================================================
		void TextBox1TextChanged(object sender, EventArgs e)
        {
            // timer1 is stopped first, so it cannot tick while a new input is being loaded.
            timer1.Stop();
            timer1.Enabled = false;
            // GetDirectoryName can throw on a malformed path, or return null for a root or empty
            // text. Either way, the catch keeps the previous folder.
            try { remember_video_folder = Path.GetDirectoryName(textBox1.Text).ToString(); } catch {}
			// A job list is recognised by a lower-case .xml ending (the check is case-sensitive),
			// and only outside whole-folder mode.
			if (textBox1.Text.EndsWith(".xml")==true && allFiles.Checked!=true)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(textBox1.Text);
                    XmlNodeList nodelist = doc.GetElementsByTagName("job");

                    // The queue is cleared before import, so loading a list replaces the queue
                    // rather than extending it.
                    clearQueue(true);
                    string[] check;
					for (int i = 0; i < nodelist.Count; i++)
                    {                        
						string proof = nodelist[i].InnerText;
                        // Each job element's text is split on |. Field 0 must name an existing
                        // file, and field 1 is the name shown in jobBox. Jobs whose file is
                        // missing are dropped, and jobList keeps the whole raw string.
                        check = proof.Split('|');
						if (File.Exists(check[0])==true)
                        {
                            jobList.Add(nodelist[i].InnerText);
                            jobBox.Items.Add(check[1]);
                        }
                    }
                    // With no valid jobs this throws, and the empty catch absorbs it.
                    jobBox.SelectedIndex = 0;
                }
                catch { }
            }
            //===============================================================
            //=================// Check if textBox1 is a file that exists=====
            //===============================================================
            if (checkIt(textBox1.Text) != true)
            {
                // Clearing the box raises TextChanged again, this time with an empty string.
                MessageBox.Show(languageMsg("path_err"));
                textBox1.Text = "";
            }
            else
            {
				// Per-file flags and counters return to their starting values, so nothing from the
				// previous input carries over.
				audio_extracted = false;
                audio_converted = false;
                audio_load = false;
                audio_error=0;
                error_attempt = 0;
                AC3Exist = false;
                isMPEG = false;
                use_avisynth = false;
                isMuxed = false;
                prev_frame = 0;
                previewActive = false;
                isSubtitleExtracted = false;

                trimTimer.Stop();
                try            
                {
                    // video may be null or already disposed; the catch covers both cases.
                    video.Stop();
                    video.Dispose();
                    video = null;
                }
                catch{}
                trimStop.Enabled = false;
                trimPlay.Visible = true;
                fullDisplay.Visible=false;
                GoPreviewVideo = false;
                subcheckBox.Checked = false;
                try
                {
                    screenshotPic.Image = null;
                    previewVideo.Visible = false;
                    screenshotMade = false;
                    // Temporary files from the previous input are removed before the new one is
                    // logged and analysed.
                    DeleteTMPFiles();
                    PSPVCLog("New file selected: " + textBox1.Text + "\r\n===============================================================================================\r\n");
					CheckFileInformation (textBox1.Text);
                    if (textBox1.Text.ToLower().EndsWith(".vob"))
                    {
                    	// VOB input is read through an AviSynth script pointing at a .d2v index
                    	// with the same name. The whole path is lower-cased, so
                    	// D:\DVD\VTS_01_1.VOB becomes d:\dvd\vts_01_1.d2v. The script loads
                    	// DGDecode from tools and converts to YUY2.
                    	string file = Regex.Replace(textBox1.Text.ToLower(), @"\.vob$", ".d2v");				
                        string plugin_mpeg2 = "LoadPlugin(\"" + destination + "\\tools\\DGIndex\\DGDecode.dll\")\r\nMPEG2Source(\"" + file + "\").ConvertToYUY2()";
                        // mpeg.avs is overwritten for each VOB. Any error in this block, including
                        // one from CheckFileInformation, is swallowed before isMPEG is set.
                        StreamWriter sw_plugin = new StreamWriter(destination + "\\tools\\temp\\mpeg.avs");
                        sw_plugin.WriteLine(plugin_mpeg2);
                        sw_plugin.Close();
                        sw_plugin.Dispose();
                        isMPEG = true;
                    }
                }
                catch
                {
                }
            }
        }
	}
}
