/*
 * PSP Video Converter (PSPVC): the controls of MainForm.
 */
namespace PSP
{
	partial class MainForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripStart = new System.Windows.Forms.ToolStripButton();
			this.toolStripStop = new System.Windows.Forms.ToolStripButton();
			this.toolStripUpload = new System.Windows.Forms.ToolStripButton();
			this.toolStripPriority = new System.Windows.Forms.ToolStripComboBox();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.sourceControl = new System.Windows.Forms.TabControl();
			this.sourcePage = new System.Windows.Forms.TabPage();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.allFiles = new System.Windows.Forms.CheckBox();
			this.downloadPage = new System.Windows.Forms.TabPage();
			this.urlBox = new System.Windows.Forms.TextBox();
			this.downloadButton = new System.Windows.Forms.Button();
			this.FilenameBox = new System.Windows.Forms.TextBox();
			this.serverBox = new System.Windows.Forms.ComboBox();
			this.cancelDownload = new System.Windows.Forms.Button();
			this.autoconvertBox = new System.Windows.Forms.CheckBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.DVDtab = new System.Windows.Forms.TabPage();
			this.SourceBox = new System.Windows.Forms.ComboBox();
			this.titleBox = new System.Windows.Forms.TextBox();
			this.folderPath = new System.Windows.Forms.TextBox();
			this.presetBox = new System.Windows.Forms.ComboBox();
			this.savePreset = new System.Windows.Forms.Button();
			this.deviceBox = new System.Windows.Forms.ComboBox();
			this.videoInfo = new System.Windows.Forms.Label();
			this.audioInfo = new System.Windows.Forms.Label();
			this.jobBox = new System.Windows.Forms.ComboBox();
			this.batchjobs = new System.Windows.Forms.Label();
			this.buttonJob = new System.Windows.Forms.Button();
			this.updateButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.trashButton = new System.Windows.Forms.Button();
			this.saveJobs = new System.Windows.Forms.Button();
			this.joinBox = new System.Windows.Forms.CheckBox();
			this.previewVideo = new System.Windows.Forms.Panel();
			this.fullDisplay = new System.Windows.Forms.Button();
			this.screenshotPic = new System.Windows.Forms.PictureBox();
			this.iconPreview = new System.Windows.Forms.PictureBox();
			this.replayButton = new System.Windows.Forms.Button();
			this.stopButton = new System.Windows.Forms.Button();
			this.moveToPSP = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.progressText = new System.Windows.Forms.Label();
			this.settingsControl = new System.Windows.Forms.TabControl();
			this.audioPage = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.trackBox = new System.Windows.Forms.ComboBox();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.comboBox2 = new System.Windows.Forms.ComboBox();
			this.comboBox3 = new System.Windows.Forms.ComboBox();
			this.arepairBox = new System.Windows.Forms.CheckBox();
			this.audioOnly = new System.Windows.Forms.CheckBox();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.volLabel = new System.Windows.Forms.Label();
			this.delayBar = new System.Windows.Forms.TrackBar();
			this.delayLabel = new System.Windows.Forms.Label();
			this.videoPage = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.bitrateBox = new System.Windows.Forms.ComboBox();
			this.filesizeBox = new System.Windows.Forms.TextBox();
			this.framerateBox = new System.Windows.Forms.ComboBox();
			this.resizeBox = new System.Windows.Forms.ComboBox();
			this.resolutionBox = new System.Windows.Forms.ComboBox();
			this.customResX = new System.Windows.Forms.TextBox();
			this.customResY = new System.Windows.Forms.TextBox();
			this.aspectBox = new System.Windows.Forms.ComboBox();
			this.codecBox = new System.Windows.Forms.CheckBox();
			this.passPanel = new System.Windows.Forms.Panel();
			this.pass1 = new System.Windows.Forms.RadioButton();
			this.pass2 = new System.Windows.Forms.RadioButton();
			this.forceBox = new System.Windows.Forms.CheckBox();
			this.padBox = new System.Windows.Forms.CheckBox();
			this.enableCropBox = new System.Windows.Forms.CheckBox();
			this.padHexBox = new System.Windows.Forms.TextBox();
			this.padColBox = new System.Windows.Forms.PictureBox();
			this.cropAutoButton = new System.Windows.Forms.RadioButton();
			this.cropButton = new System.Windows.Forms.RadioButton();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.padUp = new System.Windows.Forms.NumericUpDown();
			this.padLeft = new System.Windows.Forms.NumericUpDown();
			this.padRight = new System.Windows.Forms.NumericUpDown();
			this.padDown = new System.Windows.Forms.NumericUpDown();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.cropUp = new System.Windows.Forms.NumericUpDown();
			this.cropLeft = new System.Windows.Forms.NumericUpDown();
			this.cropRight = new System.Windows.Forms.NumericUpDown();
			this.cropDown = new System.Windows.Forms.NumericUpDown();
			this.screenshotRandomBox = new System.Windows.Forms.CheckBox();
			this.filterPage = new System.Windows.Forms.TabPage();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.tweakBox = new System.Windows.Forms.CheckBox();
			this.hueBar = new System.Windows.Forms.TrackBar();
			this.hueLabel = new System.Windows.Forms.Label();
			this.saturationBar = new System.Windows.Forms.TrackBar();
			this.saturationLabel = new System.Windows.Forms.Label();
			this.brightBar = new System.Windows.Forms.TrackBar();
			this.brightnessLabel = new System.Windows.Forms.Label();
			this.contrastBar = new System.Windows.Forms.TrackBar();
			this.contrastLabel = new System.Windows.Forms.Label();
			this.sharpBar = new System.Windows.Forms.TrackBar();
			this.sharpLabel = new System.Windows.Forms.Label();
			this.contourBar = new System.Windows.Forms.TrackBar();
			this.contourLabel = new System.Windows.Forms.Label();
			this.deblockBar = new System.Windows.Forms.TrackBar();
			this.deblockLabel = new System.Windows.Forms.Label();
			this.noiseBar = new System.Windows.Forms.TrackBar();
			this.noiseLabel = new System.Windows.Forms.Label();
			this.deinterlaceBox = new System.Windows.Forms.CheckBox();
			this.matrixBox = new System.Windows.Forms.CheckBox();
			this.flipBox = new System.Windows.Forms.CheckBox();
			this.reverseBox = new System.Windows.Forms.CheckBox();
			this.rotateBox = new System.Windows.Forms.ComboBox();
			this.fadeIn = new System.Windows.Forms.NumericUpDown();
			this.fadeOut = new System.Windows.Forms.NumericUpDown();
			this.subcheckBox = new System.Windows.Forms.CheckBox();
			this.subBox = new System.Windows.Forms.ComboBox();
			this.subtitleBox = new System.Windows.Forms.TextBox();
			this.subtitleButton = new System.Windows.Forms.Button();
			this.vobsubBox = new System.Windows.Forms.CheckBox();
			this.fontBox = new System.Windows.Forms.TextBox();
			this.fontButton = new System.Windows.Forms.Button();
			this.fontColorBox = new System.Windows.Forms.TextBox();
			this.colorBox1 = new System.Windows.Forms.PictureBox();
			this.outlineColorBox = new System.Windows.Forms.TextBox();
			this.colorBox2 = new System.Windows.Forms.PictureBox();
			this.charSpaceUpDown = new System.Windows.Forms.NumericUpDown();
			this.subtitleDefault = new System.Windows.Forms.CheckBox();
			this.customSubPos = new System.Windows.Forms.NumericUpDown();
			this.shadowBox = new System.Windows.Forms.CheckBox();
			this.opacityBar = new System.Windows.Forms.TrackBar();
			this.opacityLabel = new System.Windows.Forms.Label();
			this.distanceBar = new System.Windows.Forms.TrackBar();
			this.distanceLabel = new System.Windows.Forms.Label();
			this.extraPage = new System.Windows.Forms.TabPage();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.logoBox = new System.Windows.Forms.CheckBox();
			this.logoPath = new System.Windows.Forms.TextBox();
			this.posButton1 = new System.Windows.Forms.RadioButton();
			this.posButton2 = new System.Windows.Forms.RadioButton();
			this.posButton3 = new System.Windows.Forms.RadioButton();
			this.posButton4 = new System.Windows.Forms.RadioButton();
			this.logoX = new System.Windows.Forms.NumericUpDown();
			this.logoY = new System.Windows.Forms.NumericUpDown();
			this.logoBar = new System.Windows.Forms.TrackBar();
			this.logoLabel = new System.Windows.Forms.Label();
			this.fadeLogoIn = new System.Windows.Forms.NumericUpDown();
			this.fadeLogoOut = new System.Windows.Forms.NumericUpDown();
			this.quantizerMinBox = new System.Windows.Forms.ComboBox();
			this.quantizerMaxBox = new System.Windows.Forms.ComboBox();
			this.crfBar = new System.Windows.Forms.TrackBar();
			this.crfLabel = new System.Windows.Forms.Label();
			this.threads = new System.Windows.Forms.NumericUpDown();
			this.macroBox = new System.Windows.Forms.CheckBox();
			this.cmpBox = new System.Windows.Forms.ComboBox();
			this.motionBar = new System.Windows.Forms.TrackBar();
			this.motionLabel = new System.Windows.Forms.Label();
			this.trellisBar = new System.Windows.Forms.TrackBar();
			this.trellisLabel = new System.Windows.Forms.Label();
			this.rangeBar = new System.Windows.Forms.TrackBar();
			this.rangeLabel = new System.Windows.Forms.Label();
			this.bframeBar = new System.Windows.Forms.TrackBar();
			this.bframeLabel = new System.Windows.Forms.Label();
			this.DecisionBar = new System.Windows.Forms.TrackBar();
			this.pDecisionLabel = new System.Windows.Forms.Label();
			this.optionsPage = new System.Windows.Forms.TabPage();
			this.priorityBox = new System.Windows.Forms.ComboBox();
			this.languageBox = new System.Windows.Forms.ComboBox();
			this.alangBox = new System.Windows.Forms.ComboBox();
			this.slangBox = new System.Windows.Forms.ComboBox();
			this.previewBox = new System.Windows.Forms.CheckBox();
			this.playSound = new System.Windows.Forms.CheckBox();
			this.openFolder = new System.Windows.Forms.CheckBox();
			this.engineUpdate = new System.Windows.Forms.CheckBox();
			this.shutdownBox = new System.Windows.Forms.CheckBox();
			this.newsPage = new System.Windows.Forms.TabPage();
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.markerBoxStart = new System.Windows.Forms.PictureBox();
			this.markerBoxStop = new System.Windows.Forms.PictureBox();
			this.screenshotPos = new System.Windows.Forms.PictureBox();
			this.logoMarkStart = new System.Windows.Forms.PictureBox();
			this.logoMarkStop = new System.Windows.Forms.PictureBox();
			this.trimBar = new System.Windows.Forms.TrackBar();
			this.trimPlay = new System.Windows.Forms.Button();
			this.trimStop = new System.Windows.Forms.Button();
			this.trimBack = new System.Windows.Forms.Button();
			this.trimFwd = new System.Windows.Forms.Button();
			this.goStart = new System.Windows.Forms.Button();
			this.goStop = new System.Windows.Forms.Button();
			this.goScreenshot = new System.Windows.Forms.Button();
			this.posLabel = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.logTimer = new System.Windows.Forms.Timer(this.components);
			this.CLtimer = new System.Windows.Forms.Timer(this.components);
			this.trimTimer = new System.Windows.Forms.Timer(this.components);
			this.playTimer = new System.Windows.Forms.Timer(this.components);
			this.picTimer = new System.Windows.Forms.Timer(this.components);
			this.shutdownTimer = new System.Windows.Forms.Timer(this.components);
			this.serverTimer = new System.Windows.Forms.Timer(this.components);
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					this.toolStripStart,
					this.toolStripStop,
					this.toolStripUpload,
					this.toolStripPriority});
			this.toolStrip1.Name = "toolStrip1";
			// 
			// toolStripStart
			// 
			this.toolStripStart.Enabled = false;
			this.toolStripStart.Name = "toolStripStart";
			this.toolStripStart.Text = "Convert";
			this.toolStripStart.Click += new System.EventHandler(this.Button3Click);
			// 
			// toolStripStop
			// 
			this.toolStripStop.Enabled = false;
			this.toolStripStop.Name = "toolStripStop";
			this.toolStripStop.Text = "Stop";
			this.toolStripStop.Click += new System.EventHandler(this.Button2Click);
			// 
			// toolStripUpload
			// 
			this.toolStripUpload.Enabled = false;
			this.toolStripUpload.Name = "toolStripUpload";
			this.toolStripUpload.Text = "Upload to PSP";
			this.toolStripUpload.Click += new System.EventHandler(this.MoveToPSPClick);
			// 
			// toolStripPriority
			// 
			this.toolStripPriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolStripPriority.Name = "toolStripPriority";
			this.toolStripPriority.Size = new System.Drawing.Size(110, 25);
			this.toolStripPriority.SelectedIndexChanged += new System.EventHandler(this.ToolStripPrioritySelectedIndexChanged);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					this.toolStripProgressBar1,
					this.statusLabel});
			this.statusStrip1.Name = "statusStrip1";
			// 
			// toolStripProgressBar1
			// 
			this.toolStripProgressBar1.Name = "toolStripProgressBar1";
			this.toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
			// 
			// statusLabel
			// 
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Text = "0 %";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.sourceControl);
			this.groupBox1.Controls.Add(this.titleBox);
			this.groupBox1.Controls.Add(this.folderPath);
			this.groupBox1.Controls.Add(this.presetBox);
			this.groupBox1.Controls.Add(this.savePreset);
			this.groupBox1.Controls.Add(this.deviceBox);
			this.groupBox1.Controls.Add(this.videoInfo);
			this.groupBox1.Controls.Add(this.audioInfo);
			this.groupBox1.Location = new System.Drawing.Point(8, 30);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(480, 280);
			this.groupBox1.Text = "Source: file, title, output folder, preset, device";
			// 
			// sourceControl
			// 
			this.sourceControl.Controls.Add(this.sourcePage);
			this.sourceControl.Controls.Add(this.downloadPage);
			this.sourceControl.Controls.Add(this.DVDtab);
			this.sourceControl.Location = new System.Drawing.Point(8, 16);
			this.sourceControl.Name = "sourceControl";
			this.sourceControl.Size = new System.Drawing.Size(464, 112);
			// 
			// sourcePage
			// 
			this.sourcePage.Controls.Add(this.textBox1);
			this.sourcePage.Controls.Add(this.button1);
			this.sourcePage.Controls.Add(this.allFiles);
			this.sourcePage.Name = "sourcePage";
			this.sourcePage.Text = "File";
			// 
			// textBox1
			// 
			this.textBox1.AllowDrop = true;
			this.textBox1.Location = new System.Drawing.Point(6, 8);
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(366, 20);
			this.textBox1.DragDrop += new System.Windows.Forms.DragEventHandler(this.textBox1_DragDrop);
			this.textBox1.DragEnter += new System.Windows.Forms.DragEventHandler(this.textBox1_DragEnter);
			this.textBox1.TextChanged += new System.EventHandler(this.TextBox1TextChanged);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(376, 6);
			this.button1.Name = "button1";
			this.button1.Text = "Browse...";
			this.button1.Click += new System.EventHandler(this.Button1Click);
			// 
			// allFiles
			// 
			this.allFiles.Location = new System.Drawing.Point(6, 34);
			this.allFiles.Name = "allFiles";
			this.allFiles.Size = new System.Drawing.Size(300, 24);
			this.allFiles.Text = "Add every file of the last folder";
			this.allFiles.CheckedChanged += new System.EventHandler(this.AllFilesCheckedChanged);
			// 
			// downloadPage
			// 
			this.downloadPage.Controls.Add(this.urlBox);
			this.downloadPage.Controls.Add(this.downloadButton);
			this.downloadPage.Controls.Add(this.FilenameBox);
			this.downloadPage.Controls.Add(this.serverBox);
			this.downloadPage.Controls.Add(this.cancelDownload);
			this.downloadPage.Controls.Add(this.autoconvertBox);
			this.downloadPage.Controls.Add(this.textBox2);
			this.downloadPage.Name = "downloadPage";
			this.downloadPage.Text = "Download";
			// 
			// urlBox
			// 
			this.urlBox.Location = new System.Drawing.Point(6, 6);
			this.urlBox.Name = "urlBox";
			this.urlBox.Size = new System.Drawing.Size(364, 20);
			this.urlBox.TextChanged += new System.EventHandler(this.UrlBoxTextChanged);
			// 
			// downloadButton
			// 
			this.downloadButton.Location = new System.Drawing.Point(376, 4);
			this.downloadButton.Name = "downloadButton";
			this.downloadButton.Text = "Download";
			this.downloadButton.Click += new System.EventHandler(this.DownloadButtonClick);
			// 
			// FilenameBox
			// 
			this.FilenameBox.Location = new System.Drawing.Point(6, 32);
			this.FilenameBox.Name = "FilenameBox";
			this.FilenameBox.Size = new System.Drawing.Size(190, 20);
			this.FilenameBox.TextChanged += new System.EventHandler(this.FilenameBoxTextChanged);
			// 
			// serverBox
			// 
			this.serverBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.serverBox.Location = new System.Drawing.Point(202, 32);
			this.serverBox.Name = "serverBox";
			this.serverBox.SelectedIndexChanged += new System.EventHandler(this.ServerBoxSelectedIndexChanged);
			// 
			// cancelDownload
			// 
			this.cancelDownload.Location = new System.Drawing.Point(376, 30);
			this.cancelDownload.Name = "cancelDownload";
			this.cancelDownload.Text = "Cancel";
			this.cancelDownload.Visible = false;
			this.cancelDownload.Click += new System.EventHandler(this.CancelDownloadClick);
			// 
			// autoconvertBox
			// 
			this.autoconvertBox.Location = new System.Drawing.Point(6, 56);
			this.autoconvertBox.Name = "autoconvertBox";
			this.autoconvertBox.Size = new System.Drawing.Size(148, 24);
			this.autoconvertBox.Text = "Convert when done";
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(160, 58);
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			this.textBox2.Size = new System.Drawing.Size(290, 20);
			// 
			// DVDtab
			// 
			this.DVDtab.Controls.Add(this.SourceBox);
			this.DVDtab.Name = "DVDtab";
			this.DVDtab.Text = "DVD";
			// 
			// SourceBox
			// 
			this.SourceBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SourceBox.Location = new System.Drawing.Point(6, 6);
			this.SourceBox.Name = "SourceBox";
			this.SourceBox.Size = new System.Drawing.Size(300, 21);
			// 
			// titleBox
			// 
			this.titleBox.Location = new System.Drawing.Point(8, 136);
			this.titleBox.Name = "titleBox";
			this.titleBox.Size = new System.Drawing.Size(464, 20);
			this.titleBox.TextChanged += new System.EventHandler(this.TitleBoxTextChanged);
			// 
			// folderPath
			// 
			this.folderPath.Location = new System.Drawing.Point(8, 162);
			this.folderPath.Name = "folderPath";
			this.folderPath.Size = new System.Drawing.Size(464, 20);
			this.folderPath.TextChanged += new System.EventHandler(this.FolderPathTextChanged);
			// 
			// presetBox
			// 
			this.presetBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.presetBox.Location = new System.Drawing.Point(8, 188);
			this.presetBox.Name = "presetBox";
			this.presetBox.Size = new System.Drawing.Size(384, 21);
			this.presetBox.SelectedIndexChanged += new System.EventHandler(this.PresetBoxSelectedIndexChanged);
			// 
			// savePreset
			// 
			this.savePreset.Location = new System.Drawing.Point(397, 187);
			this.savePreset.Name = "savePreset";
			this.savePreset.Text = "Save preset";
			this.savePreset.Click += new System.EventHandler(this.SavePresetClick);
			// 
			// deviceBox
			// 
			this.deviceBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.deviceBox.Location = new System.Drawing.Point(8, 214);
			this.deviceBox.Name = "deviceBox";
			this.deviceBox.SelectedIndexChanged += new System.EventHandler(this.DeviceBoxSelectedIndexChanged);
			// 
			// videoInfo
			// 
			this.videoInfo.Enabled = false;
			this.videoInfo.Location = new System.Drawing.Point(8, 240);
			this.videoInfo.Name = "videoInfo";
			this.videoInfo.Size = new System.Drawing.Size(464, 15);
			this.videoInfo.Text = "Video: -";
			// 
			// audioInfo
			// 
			this.audioInfo.Enabled = false;
			this.audioInfo.Location = new System.Drawing.Point(8, 258);
			this.audioInfo.Name = "audioInfo";
			this.audioInfo.Size = new System.Drawing.Size(464, 15);
			this.audioInfo.Text = "Audio: -";
			// 
			// jobBox
			// 
			this.jobBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.jobBox.Location = new System.Drawing.Point(8, 318);
			this.jobBox.Name = "jobBox";
			this.jobBox.Size = new System.Drawing.Size(250, 21);
			this.jobBox.SelectedIndexChanged += new System.EventHandler(this.JobBoxSelectedIndexChanged);
			// 
			// batchjobs
			// 
			this.batchjobs.Location = new System.Drawing.Point(264, 321);
			this.batchjobs.Name = "batchjobs";
			this.batchjobs.Size = new System.Drawing.Size(224, 15);
			this.batchjobs.Text = "Queue » Jobs: 0";
			// 
			// buttonJob
			// 
			this.buttonJob.Location = new System.Drawing.Point(8, 344);
			this.buttonJob.Name = "buttonJob";
			this.buttonJob.Text = "Add job";
			this.buttonJob.Click += new System.EventHandler(this.ButtonJobClick);
			// 
			// updateButton
			// 
			this.updateButton.Enabled = false;
			this.updateButton.Location = new System.Drawing.Point(87, 344);
			this.updateButton.Name = "updateButton";
			this.updateButton.Text = "Update job";
			this.updateButton.Click += new System.EventHandler(this.UpdateButtonClick);
			// 
			// deleteButton
			// 
			this.deleteButton.Enabled = false;
			this.deleteButton.Location = new System.Drawing.Point(166, 344);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Text = "Delete job";
			this.deleteButton.Click += new System.EventHandler(this.DeleteButtonClick);
			// 
			// trashButton
			// 
			this.trashButton.Enabled = false;
			this.trashButton.Location = new System.Drawing.Point(245, 344);
			this.trashButton.Name = "trashButton";
			this.trashButton.Text = "Clear";
			this.trashButton.Click += new System.EventHandler(this.TrashButtonClick);
			// 
			// saveJobs
			// 
			this.saveJobs.Enabled = false;
			this.saveJobs.Location = new System.Drawing.Point(324, 344);
			this.saveJobs.Name = "saveJobs";
			this.saveJobs.Text = "Save queue";
			this.saveJobs.Click += new System.EventHandler(this.SaveJobsClick);
			// 
			// joinBox
			// 
			this.joinBox.Enabled = false;
			this.joinBox.Location = new System.Drawing.Point(8, 370);
			this.joinBox.Name = "joinBox";
			this.joinBox.Size = new System.Drawing.Size(300, 24);
			this.joinBox.Text = "Join the jobs into one file";
			this.joinBox.CheckedChanged += new System.EventHandler(this.JoinBoxCheckedChanged);
			// 
			// previewVideo
			// 
			this.previewVideo.BackColor = System.Drawing.Color.Black;
			this.previewVideo.Location = new System.Drawing.Point(8, 398);
			this.previewVideo.Name = "previewVideo";
			this.previewVideo.Size = new System.Drawing.Size(214, 122);
			this.previewVideo.Visible = false;
			// 
			// fullDisplay
			// 
			this.fullDisplay.Location = new System.Drawing.Point(8, 524);
			this.fullDisplay.Name = "fullDisplay";
			this.fullDisplay.Text = "Full size";
			this.fullDisplay.Visible = false;
			this.fullDisplay.Click += new System.EventHandler(this.FullDisplayClick);
			// 
			// screenshotPic
			// 
			this.screenshotPic.Location = new System.Drawing.Point(230, 398);
			this.screenshotPic.Name = "screenshotPic";
			this.screenshotPic.Size = new System.Drawing.Size(38, 28);
			this.screenshotPic.Visible = false;
			// 
			// iconPreview
			// 
			this.iconPreview.Location = new System.Drawing.Point(230, 430);
			this.iconPreview.Name = "iconPreview";
			this.iconPreview.Size = new System.Drawing.Size(80, 60);
			this.iconPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// replayButton
			// 
			this.replayButton.Enabled = false;
			this.replayButton.Location = new System.Drawing.Point(320, 398);
			this.replayButton.Name = "replayButton";
			this.replayButton.Text = "Play";
			this.replayButton.Click += new System.EventHandler(this.ReplayButtonClick);
			// 
			// stopButton
			// 
			this.stopButton.Enabled = false;
			this.stopButton.Location = new System.Drawing.Point(400, 398);
			this.stopButton.Name = "stopButton";
			this.stopButton.Text = "Stop";
			this.stopButton.Click += new System.EventHandler(this.StopButtonClick);
			// 
			// moveToPSP
			// 
			this.moveToPSP.Enabled = false;
			this.moveToPSP.Location = new System.Drawing.Point(320, 426);
			this.moveToPSP.Name = "moveToPSP";
			this.moveToPSP.Size = new System.Drawing.Size(155, 23);
			this.moveToPSP.Text = "Move to PSP";
			this.moveToPSP.Click += new System.EventHandler(this.MoveToPSPClick);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(320, 498);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(155, 40);
			this.button3.Text = "Convert";
			this.button3.Click += new System.EventHandler(this.Button3Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(320, 542);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(155, 40);
			this.button2.Text = "Stop";
			this.button2.Visible = false;
			this.button2.Click += new System.EventHandler(this.Button2Click);
			// 
			// progressText
			// 
			this.progressText.Location = new System.Drawing.Point(8, 604);
			this.progressText.Name = "progressText";
			this.progressText.Size = new System.Drawing.Size(984, 18);
			this.progressText.Text = "» Status: ready";
			// 
			// settingsControl
			// 
			this.settingsControl.Controls.Add(this.audioPage);
			this.settingsControl.Controls.Add(this.videoPage);
			this.settingsControl.Controls.Add(this.filterPage);
			this.settingsControl.Controls.Add(this.extraPage);
			this.settingsControl.Controls.Add(this.optionsPage);
			this.settingsControl.Controls.Add(this.newsPage);
			this.settingsControl.Location = new System.Drawing.Point(496, 30);
			this.settingsControl.Name = "settingsControl";
			this.settingsControl.Size = new System.Drawing.Size(496, 568);
			// 
			// audioPage
			// 
			this.audioPage.Controls.Add(this.groupBox2);
			this.audioPage.Name = "audioPage";
			this.audioPage.Text = "Audio";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.trackBox);
			this.groupBox2.Controls.Add(this.comboBox1);
			this.groupBox2.Controls.Add(this.comboBox2);
			this.groupBox2.Controls.Add(this.comboBox3);
			this.groupBox2.Controls.Add(this.arepairBox);
			this.groupBox2.Controls.Add(this.audioOnly);
			this.groupBox2.Controls.Add(this.trackBar1);
			this.groupBox2.Controls.Add(this.volLabel);
			this.groupBox2.Controls.Add(this.delayBar);
			this.groupBox2.Controls.Add(this.delayLabel);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Text = "Audio: track, kbps / Hz / channels, volume, delay";
			// 
			// trackBox
			// 
			this.trackBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.trackBox.Location = new System.Drawing.Point(8, 20);
			this.trackBox.Name = "trackBox";
			this.trackBox.Size = new System.Drawing.Size(466, 21);
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Location = new System.Drawing.Point(8, 48);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.ComboBox1SelectedIndexChanged);
			// 
			// comboBox2
			// 
			this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox2.Location = new System.Drawing.Point(135, 48);
			this.comboBox2.Name = "comboBox2";
			// 
			// comboBox3
			// 
			this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox3.Location = new System.Drawing.Point(262, 48);
			this.comboBox3.Name = "comboBox3";
			// 
			// arepairBox
			// 
			this.arepairBox.Location = new System.Drawing.Point(8, 76);
			this.arepairBox.Name = "arepairBox";
			this.arepairBox.Text = "Repair audio";
			// 
			// audioOnly
			// 
			this.audioOnly.Location = new System.Drawing.Point(120, 76);
			this.audioOnly.Name = "audioOnly";
			this.audioOnly.Size = new System.Drawing.Size(200, 24);
			this.audioOnly.Text = "Audio only (music)";
			this.audioOnly.CheckedChanged += new System.EventHandler(this.AudioOnlyCheckedChanged);
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(8, 106);
			this.trackBar1.Maximum = 1001;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(380, 45);
			this.trackBar1.TickFrequency = 100;
			this.trackBar1.Value = 256;
			this.trackBar1.Scroll += new System.EventHandler(this.TrackBar1Scroll);
			// 
			// volLabel
			// 
			this.volLabel.Location = new System.Drawing.Point(396, 112);
			this.volLabel.Name = "volLabel";
			this.volLabel.Size = new System.Drawing.Size(70, 15);
			this.volLabel.Text = "256";
			// 
			// delayBar
			// 
			this.delayBar.Location = new System.Drawing.Point(8, 156);
			this.delayBar.Maximum = 2001;
			this.delayBar.Name = "delayBar";
			this.delayBar.Size = new System.Drawing.Size(380, 45);
			this.delayBar.TickFrequency = 200;
			this.delayBar.Scroll += new System.EventHandler(this.DelayBarScroll);
			// 
			// delayLabel
			// 
			this.delayLabel.Location = new System.Drawing.Point(396, 162);
			this.delayLabel.Name = "delayLabel";
			this.delayLabel.Size = new System.Drawing.Size(70, 15);
			this.delayLabel.Text = "0.00";
			// 
			// videoPage
			// 
			this.videoPage.Controls.Add(this.groupBox3);
			this.videoPage.Name = "videoPage";
			this.videoPage.Text = "Video";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.bitrateBox);
			this.groupBox3.Controls.Add(this.filesizeBox);
			this.groupBox3.Controls.Add(this.framerateBox);
			this.groupBox3.Controls.Add(this.resizeBox);
			this.groupBox3.Controls.Add(this.resolutionBox);
			this.groupBox3.Controls.Add(this.customResX);
			this.groupBox3.Controls.Add(this.customResY);
			this.groupBox3.Controls.Add(this.aspectBox);
			this.groupBox3.Controls.Add(this.codecBox);
			this.groupBox3.Controls.Add(this.passPanel);
			this.groupBox3.Controls.Add(this.forceBox);
			this.groupBox3.Controls.Add(this.padBox);
			this.groupBox3.Controls.Add(this.enableCropBox);
			this.groupBox3.Controls.Add(this.padHexBox);
			this.groupBox3.Controls.Add(this.padColBox);
			this.groupBox3.Controls.Add(this.cropAutoButton);
			this.groupBox3.Controls.Add(this.cropButton);
			this.groupBox3.Controls.Add(this.groupBox5);
			this.groupBox3.Controls.Add(this.groupBox4);
			this.groupBox3.Controls.Add(this.screenshotRandomBox);
			this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Text = "Video: bitrate / size (MB), fps / resizer, resolution / W x H, aspect";
			// 
			// bitrateBox
			// 
			this.bitrateBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.bitrateBox.Location = new System.Drawing.Point(8, 20);
			this.bitrateBox.Name = "bitrateBox";
			// 
			// filesizeBox
			// 
			this.filesizeBox.Location = new System.Drawing.Point(244, 20);
			this.filesizeBox.Name = "filesizeBox";
			this.filesizeBox.TextChanged += new System.EventHandler(this.FilesizeBoxTextChanged);
			// 
			// framerateBox
			// 
			this.framerateBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.framerateBox.Location = new System.Drawing.Point(8, 48);
			this.framerateBox.Name = "framerateBox";
			// 
			// resizeBox
			// 
			this.resizeBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.resizeBox.Location = new System.Drawing.Point(244, 48);
			this.resizeBox.Name = "resizeBox";
			// 
			// resolutionBox
			// 
			this.resolutionBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.resolutionBox.Location = new System.Drawing.Point(8, 76);
			this.resolutionBox.Name = "resolutionBox";
			this.resolutionBox.SelectedIndexChanged += new System.EventHandler(this.ResolutionBoxSelectedIndexChanged);
			// 
			// customResX
			// 
			this.customResX.Location = new System.Drawing.Point(244, 76);
			this.customResX.Name = "customResX";
			this.customResX.Size = new System.Drawing.Size(50, 20);
			this.customResX.TextChanged += new System.EventHandler(this.CustomResXTextChanged);
			// 
			// customResY
			// 
			this.customResY.Location = new System.Drawing.Point(312, 76);
			this.customResY.Name = "customResY";
			this.customResY.Size = new System.Drawing.Size(50, 20);
			this.customResY.TextChanged += new System.EventHandler(this.CustomResYTextChanged);
			// 
			// aspectBox
			// 
			this.aspectBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.aspectBox.Location = new System.Drawing.Point(8, 104);
			this.aspectBox.Name = "aspectBox";
			// 
			// codecBox
			// 
			this.codecBox.Checked = true;
			this.codecBox.Location = new System.Drawing.Point(244, 102);
			this.codecBox.Name = "codecBox";
			this.codecBox.Text = "H.264 (AVC)";
			this.codecBox.CheckedChanged += new System.EventHandler(this.CodecBoxCheckedChanged);
			// 
			// passPanel
			// 
			this.passPanel.Controls.Add(this.pass1);
			this.passPanel.Controls.Add(this.pass2);
			this.passPanel.Location = new System.Drawing.Point(8, 130);
			this.passPanel.Name = "passPanel";
			this.passPanel.Size = new System.Drawing.Size(224, 26);
			// 
			// pass1
			// 
			this.pass1.Checked = true;
			this.pass1.Location = new System.Drawing.Point(0, 0);
			this.pass1.Name = "pass1";
			this.pass1.Text = "1-pass";
			// 
			// pass2
			// 
			this.pass2.Location = new System.Drawing.Point(110, 0);
			this.pass2.Name = "pass2";
			this.pass2.Text = "2-pass";
			// 
			// forceBox
			// 
			this.forceBox.Location = new System.Drawing.Point(244, 130);
			this.forceBox.Name = "forceBox";
			this.forceBox.Text = "Force resize";
			// 
			// padBox
			// 
			this.padBox.Location = new System.Drawing.Point(8, 158);
			this.padBox.Name = "padBox";
			this.padBox.Text = "Padding";
			this.padBox.CheckedChanged += new System.EventHandler(this.PadBoxCheckedChanged);
			// 
			// enableCropBox
			// 
			this.enableCropBox.Location = new System.Drawing.Point(244, 158);
			this.enableCropBox.Name = "enableCropBox";
			this.enableCropBox.Text = "Cropping";
			this.enableCropBox.CheckedChanged += new System.EventHandler(this.EnableCropBoxCheckedChanged);
			// 
			// padHexBox
			// 
			this.padHexBox.Enabled = false;
			this.padHexBox.Location = new System.Drawing.Point(8, 188);
			this.padHexBox.Name = "padHexBox";
			this.padHexBox.Size = new System.Drawing.Size(70, 20);
			this.padHexBox.Text = "#000000";
			this.padHexBox.TextChanged += new System.EventHandler(this.PadHexBoxTextChanged);
			// 
			// padColBox
			// 
			this.padColBox.BackColor = System.Drawing.Color.Black;
			this.padColBox.Location = new System.Drawing.Point(84, 188);
			this.padColBox.Name = "padColBox";
			this.padColBox.Size = new System.Drawing.Size(24, 20);
			this.padColBox.Click += new System.EventHandler(this.PadColBoxClick);
			// 
			// cropAutoButton
			// 
			this.cropAutoButton.Checked = true;
			this.cropAutoButton.Enabled = false;
			this.cropAutoButton.Location = new System.Drawing.Point(244, 186);
			this.cropAutoButton.Name = "cropAutoButton";
			this.cropAutoButton.Text = "Auto";
			// 
			// cropButton
			// 
			this.cropButton.Location = new System.Drawing.Point(352, 186);
			this.cropButton.Name = "cropButton";
			this.cropButton.Text = "Manual";
			this.cropButton.CheckedChanged += new System.EventHandler(this.CropButtonCheckedChanged);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.padUp);
			this.groupBox5.Controls.Add(this.padLeft);
			this.groupBox5.Controls.Add(this.padRight);
			this.groupBox5.Controls.Add(this.padDown);
			this.groupBox5.Enabled = false;
			this.groupBox5.Location = new System.Drawing.Point(8, 214);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(224, 100);
			this.groupBox5.Text = "Padding";
			// 
			// padUp
			// 
			this.padUp.Location = new System.Drawing.Point(82, 20);
			this.padUp.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.padUp.Name = "padUp";
			this.padUp.Size = new System.Drawing.Size(60, 20);
			// 
			// padLeft
			// 
			this.padLeft.Location = new System.Drawing.Point(8, 46);
			this.padLeft.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.padLeft.Name = "padLeft";
			this.padLeft.Size = new System.Drawing.Size(60, 20);
			this.padLeft.ValueChanged += new System.EventHandler(this.PadLeftValueChanged);
			// 
			// padRight
			// 
			this.padRight.Location = new System.Drawing.Point(156, 46);
			this.padRight.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.padRight.Name = "padRight";
			this.padRight.Size = new System.Drawing.Size(60, 20);
			this.padRight.ValueChanged += new System.EventHandler(this.PadRightValueChanged);
			// 
			// padDown
			// 
			this.padDown.Location = new System.Drawing.Point(82, 72);
			this.padDown.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.padDown.Name = "padDown";
			this.padDown.Size = new System.Drawing.Size(60, 20);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.cropUp);
			this.groupBox4.Controls.Add(this.cropLeft);
			this.groupBox4.Controls.Add(this.cropRight);
			this.groupBox4.Controls.Add(this.cropDown);
			this.groupBox4.Enabled = false;
			this.groupBox4.Location = new System.Drawing.Point(244, 214);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(224, 100);
			this.groupBox4.Text = "Crop";
			// 
			// cropUp
			// 
			this.cropUp.Location = new System.Drawing.Point(82, 20);
			this.cropUp.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.cropUp.Name = "cropUp";
			this.cropUp.Size = new System.Drawing.Size(60, 20);
			// 
			// cropLeft
			// 
			this.cropLeft.Location = new System.Drawing.Point(8, 46);
			this.cropLeft.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.cropLeft.Name = "cropLeft";
			this.cropLeft.Size = new System.Drawing.Size(60, 20);
			this.cropLeft.ValueChanged += new System.EventHandler(this.CropLeftValueChanged);
			// 
			// cropRight
			// 
			this.cropRight.Location = new System.Drawing.Point(156, 46);
			this.cropRight.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.cropRight.Name = "cropRight";
			this.cropRight.Size = new System.Drawing.Size(60, 20);
			this.cropRight.ValueChanged += new System.EventHandler(this.CropRightValueChanged);
			// 
			// cropDown
			// 
			this.cropDown.Location = new System.Drawing.Point(82, 72);
			this.cropDown.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.cropDown.Name = "cropDown";
			this.cropDown.Size = new System.Drawing.Size(60, 20);
			// 
			// screenshotRandomBox
			// 
			this.screenshotRandomBox.Location = new System.Drawing.Point(8, 322);
			this.screenshotRandomBox.Name = "screenshotRandomBox";
			this.screenshotRandomBox.Size = new System.Drawing.Size(200, 24);
			this.screenshotRandomBox.Text = "Random thumbnail";
			this.screenshotRandomBox.CheckedChanged += new System.EventHandler(this.ScreenshotRandomBoxCheckedChanged);
			// 
			// filterPage
			// 
			this.filterPage.Controls.Add(this.groupBox6);
			this.filterPage.Name = "filterPage";
			this.filterPage.Text = "Filters / Subtitles";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.tweakBox);
			this.groupBox6.Controls.Add(this.hueBar);
			this.groupBox6.Controls.Add(this.hueLabel);
			this.groupBox6.Controls.Add(this.saturationBar);
			this.groupBox6.Controls.Add(this.saturationLabel);
			this.groupBox6.Controls.Add(this.brightBar);
			this.groupBox6.Controls.Add(this.brightnessLabel);
			this.groupBox6.Controls.Add(this.contrastBar);
			this.groupBox6.Controls.Add(this.contrastLabel);
			this.groupBox6.Controls.Add(this.sharpBar);
			this.groupBox6.Controls.Add(this.sharpLabel);
			this.groupBox6.Controls.Add(this.contourBar);
			this.groupBox6.Controls.Add(this.contourLabel);
			this.groupBox6.Controls.Add(this.deblockBar);
			this.groupBox6.Controls.Add(this.deblockLabel);
			this.groupBox6.Controls.Add(this.noiseBar);
			this.groupBox6.Controls.Add(this.noiseLabel);
			this.groupBox6.Controls.Add(this.deinterlaceBox);
			this.groupBox6.Controls.Add(this.matrixBox);
			this.groupBox6.Controls.Add(this.flipBox);
			this.groupBox6.Controls.Add(this.reverseBox);
			this.groupBox6.Controls.Add(this.rotateBox);
			this.groupBox6.Controls.Add(this.fadeIn);
			this.groupBox6.Controls.Add(this.fadeOut);
			this.groupBox6.Controls.Add(this.subcheckBox);
			this.groupBox6.Controls.Add(this.subBox);
			this.groupBox6.Controls.Add(this.subtitleBox);
			this.groupBox6.Controls.Add(this.subtitleButton);
			this.groupBox6.Controls.Add(this.vobsubBox);
			this.groupBox6.Controls.Add(this.fontBox);
			this.groupBox6.Controls.Add(this.fontButton);
			this.groupBox6.Controls.Add(this.fontColorBox);
			this.groupBox6.Controls.Add(this.colorBox1);
			this.groupBox6.Controls.Add(this.outlineColorBox);
			this.groupBox6.Controls.Add(this.colorBox2);
			this.groupBox6.Controls.Add(this.charSpaceUpDown);
			this.groupBox6.Controls.Add(this.subtitleDefault);
			this.groupBox6.Controls.Add(this.customSubPos);
			this.groupBox6.Controls.Add(this.shadowBox);
			this.groupBox6.Controls.Add(this.opacityBar);
			this.groupBox6.Controls.Add(this.opacityLabel);
			this.groupBox6.Controls.Add(this.distanceBar);
			this.groupBox6.Controls.Add(this.distanceLabel);
			this.groupBox6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Text = "Hue, saturation, brightness, contrast, sharpen, contour, deblock, denoise | Subtitles";
			// 
			// tweakBox
			// 
			this.tweakBox.Location = new System.Drawing.Point(8, 14);
			this.tweakBox.Name = "tweakBox";
			this.tweakBox.Text = "Color tweak";
			// 
			// hueBar
			// 
			this.hueBar.Location = new System.Drawing.Point(8, 38);
			this.hueBar.Maximum = 180;
			this.hueBar.Minimum = -180;
			this.hueBar.Name = "hueBar";
			this.hueBar.Scroll += new System.EventHandler(this.HueBarScroll);
			// 
			// hueLabel
			// 
			this.hueLabel.Location = new System.Drawing.Point(116, 44);
			this.hueLabel.Name = "hueLabel";
			this.hueLabel.Text = "0";
			// 
			// saturationBar
			// 
			this.saturationBar.Location = new System.Drawing.Point(8, 83);
			this.saturationBar.Maximum = 100;
			this.saturationBar.Name = "saturationBar";
			this.saturationBar.Value = 10;
			this.saturationBar.Scroll += new System.EventHandler(this.SaturationBarScroll);
			// 
			// saturationLabel
			// 
			this.saturationLabel.Location = new System.Drawing.Point(116, 89);
			this.saturationLabel.Name = "saturationLabel";
			this.saturationLabel.Text = "1.0";
			// 
			// brightBar
			// 
			this.brightBar.Location = new System.Drawing.Point(8, 128);
			this.brightBar.Maximum = 255;
			this.brightBar.Minimum = -255;
			this.brightBar.Name = "brightBar";
			this.brightBar.Scroll += new System.EventHandler(this.BrightBarScroll);
			// 
			// brightnessLabel
			// 
			this.brightnessLabel.Location = new System.Drawing.Point(116, 134);
			this.brightnessLabel.Name = "brightnessLabel";
			this.brightnessLabel.Text = "0";
			// 
			// contrastBar
			// 
			this.contrastBar.Location = new System.Drawing.Point(8, 173);
			this.contrastBar.Maximum = 100;
			this.contrastBar.Name = "contrastBar";
			this.contrastBar.Value = 10;
			this.contrastBar.Scroll += new System.EventHandler(this.ContrastBarScroll);
			// 
			// contrastLabel
			// 
			this.contrastLabel.Location = new System.Drawing.Point(116, 179);
			this.contrastLabel.Name = "contrastLabel";
			this.contrastLabel.Text = "1.0";
			// 
			// sharpBar
			// 
			this.sharpBar.Location = new System.Drawing.Point(8, 218);
			this.sharpBar.Maximum = 200;
			this.sharpBar.Minimum = -10;
			this.sharpBar.Name = "sharpBar";
			this.sharpBar.Scroll += new System.EventHandler(this.SharpBarScroll);
			// 
			// sharpLabel
			// 
			this.sharpLabel.Location = new System.Drawing.Point(116, 224);
			this.sharpLabel.Name = "sharpLabel";
			this.sharpLabel.Text = "0";
			// 
			// contourBar
			// 
			this.contourBar.Location = new System.Drawing.Point(8, 263);
			this.contourBar.Maximum = 10;
			this.contourBar.Name = "contourBar";
			this.contourBar.Scroll += new System.EventHandler(this.ContourBarScroll);
			// 
			// contourLabel
			// 
			this.contourLabel.Location = new System.Drawing.Point(116, 269);
			this.contourLabel.Name = "contourLabel";
			this.contourLabel.Text = "0.0";
			// 
			// deblockBar
			// 
			this.deblockBar.Location = new System.Drawing.Point(8, 308);
			this.deblockBar.Maximum = 60;
			this.deblockBar.Name = "deblockBar";
			this.deblockBar.Scroll += new System.EventHandler(this.DeblockBarScroll);
			// 
			// deblockLabel
			// 
			this.deblockLabel.Location = new System.Drawing.Point(116, 314);
			this.deblockLabel.Name = "deblockLabel";
			this.deblockLabel.Text = "0";
			// 
			// noiseBar
			// 
			this.noiseBar.Location = new System.Drawing.Point(8, 353);
			this.noiseBar.Maximum = 30;
			this.noiseBar.Name = "noiseBar";
			this.noiseBar.Scroll += new System.EventHandler(this.NoiseBarScroll);
			// 
			// noiseLabel
			// 
			this.noiseLabel.Location = new System.Drawing.Point(116, 359);
			this.noiseLabel.Name = "noiseLabel";
			this.noiseLabel.Text = "0";
			// 
			// deinterlaceBox
			// 
			this.deinterlaceBox.Location = new System.Drawing.Point(8, 400);
			this.deinterlaceBox.Name = "deinterlaceBox";
			this.deinterlaceBox.Text = "Deinterlace";
			// 
			// matrixBox
			// 
			this.matrixBox.Location = new System.Drawing.Point(120, 400);
			this.matrixBox.Name = "matrixBox";
			this.matrixBox.Text = "Color matrix";
			// 
			// flipBox
			// 
			this.flipBox.Location = new System.Drawing.Point(8, 426);
			this.flipBox.Name = "flipBox";
			this.flipBox.Text = "Flip";
			// 
			// reverseBox
			// 
			this.reverseBox.Location = new System.Drawing.Point(120, 426);
			this.reverseBox.Name = "reverseBox";
			this.reverseBox.Text = "Reverse";
			// 
			// rotateBox
			// 
			this.rotateBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.rotateBox.Location = new System.Drawing.Point(8, 456);
			this.rotateBox.Name = "rotateBox";
			// 
			// fadeIn
			// 
			this.fadeIn.Location = new System.Drawing.Point(8, 484);
			this.fadeIn.Maximum = new decimal(new int[] {100, 0, 0, 0});
			this.fadeIn.Name = "fadeIn";
			this.fadeIn.Size = new System.Drawing.Size(50, 20);
			// 
			// fadeOut
			// 
			this.fadeOut.Location = new System.Drawing.Point(64, 484);
			this.fadeOut.Maximum = new decimal(new int[] {100, 0, 0, 0});
			this.fadeOut.Name = "fadeOut";
			this.fadeOut.Size = new System.Drawing.Size(50, 20);
			// 
			// subcheckBox
			// 
			this.subcheckBox.Location = new System.Drawing.Point(244, 14);
			this.subcheckBox.Name = "subcheckBox";
			this.subcheckBox.Text = "Subtitles";
			this.subcheckBox.CheckedChanged += new System.EventHandler(this.SubcheckBoxCheckedChanged);
			// 
			// subBox
			// 
			this.subBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.subBox.Enabled = false;
			this.subBox.Location = new System.Drawing.Point(244, 40);
			this.subBox.Name = "subBox";
			this.subBox.Size = new System.Drawing.Size(230, 21);
			// 
			// subtitleBox
			// 
			this.subtitleBox.Location = new System.Drawing.Point(244, 67);
			this.subtitleBox.Name = "subtitleBox";
			this.subtitleBox.Size = new System.Drawing.Size(150, 20);
			// 
			// subtitleButton
			// 
			this.subtitleButton.Location = new System.Drawing.Point(399, 66);
			this.subtitleButton.Name = "subtitleButton";
			this.subtitleButton.Text = "Browse...";
			this.subtitleButton.Click += new System.EventHandler(this.SubtitleButtonClick);
			// 
			// vobsubBox
			// 
			this.vobsubBox.Enabled = false;
			this.vobsubBox.Location = new System.Drawing.Point(244, 92);
			this.vobsubBox.Name = "vobsubBox";
			this.vobsubBox.Size = new System.Drawing.Size(200, 24);
			this.vobsubBox.Text = "VobSub (*.sub / *.idx)";
			// 
			// fontBox
			// 
			this.fontBox.Location = new System.Drawing.Point(244, 121);
			this.fontBox.Name = "fontBox";
			this.fontBox.ReadOnly = true;
			this.fontBox.Size = new System.Drawing.Size(150, 20);
			this.fontBox.Text = "Arial, Size: 18";
			// 
			// fontButton
			// 
			this.fontButton.Enabled = false;
			this.fontButton.Location = new System.Drawing.Point(399, 120);
			this.fontButton.Name = "fontButton";
			this.fontButton.Text = "Font...";
			this.fontButton.Click += new System.EventHandler(this.FontButtonClick);
			// 
			// fontColorBox
			// 
			this.fontColorBox.Enabled = false;
			this.fontColorBox.Location = new System.Drawing.Point(244, 148);
			this.fontColorBox.Name = "fontColorBox";
			this.fontColorBox.Size = new System.Drawing.Size(70, 20);
			this.fontColorBox.Text = "#FFFFFF";
			this.fontColorBox.TextChanged += new System.EventHandler(this.FontColorBoxTextChanged);
			// 
			// colorBox1
			// 
			this.colorBox1.BackColor = System.Drawing.Color.White;
			this.colorBox1.Location = new System.Drawing.Point(318, 148);
			this.colorBox1.Name = "colorBox1";
			this.colorBox1.Size = new System.Drawing.Size(20, 20);
			this.colorBox1.Click += new System.EventHandler(this.ColorBox1Click);
			// 
			// outlineColorBox
			// 
			this.outlineColorBox.Enabled = false;
			this.outlineColorBox.Location = new System.Drawing.Point(350, 148);
			this.outlineColorBox.Name = "outlineColorBox";
			this.outlineColorBox.Size = new System.Drawing.Size(70, 20);
			this.outlineColorBox.Text = "#000000";
			this.outlineColorBox.TextChanged += new System.EventHandler(this.OutlineColorBoxTextChanged);
			// 
			// colorBox2
			// 
			this.colorBox2.BackColor = System.Drawing.Color.Black;
			this.colorBox2.Location = new System.Drawing.Point(424, 148);
			this.colorBox2.Name = "colorBox2";
			this.colorBox2.Size = new System.Drawing.Size(20, 20);
			this.colorBox2.Click += new System.EventHandler(this.ColorBox2Click);
			// 
			// charSpaceUpDown
			// 
			this.charSpaceUpDown.Enabled = false;
			this.charSpaceUpDown.Location = new System.Drawing.Point(244, 174);
			this.charSpaceUpDown.Maximum = new decimal(new int[] {50, 0, 0, 0});
			this.charSpaceUpDown.Minimum = new decimal(new int[] {10, 0, 0, -2147483648});
			this.charSpaceUpDown.Name = "charSpaceUpDown";
			this.charSpaceUpDown.Size = new System.Drawing.Size(50, 20);
			// 
			// subtitleDefault
			// 
			this.subtitleDefault.Checked = true;
			this.subtitleDefault.Enabled = false;
			this.subtitleDefault.Location = new System.Drawing.Point(244, 198);
			this.subtitleDefault.Name = "subtitleDefault";
			this.subtitleDefault.Size = new System.Drawing.Size(140, 24);
			this.subtitleDefault.Text = "Default position";
			this.subtitleDefault.CheckedChanged += new System.EventHandler(this.SubtitleDefaultCheckedChanged);
			// 
			// customSubPos
			// 
			this.customSubPos.Enabled = false;
			this.customSubPos.Location = new System.Drawing.Point(390, 200);
			this.customSubPos.Maximum = new decimal(new int[] {9, 0, 0, 0});
			this.customSubPos.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.customSubPos.Name = "customSubPos";
			this.customSubPos.Size = new System.Drawing.Size(50, 20);
			this.customSubPos.Value = new decimal(new int[] {8, 0, 0, 0});
			// 
			// shadowBox
			// 
			this.shadowBox.Location = new System.Drawing.Point(244, 224);
			this.shadowBox.Name = "shadowBox";
			this.shadowBox.Text = "Shadow";
			// 
			// opacityBar
			// 
			this.opacityBar.Location = new System.Drawing.Point(244, 250);
			this.opacityBar.Maximum = 100;
			this.opacityBar.Name = "opacityBar";
			this.opacityBar.Value = 50;
			this.opacityBar.Scroll += new System.EventHandler(this.OpacityBarScroll);
			// 
			// opacityLabel
			// 
			this.opacityLabel.Location = new System.Drawing.Point(352, 256);
			this.opacityLabel.Name = "opacityLabel";
			this.opacityLabel.Text = "50";
			// 
			// distanceBar
			// 
			this.distanceBar.Location = new System.Drawing.Point(244, 295);
			this.distanceBar.Maximum = 10;
			this.distanceBar.Name = "distanceBar";
			this.distanceBar.Value = 2;
			this.distanceBar.Scroll += new System.EventHandler(this.DistanceBarScroll);
			// 
			// distanceLabel
			// 
			this.distanceLabel.Location = new System.Drawing.Point(352, 301);
			this.distanceLabel.Name = "distanceLabel";
			this.distanceLabel.Text = "2";
			// 
			// extraPage
			// 
			this.extraPage.Controls.Add(this.groupBox7);
			this.extraPage.Name = "extraPage";
			this.extraPage.Text = "Logo / Encoder";
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.logoBox);
			this.groupBox7.Controls.Add(this.logoPath);
			this.groupBox7.Controls.Add(this.posButton1);
			this.groupBox7.Controls.Add(this.posButton2);
			this.groupBox7.Controls.Add(this.posButton3);
			this.groupBox7.Controls.Add(this.posButton4);
			this.groupBox7.Controls.Add(this.logoX);
			this.groupBox7.Controls.Add(this.logoY);
			this.groupBox7.Controls.Add(this.logoBar);
			this.groupBox7.Controls.Add(this.logoLabel);
			this.groupBox7.Controls.Add(this.fadeLogoIn);
			this.groupBox7.Controls.Add(this.fadeLogoOut);
			this.groupBox7.Controls.Add(this.quantizerMinBox);
			this.groupBox7.Controls.Add(this.quantizerMaxBox);
			this.groupBox7.Controls.Add(this.crfBar);
			this.groupBox7.Controls.Add(this.crfLabel);
			this.groupBox7.Controls.Add(this.threads);
			this.groupBox7.Controls.Add(this.macroBox);
			this.groupBox7.Controls.Add(this.cmpBox);
			this.groupBox7.Controls.Add(this.motionBar);
			this.groupBox7.Controls.Add(this.motionLabel);
			this.groupBox7.Controls.Add(this.trellisBar);
			this.groupBox7.Controls.Add(this.trellisLabel);
			this.groupBox7.Controls.Add(this.rangeBar);
			this.groupBox7.Controls.Add(this.rangeLabel);
			this.groupBox7.Controls.Add(this.bframeBar);
			this.groupBox7.Controls.Add(this.bframeLabel);
			this.groupBox7.Controls.Add(this.DecisionBar);
			this.groupBox7.Controls.Add(this.pDecisionLabel);
			this.groupBox7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Text = "Logo | qmin-qmax, CRF, threads, cmp, motion, trellis, range, B-frames, decision";
			// 
			// logoBox
			// 
			this.logoBox.Location = new System.Drawing.Point(8, 14);
			this.logoBox.Name = "logoBox";
			this.logoBox.Size = new System.Drawing.Size(200, 24);
			this.logoBox.Text = "Logo / watermark";
			this.logoBox.CheckedChanged += new System.EventHandler(this.LogoBoxCheckedChanged);
			// 
			// logoPath
			// 
			this.logoPath.Location = new System.Drawing.Point(8, 40);
			this.logoPath.Name = "logoPath";
			this.logoPath.Size = new System.Drawing.Size(224, 20);
			// 
			// posButton1
			// 
			this.posButton1.Location = new System.Drawing.Point(8, 64);
			this.posButton1.Name = "posButton1";
			this.posButton1.Text = "Top left";
			// 
			// posButton2
			// 
			this.posButton2.Location = new System.Drawing.Point(120, 64);
			this.posButton2.Name = "posButton2";
			this.posButton2.Text = "Top right";
			// 
			// posButton3
			// 
			this.posButton3.Location = new System.Drawing.Point(8, 88);
			this.posButton3.Name = "posButton3";
			this.posButton3.Text = "Bottom left";
			// 
			// posButton4
			// 
			this.posButton4.Checked = true;
			this.posButton4.Location = new System.Drawing.Point(120, 88);
			this.posButton4.Name = "posButton4";
			this.posButton4.Text = "Bottom right";
			// 
			// logoX
			// 
			this.logoX.Location = new System.Drawing.Point(8, 116);
			this.logoX.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.logoX.Name = "logoX";
			this.logoX.Size = new System.Drawing.Size(60, 20);
			// 
			// logoY
			// 
			this.logoY.Location = new System.Drawing.Point(74, 116);
			this.logoY.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.logoY.Name = "logoY";
			this.logoY.Size = new System.Drawing.Size(60, 20);
			// 
			// logoBar
			// 
			this.logoBar.Location = new System.Drawing.Point(8, 142);
			this.logoBar.Maximum = 100;
			this.logoBar.Name = "logoBar";
			this.logoBar.Value = 100;
			this.logoBar.Scroll += new System.EventHandler(this.LogoBarScroll);
			// 
			// logoLabel
			// 
			this.logoLabel.Location = new System.Drawing.Point(116, 148);
			this.logoLabel.Name = "logoLabel";
			this.logoLabel.Text = "100";
			// 
			// fadeLogoIn
			// 
			this.fadeLogoIn.Location = new System.Drawing.Point(8, 192);
			this.fadeLogoIn.Maximum = new decimal(new int[] {100, 0, 0, 0});
			this.fadeLogoIn.Name = "fadeLogoIn";
			this.fadeLogoIn.Size = new System.Drawing.Size(50, 20);
			// 
			// fadeLogoOut
			// 
			this.fadeLogoOut.Location = new System.Drawing.Point(64, 192);
			this.fadeLogoOut.Maximum = new decimal(new int[] {100, 0, 0, 0});
			this.fadeLogoOut.Name = "fadeLogoOut";
			this.fadeLogoOut.Size = new System.Drawing.Size(50, 20);
			// 
			// quantizerMinBox
			// 
			this.quantizerMinBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.quantizerMinBox.Location = new System.Drawing.Point(244, 16);
			this.quantizerMinBox.Name = "quantizerMinBox";
			this.quantizerMinBox.Size = new System.Drawing.Size(60, 21);
			this.quantizerMinBox.SelectedIndexChanged += new System.EventHandler(this.QuantizerMinBoxSelectedIndexChanged);
			// 
			// quantizerMaxBox
			// 
			this.quantizerMaxBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.quantizerMaxBox.Location = new System.Drawing.Point(310, 16);
			this.quantizerMaxBox.Name = "quantizerMaxBox";
			this.quantizerMaxBox.Size = new System.Drawing.Size(60, 21);
			this.quantizerMaxBox.SelectedIndexChanged += new System.EventHandler(this.QuantizerMaxBoxSelectedIndexChanged);
			// 
			// crfBar
			// 
			this.crfBar.Location = new System.Drawing.Point(244, 42);
			this.crfBar.Maximum = 51;
			this.crfBar.Name = "crfBar";
			this.crfBar.Scroll += new System.EventHandler(this.CrfBarScroll);
			// 
			// crfLabel
			// 
			this.crfLabel.Location = new System.Drawing.Point(352, 48);
			this.crfLabel.Name = "crfLabel";
			this.crfLabel.Text = "0";
			// 
			// threads
			// 
			this.threads.Location = new System.Drawing.Point(244, 92);
			this.threads.Maximum = new decimal(new int[] {64, 0, 0, 0});
			this.threads.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.threads.Name = "threads";
			this.threads.Size = new System.Drawing.Size(60, 20);
			// 
			// macroBox
			// 
			this.macroBox.Location = new System.Drawing.Point(244, 116);
			this.macroBox.Name = "macroBox";
			this.macroBox.Size = new System.Drawing.Size(200, 24);
			this.macroBox.Text = "Macroblock decision";
			// 
			// cmpBox
			// 
			this.cmpBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmpBox.Location = new System.Drawing.Point(244, 144);
			this.cmpBox.Name = "cmpBox";
			// 
			// motionBar
			// 
			this.motionBar.Location = new System.Drawing.Point(244, 170);
			this.motionBar.Maximum = 8;
			this.motionBar.Name = "motionBar";
			this.motionBar.Value = 5;
			this.motionBar.Scroll += new System.EventHandler(this.MotionBarScroll);
			// 
			// motionLabel
			// 
			this.motionLabel.Location = new System.Drawing.Point(352, 176);
			this.motionLabel.Name = "motionLabel";
			this.motionLabel.Text = "5";
			// 
			// trellisBar
			// 
			this.trellisBar.Location = new System.Drawing.Point(244, 215);
			this.trellisBar.Maximum = 2;
			this.trellisBar.Name = "trellisBar";
			this.trellisBar.Value = 1;
			this.trellisBar.Scroll += new System.EventHandler(this.TrellisBarScroll);
			// 
			// trellisLabel
			// 
			this.trellisLabel.Location = new System.Drawing.Point(352, 221);
			this.trellisLabel.Name = "trellisLabel";
			this.trellisLabel.Text = "1";
			// 
			// rangeBar
			// 
			this.rangeBar.Location = new System.Drawing.Point(244, 260);
			this.rangeBar.Maximum = 24;
			this.rangeBar.Name = "rangeBar";
			this.rangeBar.Value = 16;
			this.rangeBar.Scroll += new System.EventHandler(this.RangeBarScroll);
			// 
			// rangeLabel
			// 
			this.rangeLabel.Location = new System.Drawing.Point(352, 266);
			this.rangeLabel.Name = "rangeLabel";
			this.rangeLabel.Text = "16";
			// 
			// bframeBar
			// 
			this.bframeBar.Location = new System.Drawing.Point(244, 305);
			this.bframeBar.Maximum = 16;
			this.bframeBar.Name = "bframeBar";
			this.bframeBar.Value = 2;
			this.bframeBar.Scroll += new System.EventHandler(this.BframeBarScroll);
			// 
			// bframeLabel
			// 
			this.bframeLabel.Location = new System.Drawing.Point(352, 311);
			this.bframeLabel.Name = "bframeLabel";
			this.bframeLabel.Text = "2";
			// 
			// DecisionBar
			// 
			this.DecisionBar.Location = new System.Drawing.Point(244, 350);
			this.DecisionBar.Maximum = 9;
			this.DecisionBar.Minimum = 1;
			this.DecisionBar.Name = "DecisionBar";
			this.DecisionBar.Value = 6;
			this.DecisionBar.Scroll += new System.EventHandler(this.DecisionBarScroll);
			// 
			// pDecisionLabel
			// 
			this.pDecisionLabel.Location = new System.Drawing.Point(352, 356);
			this.pDecisionLabel.Name = "pDecisionLabel";
			this.pDecisionLabel.Text = "6";
			// 
			// optionsPage
			// 
			this.optionsPage.Controls.Add(this.priorityBox);
			this.optionsPage.Controls.Add(this.languageBox);
			this.optionsPage.Controls.Add(this.alangBox);
			this.optionsPage.Controls.Add(this.slangBox);
			this.optionsPage.Controls.Add(this.previewBox);
			this.optionsPage.Controls.Add(this.playSound);
			this.optionsPage.Controls.Add(this.openFolder);
			this.optionsPage.Controls.Add(this.engineUpdate);
			this.optionsPage.Controls.Add(this.shutdownBox);
			this.optionsPage.Name = "optionsPage";
			this.optionsPage.Text = "Options";
			// 
			// priorityBox
			// 
			this.priorityBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.priorityBox.Location = new System.Drawing.Point(8, 8);
			this.priorityBox.Name = "priorityBox";
			this.priorityBox.SelectedIndexChanged += new System.EventHandler(this.PriorityBoxSelectedIndexChanged);
			// 
			// languageBox
			// 
			this.languageBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.languageBox.Location = new System.Drawing.Point(8, 36);
			this.languageBox.Name = "languageBox";
			this.languageBox.SelectedIndexChanged += new System.EventHandler(this.LanguageBoxSelectedIndexChanged);
			// 
			// alangBox
			// 
			this.alangBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.alangBox.Location = new System.Drawing.Point(8, 64);
			this.alangBox.Name = "alangBox";
			this.alangBox.Size = new System.Drawing.Size(200, 21);
			this.alangBox.SelectedIndexChanged += new System.EventHandler(this.AlangBoxSelectedIndexChanged);
			// 
			// slangBox
			// 
			this.slangBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.slangBox.Location = new System.Drawing.Point(8, 92);
			this.slangBox.Name = "slangBox";
			this.slangBox.Size = new System.Drawing.Size(200, 21);
			this.slangBox.SelectedIndexChanged += new System.EventHandler(this.SlangBoxSelectedIndexChanged);
			// 
			// previewBox
			// 
			this.previewBox.Location = new System.Drawing.Point(8, 120);
			this.previewBox.Name = "previewBox";
			this.previewBox.Size = new System.Drawing.Size(300, 24);
			this.previewBox.Text = "Show a preview while converting";
			this.previewBox.CheckedChanged += new System.EventHandler(this.PreviewBoxCheckedChanged);
			// 
			// playSound
			// 
			this.playSound.Checked = true;
			this.playSound.Location = new System.Drawing.Point(8, 144);
			this.playSound.Name = "playSound";
			this.playSound.Size = new System.Drawing.Size(300, 24);
			this.playSound.Text = "Play a sound when done";
			this.playSound.CheckedChanged += new System.EventHandler(this.PlaySoundCheckedChanged);
			// 
			// openFolder
			// 
			this.openFolder.Checked = true;
			this.openFolder.Location = new System.Drawing.Point(8, 168);
			this.openFolder.Name = "openFolder";
			this.openFolder.Size = new System.Drawing.Size(300, 24);
			this.openFolder.Text = "Open the output folder when done";
			this.openFolder.CheckedChanged += new System.EventHandler(this.OpenFolderCheckedChanged);
			// 
			// engineUpdate
			// 
			this.engineUpdate.Location = new System.Drawing.Point(8, 192);
			this.engineUpdate.Name = "engineUpdate";
			this.engineUpdate.Size = new System.Drawing.Size(300, 24);
			this.engineUpdate.Text = "Check for engine updates";
			this.engineUpdate.CheckedChanged += new System.EventHandler(this.EngineUpdateCheckedChanged);
			// 
			// shutdownBox
			// 
			this.shutdownBox.Location = new System.Drawing.Point(8, 216);
			this.shutdownBox.Name = "shutdownBox";
			this.shutdownBox.Size = new System.Drawing.Size(300, 24);
			this.shutdownBox.Text = "Shut down the computer when done";
			// 
			// newsPage
			// 
			this.newsPage.Controls.Add(this.webBrowser1);
			this.newsPage.Name = "newsPage";
			this.newsPage.Text = "News";
			// 
			// webBrowser1
			// 
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Visible = false;
			// 
			// markerBoxStart
			// 
			this.markerBoxStart.BackColor = System.Drawing.Color.Green;
			this.markerBoxStart.Location = new System.Drawing.Point(64, 629);
			this.markerBoxStart.Name = "markerBoxStart";
			this.markerBoxStart.Size = new System.Drawing.Size(5, 10);
			this.markerBoxStart.Visible = false;
			// 
			// markerBoxStop
			// 
			this.markerBoxStop.BackColor = System.Drawing.Color.Red;
			this.markerBoxStop.Location = new System.Drawing.Point(72, 629);
			this.markerBoxStop.Name = "markerBoxStop";
			this.markerBoxStop.Size = new System.Drawing.Size(5, 10);
			this.markerBoxStop.Visible = false;
			// 
			// screenshotPos
			// 
			this.screenshotPos.BackColor = System.Drawing.Color.Blue;
			this.screenshotPos.Location = new System.Drawing.Point(80, 629);
			this.screenshotPos.Name = "screenshotPos";
			this.screenshotPos.Size = new System.Drawing.Size(5, 10);
			this.screenshotPos.Visible = false;
			// 
			// logoMarkStart
			// 
			this.logoMarkStart.BackColor = System.Drawing.Color.Orange;
			this.logoMarkStart.Location = new System.Drawing.Point(88, 629);
			this.logoMarkStart.Name = "logoMarkStart";
			this.logoMarkStart.Size = new System.Drawing.Size(5, 10);
			this.logoMarkStart.Visible = false;
			// 
			// logoMarkStop
			// 
			this.logoMarkStop.BackColor = System.Drawing.Color.Purple;
			this.logoMarkStop.Location = new System.Drawing.Point(96, 629);
			this.logoMarkStop.Name = "logoMarkStop";
			this.logoMarkStop.Size = new System.Drawing.Size(5, 10);
			this.logoMarkStop.Visible = false;
			// 
			// trimBar
			// 
			this.trimBar.Location = new System.Drawing.Point(64, 641);
			this.trimBar.Maximum = 100;
			this.trimBar.Name = "trimBar";
			this.trimBar.Size = new System.Drawing.Size(600, 45);
			this.trimBar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trimBar.Scroll += new System.EventHandler(this.TrimBarScroll);
			// 
			// trimPlay
			// 
			this.trimPlay.Location = new System.Drawing.Point(8, 641);
			this.trimPlay.Name = "trimPlay";
			this.trimPlay.Size = new System.Drawing.Size(50, 23);
			this.trimPlay.Text = "Play";
			this.trimPlay.Click += new System.EventHandler(this.TrimPlayClick);
			// 
			// trimStop
			// 
			this.trimStop.Enabled = false;
			this.trimStop.Location = new System.Drawing.Point(8, 665);
			this.trimStop.Name = "trimStop";
			this.trimStop.Size = new System.Drawing.Size(50, 23);
			this.trimStop.Text = "Stop";
			this.trimStop.Click += new System.EventHandler(this.TrimStopClick);
			// 
			// trimBack
			// 
			this.trimBack.Location = new System.Drawing.Point(670, 641);
			this.trimBack.Name = "trimBack";
			this.trimBack.Size = new System.Drawing.Size(30, 23);
			this.trimBack.Text = "<";
			this.trimBack.Click += new System.EventHandler(this.TrimBackClick);
			// 
			// trimFwd
			// 
			this.trimFwd.Location = new System.Drawing.Point(704, 641);
			this.trimFwd.Name = "trimFwd";
			this.trimFwd.Size = new System.Drawing.Size(30, 23);
			this.trimFwd.Text = ">";
			this.trimFwd.Click += new System.EventHandler(this.TrimFwdClick);
			// 
			// goStart
			// 
			this.goStart.Location = new System.Drawing.Point(740, 641);
			this.goStart.Name = "goStart";
			this.goStart.Text = "Start";
			this.goStart.Click += new System.EventHandler(this.StartMarkerClick);
			// 
			// goStop
			// 
			this.goStop.Location = new System.Drawing.Point(819, 641);
			this.goStop.Name = "goStop";
			this.goStop.Text = "End";
			this.goStop.Click += new System.EventHandler(this.GoStopClick);
			// 
			// goScreenshot
			// 
			this.goScreenshot.Location = new System.Drawing.Point(898, 641);
			this.goScreenshot.Name = "goScreenshot";
			this.goScreenshot.Size = new System.Drawing.Size(94, 23);
			this.goScreenshot.Text = "Thumbnail";
			this.goScreenshot.Click += new System.EventHandler(this.GoScreenshotClick);
			// 
			// posLabel
			// 
			this.posLabel.Location = new System.Drawing.Point(670, 670);
			this.posLabel.Name = "posLabel";
			this.posLabel.Size = new System.Drawing.Size(200, 15);
			this.posLabel.Text = "Pos: 00:00:00.000";
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.Timer1Tick);
			// 
			// logTimer
			// 
			this.logTimer.Interval = 1000;
			this.logTimer.Tick += new System.EventHandler(this.LogTimerTick);
			// 
			// CLtimer
			// 
			this.CLtimer.Interval = 1000;
			this.CLtimer.Tick += new System.EventHandler(this.CLtimerTick);
			// 
			// trimTimer
			// 
			this.trimTimer.Interval = 16;
			this.trimTimer.Tick += new System.EventHandler(this.TrimTimerTick);
			// 
			// playTimer
			// 
			this.playTimer.Interval = 100;
			this.playTimer.Tick += new System.EventHandler(this.PlayTimerTick);
			// 
			// picTimer
			// 
			this.picTimer.Interval = 1000;
			this.picTimer.Tick += new System.EventHandler(this.PicTimerTick);
			// 
			// shutdownTimer
			// 
			this.shutdownTimer.Interval = 1000;
			this.shutdownTimer.Tick += new System.EventHandler(this.ShutdownTimerTick);
			// 
			// serverTimer
			// 
			this.serverTimer.Interval = 1000;
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.Text = "PSPVC standing by...";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Multiselect = true;
			// 
			// saveFileDialog1
			// 
			// 
			// colorDialog1
			// 
			// 
			// fontDialog1
			// 
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1000, 712);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.jobBox);
			this.Controls.Add(this.batchjobs);
			this.Controls.Add(this.buttonJob);
			this.Controls.Add(this.updateButton);
			this.Controls.Add(this.deleteButton);
			this.Controls.Add(this.trashButton);
			this.Controls.Add(this.saveJobs);
			this.Controls.Add(this.joinBox);
			this.Controls.Add(this.previewVideo);
			this.Controls.Add(this.fullDisplay);
			this.Controls.Add(this.screenshotPic);
			this.Controls.Add(this.iconPreview);
			this.Controls.Add(this.replayButton);
			this.Controls.Add(this.stopButton);
			this.Controls.Add(this.moveToPSP);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.progressText);
			this.Controls.Add(this.settingsControl);
			this.Controls.Add(this.markerBoxStart);
			this.Controls.Add(this.markerBoxStop);
			this.Controls.Add(this.screenshotPos);
			this.Controls.Add(this.logoMarkStart);
			this.Controls.Add(this.logoMarkStop);
			this.Controls.Add(this.trimBar);
			this.Controls.Add(this.trimPlay);
			this.Controls.Add(this.trimStop);
			this.Controls.Add(this.trimBack);
			this.Controls.Add(this.trimFwd);
			this.Controls.Add(this.goStart);
			this.Controls.Add(this.goStop);
			this.Controls.Add(this.goScreenshot);
			this.Controls.Add(this.posLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PSP Video Converter";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFormClosing);
			this.Load += new System.EventHandler(this.MainFormLoad);
		}
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton toolStripStart;
		private System.Windows.Forms.ToolStripButton toolStripStop;
		private System.Windows.Forms.ToolStripButton toolStripUpload;
		private System.Windows.Forms.ToolStripComboBox toolStripPriority;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
		private System.Windows.Forms.ToolStripStatusLabel statusLabel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TabControl sourceControl;
		private System.Windows.Forms.TabPage sourcePage;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.CheckBox allFiles;
		private System.Windows.Forms.TabPage downloadPage;
		private System.Windows.Forms.TextBox urlBox;
		private System.Windows.Forms.Button downloadButton;
		private System.Windows.Forms.TextBox FilenameBox;
		private System.Windows.Forms.ComboBox serverBox;
		private System.Windows.Forms.Button cancelDownload;
		private System.Windows.Forms.CheckBox autoconvertBox;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.TabPage DVDtab;
		private System.Windows.Forms.ComboBox SourceBox;
		private System.Windows.Forms.TextBox titleBox;
		private System.Windows.Forms.TextBox folderPath;
		private System.Windows.Forms.ComboBox presetBox;
		private System.Windows.Forms.Button savePreset;
		private System.Windows.Forms.ComboBox deviceBox;
		private System.Windows.Forms.Label videoInfo;
		private System.Windows.Forms.Label audioInfo;
		private System.Windows.Forms.ComboBox jobBox;
		private System.Windows.Forms.Label batchjobs;
		private System.Windows.Forms.Button buttonJob;
		private System.Windows.Forms.Button updateButton;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button trashButton;
		private System.Windows.Forms.Button saveJobs;
		private System.Windows.Forms.CheckBox joinBox;
		private System.Windows.Forms.Panel previewVideo;
		private System.Windows.Forms.Button fullDisplay;
		private System.Windows.Forms.PictureBox screenshotPic;
		private System.Windows.Forms.PictureBox iconPreview;
		private System.Windows.Forms.Button replayButton;
		private System.Windows.Forms.Button stopButton;
		private System.Windows.Forms.Button moveToPSP;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label progressText;
		private System.Windows.Forms.TabControl settingsControl;
		private System.Windows.Forms.TabPage audioPage;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox trackBox;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.ComboBox comboBox3;
		private System.Windows.Forms.CheckBox arepairBox;
		private System.Windows.Forms.CheckBox audioOnly;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.Label volLabel;
		private System.Windows.Forms.TrackBar delayBar;
		private System.Windows.Forms.Label delayLabel;
		private System.Windows.Forms.TabPage videoPage;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.ComboBox bitrateBox;
		private System.Windows.Forms.TextBox filesizeBox;
		private System.Windows.Forms.ComboBox framerateBox;
		private System.Windows.Forms.ComboBox resizeBox;
		private System.Windows.Forms.ComboBox resolutionBox;
		private System.Windows.Forms.TextBox customResX;
		private System.Windows.Forms.TextBox customResY;
		private System.Windows.Forms.ComboBox aspectBox;
		private System.Windows.Forms.CheckBox codecBox;
		private System.Windows.Forms.Panel passPanel;
		private System.Windows.Forms.RadioButton pass1;
		private System.Windows.Forms.RadioButton pass2;
		private System.Windows.Forms.CheckBox forceBox;
		private System.Windows.Forms.CheckBox padBox;
		private System.Windows.Forms.CheckBox enableCropBox;
		private System.Windows.Forms.TextBox padHexBox;
		private System.Windows.Forms.PictureBox padColBox;
		private System.Windows.Forms.RadioButton cropAutoButton;
		private System.Windows.Forms.RadioButton cropButton;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.NumericUpDown padUp;
		private System.Windows.Forms.NumericUpDown padLeft;
		private System.Windows.Forms.NumericUpDown padRight;
		private System.Windows.Forms.NumericUpDown padDown;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.NumericUpDown cropUp;
		private System.Windows.Forms.NumericUpDown cropLeft;
		private System.Windows.Forms.NumericUpDown cropRight;
		private System.Windows.Forms.NumericUpDown cropDown;
		private System.Windows.Forms.CheckBox screenshotRandomBox;
		private System.Windows.Forms.TabPage filterPage;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.CheckBox tweakBox;
		private System.Windows.Forms.TrackBar hueBar;
		private System.Windows.Forms.Label hueLabel;
		private System.Windows.Forms.TrackBar saturationBar;
		private System.Windows.Forms.Label saturationLabel;
		private System.Windows.Forms.TrackBar brightBar;
		private System.Windows.Forms.Label brightnessLabel;
		private System.Windows.Forms.TrackBar contrastBar;
		private System.Windows.Forms.Label contrastLabel;
		private System.Windows.Forms.TrackBar sharpBar;
		private System.Windows.Forms.Label sharpLabel;
		private System.Windows.Forms.TrackBar contourBar;
		private System.Windows.Forms.Label contourLabel;
		private System.Windows.Forms.TrackBar deblockBar;
		private System.Windows.Forms.Label deblockLabel;
		private System.Windows.Forms.TrackBar noiseBar;
		private System.Windows.Forms.Label noiseLabel;
		private System.Windows.Forms.CheckBox deinterlaceBox;
		private System.Windows.Forms.CheckBox matrixBox;
		private System.Windows.Forms.CheckBox flipBox;
		private System.Windows.Forms.CheckBox reverseBox;
		private System.Windows.Forms.ComboBox rotateBox;
		private System.Windows.Forms.NumericUpDown fadeIn;
		private System.Windows.Forms.NumericUpDown fadeOut;
		private System.Windows.Forms.CheckBox subcheckBox;
		private System.Windows.Forms.ComboBox subBox;
		private System.Windows.Forms.TextBox subtitleBox;
		private System.Windows.Forms.Button subtitleButton;
		private System.Windows.Forms.CheckBox vobsubBox;
		private System.Windows.Forms.TextBox fontBox;
		private System.Windows.Forms.Button fontButton;
		private System.Windows.Forms.TextBox fontColorBox;
		private System.Windows.Forms.PictureBox colorBox1;
		private System.Windows.Forms.TextBox outlineColorBox;
		private System.Windows.Forms.PictureBox colorBox2;
		private System.Windows.Forms.NumericUpDown charSpaceUpDown;
		private System.Windows.Forms.CheckBox subtitleDefault;
		private System.Windows.Forms.NumericUpDown customSubPos;
		private System.Windows.Forms.CheckBox shadowBox;
		private System.Windows.Forms.TrackBar opacityBar;
		private System.Windows.Forms.Label opacityLabel;
		private System.Windows.Forms.TrackBar distanceBar;
		private System.Windows.Forms.Label distanceLabel;
		private System.Windows.Forms.TabPage extraPage;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.CheckBox logoBox;
		private System.Windows.Forms.TextBox logoPath;
		private System.Windows.Forms.RadioButton posButton1;
		private System.Windows.Forms.RadioButton posButton2;
		private System.Windows.Forms.RadioButton posButton3;
		private System.Windows.Forms.RadioButton posButton4;
		private System.Windows.Forms.NumericUpDown logoX;
		private System.Windows.Forms.NumericUpDown logoY;
		private System.Windows.Forms.TrackBar logoBar;
		private System.Windows.Forms.Label logoLabel;
		private System.Windows.Forms.NumericUpDown fadeLogoIn;
		private System.Windows.Forms.NumericUpDown fadeLogoOut;
		private System.Windows.Forms.ComboBox quantizerMinBox;
		private System.Windows.Forms.ComboBox quantizerMaxBox;
		private System.Windows.Forms.TrackBar crfBar;
		private System.Windows.Forms.Label crfLabel;
		private System.Windows.Forms.NumericUpDown threads;
		private System.Windows.Forms.CheckBox macroBox;
		private System.Windows.Forms.ComboBox cmpBox;
		private System.Windows.Forms.TrackBar motionBar;
		private System.Windows.Forms.Label motionLabel;
		private System.Windows.Forms.TrackBar trellisBar;
		private System.Windows.Forms.Label trellisLabel;
		private System.Windows.Forms.TrackBar rangeBar;
		private System.Windows.Forms.Label rangeLabel;
		private System.Windows.Forms.TrackBar bframeBar;
		private System.Windows.Forms.Label bframeLabel;
		private System.Windows.Forms.TrackBar DecisionBar;
		private System.Windows.Forms.Label pDecisionLabel;
		private System.Windows.Forms.TabPage optionsPage;
		private System.Windows.Forms.ComboBox priorityBox;
		private System.Windows.Forms.ComboBox languageBox;
		private System.Windows.Forms.ComboBox alangBox;
		private System.Windows.Forms.ComboBox slangBox;
		private System.Windows.Forms.CheckBox previewBox;
		private System.Windows.Forms.CheckBox playSound;
		private System.Windows.Forms.CheckBox openFolder;
		private System.Windows.Forms.CheckBox engineUpdate;
		private System.Windows.Forms.CheckBox shutdownBox;
		private System.Windows.Forms.TabPage newsPage;
		private System.Windows.Forms.WebBrowser webBrowser1;
		private System.Windows.Forms.PictureBox markerBoxStart;
		private System.Windows.Forms.PictureBox markerBoxStop;
		private System.Windows.Forms.PictureBox screenshotPos;
		private System.Windows.Forms.PictureBox logoMarkStart;
		private System.Windows.Forms.PictureBox logoMarkStop;
		private System.Windows.Forms.TrackBar trimBar;
		private System.Windows.Forms.Button trimPlay;
		private System.Windows.Forms.Button trimStop;
		private System.Windows.Forms.Button trimBack;
		private System.Windows.Forms.Button trimFwd;
		private System.Windows.Forms.Button goStart;
		private System.Windows.Forms.Button goStop;
		private System.Windows.Forms.Button goScreenshot;
		private System.Windows.Forms.Label posLabel;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Timer logTimer;
		private System.Windows.Forms.Timer CLtimer;
		private System.Windows.Forms.Timer trimTimer;
		private System.Windows.Forms.Timer playTimer;
		private System.Windows.Forms.Timer picTimer;
		private System.Windows.Forms.Timer shutdownTimer;
		private System.Windows.Forms.Timer serverTimer;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.FontDialog fontDialog1;
	}
}
