/*
 * Holds the main form's handlers for presets, join settings, output bitrate, copying to the PSP
 * and the trim preview. SetPreset reads a preset XML file into the form's controls.
 * JoinBoxCheckedChanged writes the current audio and video choices to join.xml. ToPSP finds a
 * memory stick by its marker files, checks free space with StickSize, and hands each file to
 * makeMove; makeMove clears upload_status when the user cancels or the copy fails. The preview
 * code shares video, video_fps, videoError and trimBar, so trimBar positions are frame numbers
 * that are converted to seconds by dividing by video_fps.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Management;
using System.Xml;
using System.Web;
using Microsoft.VisualBasic;
using Microsoft.DirectX.AudioVideoPlayback;
using System.Resources;
using System.Drawing.Imaging;

namespace PSP
{
  public partial class MainForm : Form
  {
    
    #region SetPreset
    
    /// <summary>
    /// Walks every element in the preset file and applies its text to the control of the same key;
    /// keys that are not matched are ignored. List values are stored as SelectedIndex numbers, not
    /// as the item labels. Any parse failure or out-of-range control value shows preset_err and
    /// stops, and settings applied before that point stay in place.
    /// </summary>
    void SetPreset(string PresetPath)
    {
     XmlTextReader reader = new XmlTextReader(PresetPath);
     // An exception thrown by Read itself comes before the try block and goes to the caller.
     while (reader.Read()) {
          try
          {
          if (reader.NodeType == XmlNodeType.Element) {
           string element = reader.LocalName;
           // ReadString returns the element's text content, which is then parsed according to the
           // case below.
           string value = reader.ReadString();
           switch(element) {

            case "killvideo":
             audioOnly.Checked = Convert.ToBoolean(value); break;
            case "abitrate":
             comboBox1.SelectedIndex = Int32.Parse(value); break;
            case "frequency":
             comboBox2.SelectedIndex = Int32.Parse(value); break;
            case "channels":
             comboBox3.SelectedIndex = Int32.Parse(value); break;
            case "arepair":
             arepairBox.Checked = Convert.ToBoolean(value); break;
            case "volume":
             trackBar1.Value = Int32.Parse(value);
             // Volume values above 800 are shown as AUTO instead of a number.
             if (Int32.Parse(value) > 800)
              volLabel.Text = "AUTO";
             else
              volLabel.Text = value; break;          
            case "delay":
             delayBar.Value = Int32.Parse(value);
             // Adding 0.00M gives the value a decimal scale, so a stored 250 is shown as 2.5 with
             // trailing zeros after the division by 100; a comma separator is then replaced by a
             // dot.
             decimal num = decimal.Parse(value) + 0.00M;
             delayLabel.Text = (num/100).ToString().Replace(",", ".");
             // The reserved value 2001 replaces the number with AUTO.
             if (delayBar.Value == 2001)
              delayLabel.Text = "AUTO"; 
             break;          
            case "vbitrate":
             bitrateBox.SelectedIndex = Int32.Parse(value); break;
            case "framerate":
             framerateBox.SelectedIndex = Int32.Parse(value); break;
            case "resolution":
             resolutionBox.SelectedIndex = Int32.Parse(value); break;
            case "resize":
             resizeBox.SelectedIndex = Int32.Parse(value); break;
            case "aspect":
             aspectBox.SelectedIndex = Int32.Parse(value); break;
            case "codec":
             codecBox.Checked = Convert.ToBoolean(value);
             // When ServerAVC holds one of these two strings, it overrides the codec flag read
             // from the preset.
             if (ServerAVC == "avc_false")
              codecBox.Checked = false;
             else if (ServerAVC == "avc_true")
              codecBox.Checked = true; break;
            case "device":
             deviceBox.SelectedIndex = Int32.Parse(value); break;
            case "pass":
             pass1.Checked = Convert.ToBoolean(value);
             // The preset stores only the first-pass flag, so a false value selects pass2 instead.
             if(!pass1.Checked) pass2.Checked = true; break;
            case "pad":
             padBox.Checked = Convert.ToBoolean(value); break;
            case "padcolor":
             padHexBox.Text = value;
             // FromHtml turns the stored hex text into the swatch colour; text that is not a valid
             // colour throws and ends the load through the catch below.
             padColBox.BackColor = System.Drawing.ColorTranslator.FromHtml(value); break;
            case "pad_up":
             padUp.Value = Int32.Parse(value); break;
            case "pad_down":
             padDown.Value = Int32.Parse(value); break;
            case "pad_left":
             padLeft.Value = Int32.Parse(value); break;
            case "pad_right":
             padRight.Value = Int32.Parse(value); break;
            case "crop":
             enableCropBox.Checked = Convert.ToBoolean(value); break;
            case "crop_auto":
             cropAutoButton.Checked = Convert.ToBoolean(value); break;
            case "crop_manual":
             cropButton.Checked = Convert.ToBoolean(value); break;
            case "crop_up":
             cropUp.Value = Int32.Parse(value); break;
            case "crop_down":
             cropDown.Value = Int32.Parse(value); break;
            case "crop_left":
             cropLeft.Value = Int32.Parse(value); break;
            case "crop_right":
             cropRight.Value = Int32.Parse(value); break;
            case "tweak":
             tweakBox.Checked = Convert.ToBoolean(value); break;
            case "hue":
             hueBar.Value = Int32.Parse(value);
             hueLabel.Text = value; break;
            case "saturation":
             saturationBar.Value = Int32.Parse(value);
             // Saturation is stored as tenths, so 15 is shown as 1.5.
             saturationLabel.Text = ((Convert.ToDecimal(value)+0.0M)/10).ToString().Replace(",", "."); break;
            case "brightness":
             brightBar.Value = Int32.Parse(value);
             brightnessLabel.Text = value; break;
            case "contrast":
             contrastBar.Value = Int32.Parse(value);
             contrastLabel.Text = ((Convert.ToDecimal(value)+0.0M)/10).ToString().Replace(",", "."); break;
            case "sharpen":
             sharpBar.Value = Int32.Parse(value);
             sharpLabel.Text = sharpBar.Value.ToString();
             // Non-negative sharpen values are shown as whole numbers, and negative ones are shown
             // in tenths, so -5 becomes -0.5.
             if(sharpBar.Value < 0) sharpLabel.Text = ((Convert.ToDecimal(value)+0.0M)/10).ToString().Replace(",", "."); break;
            case "contour":
             contourBar.Value = Int32.Parse(value);
             // The N1 format always shows one decimal place, so 5 becomes 0.5.
             contourLabel.Text = ((decimal)contourBar.Value/10).ToString("N1").Replace(",", "."); break;
            case "deinterlace":
             deinterlaceBox.Checked = Convert.ToBoolean(value); break;
            case "matrix":
             matrixBox.Checked = Convert.ToBoolean(value); break;
            case "deblock":
             deblockBar.Value = Int32.Parse(value);
             deblockLabel.Text = value; break;
            case "denoise":
             noiseBar.Value = Int32.Parse(value);
             noiseLabel.Text = value; break;
            case "rotate":
             rotateBox.SelectedIndex = Int32.Parse(value); break;
            case "flip":
             flipBox.Checked = Convert.ToBoolean(value); break;
            case "reverse":
             reverseBox.Checked = Convert.ToBoolean(value); break;
            case "fadein":
             fadeIn.Value = Int32.Parse(value); break;
            case "fadeout":
             fadeOut.Value = Int32.Parse(value); break;
            case "font":
             fontBox.Text = value; break;
            case "space":
             charSpaceUpDown.Value = Int32.Parse(value); break;
            case "color":
             fontColorBox.Text = value; break;
            case "outline":
             outlineColorBox.Text = value; break;
            case "custom_align":
             customSubPos.Value = Int32.Parse(value); break;
            case "default_align":
             subtitleDefault.Checked = Convert.ToBoolean(value); break;
            case "shadow":
             shadowBox.Checked = Convert.ToBoolean(value); break;
            case "opacity":
             opacityBar.Value = Int32.Parse(value);
             opacityLabel.Text = value; break;
            case "distance":
             distanceBar.Value = Int32.Parse(value);
             distanceLabel.Text = value; break;
            case "vobsub":
             vobsubBox.Checked = Convert.ToBoolean(value); break;
            case "logo_enabled":
             logoBox.Checked = Convert.ToBoolean(value); break;
            case "logo_img":
             logoPath.Text = value; break;
            case "logo_offset1":
             posButton1.Checked = Convert.ToBoolean(value); break;
            case "logo_offset2":
             posButton2.Checked = Convert.ToBoolean(value); break;
            case "logo_offset3":
             posButton3.Checked = Convert.ToBoolean(value); break;
            case "logo_offset4":
             posButton4.Checked = Convert.ToBoolean(value); break;
            case "logo_x":
             logoX.Value = Int32.Parse(value); break;
            case "logo_y":
             logoY.Value = Int32.Parse(value); break;
            case "logo_op":
             logoBar.Value = Int32.Parse(value);
             logoLabel.Text = value; break;
            case "quant_min":
             quantizerMinBox.SelectedIndex = Int32.Parse(value); break;
            case "quant_max":
             quantizerMaxBox.SelectedIndex = Int32.Parse(value); break;
            case "threads":
             threads.Value = Int32.Parse(value); break;
            case "macro":
             macroBox.Checked = Convert.ToBoolean(value); break;
            case "motion":
             motionBar.Value = Int32.Parse(value);
             motionLabel.Text = value; break;
            case "cmp":
             cmpBox.SelectedIndex = Int32.Parse(value); break;
            case "range":
             rangeBar.Value = Int32.Parse(value);
             rangeLabel.Text = value; break;
            case "trellis":
             trellisBar.Value = Int32.Parse(value);
             trellisLabel.Text = value; break;
            case "bframe":
             bframeBar.Value = Int32.Parse(value);
             bframeLabel.Text = value; break;
            case "decision":
             DecisionBar.Value = Int32.Parse(value);
             pDecisionLabel.Text = value; break;
            case "screenshot":
             screenshotRandomBox.Checked = Convert.ToBoolean(value); break;
            case "force":
             forceBox.Checked = Convert.ToBoolean(value); break;
            case "crf":
             crfBar.Value = Int32.Parse(value);
             // Calls the CRF scroll handler with null arguments so that whatever it updates from
             // crfBar also runs after a preset load.
             CrfBarScroll(null, null); break;
           } // end switch
          } // end if
          }
          catch {
           MessageBox.Show(languageMsg("preset_err"));
           reader.Close(); 
           return;
          }
        } // end while
       reader.Close();
    } //end SetPreset
    
    #endregion

    #region rangeBarScroll
    void RangeBarScroll(object sender, EventArgs e)
    {
      rangeLabel.Text = rangeBar.Value.ToString();
    }
    #endregion

    #region Pad color
    /// <summary>
    /// Shows the colour picker and, on OK, writes the chosen colour both as HTML hex text and as
    /// the swatch colour.
    /// </summary>
    void PadColBoxClick(object sender, System.EventArgs e)
    {
     if (colorDialog1.ShowDialog() == DialogResult.OK)
      {
       int argb = colorDialog1.Color.ToArgb();
       string html = System.Drawing.ColorTranslator.ToHtml(Color.FromArgb(argb));
       padHexBox.Text = html;
       padColBox.BackColor = Color.FromArgb(argb);
      }
    }
    /// <summary>
    /// Checks the typed pad colour: it must start with # followed by hex digits. Otherwise it warns
    /// and strips other characters, so #12G4 becomes #124. Changing Text fires this handler again
    /// on the cleaned text. FromHtml errors, such as a wrong digit count, are swallowed and the
    /// swatch keeps its last colour.
    /// </summary>
    void PadHexBoxTextChanged(object sender, EventArgs e)
    {
     try {
      if (!Regex.Match(padHexBox.Text, "^#[0-9A-F]+$", RegexOptions.IgnoreCase).Success) {
       MessageBox.Show(languageMsg("only_hex"));
       padHexBox.Text = Regex.Replace(padHexBox.Text, @"[^#0-9A-F]", "", RegexOptions.IgnoreCase);
      }
      padColBox.BackColor = System.Drawing.ColorTranslator.FromHtml(padHexBox.Text);
     }
     catch (Exception) {}
    }
    #endregion

   #region Join Settings Start
   
  /// <summary>
  /// When joining is turned on, selects the first job and writes the current audio and video
  /// settings to tools\temp\join.xml, overwriting any earlier file. Most values are list indexes.
  /// Auto choices (index 0) are resolved from the loaded file's details.
  /// </summary>
  void JoinBoxCheckedChanged(object sender, EventArgs e)
  {
   if (joinBox.Checked)
    {
 
     jobBox.SelectedIndex = 0;
     Thread.Sleep(300);
     string xml = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n";
       xml += "<join_settings>\r\n";
       xml += "\t<abitrate>" + comboBox1.SelectedIndex.ToString() + "</abitrate>\r\n";
       string getmhz = "";
       if (comboBox2.SelectedIndex == 0)
       {
        // Takes the first run of 4 to 6 digits from the track text, so "Audio: 44100 Hz stereo"
        // gives 44100, which is then mapped to list index 4.
        getmhz = Regex.Replace(trackBox.Text, @".*?(\d{4,6}).+", "$1").Trim();
        try {
         int checkmhz = Convert.ToInt32(getmhz);
         // Rates below 22050 map to the lowest index. Unlisted rates and text that does not parse
         // both fall back to index 4.
         if (checkmhz < 22050)
          getmhz = "1";
         else
         {
          switch (getmhz) {
           case "22050": getmhz = "1"; break;
           case "24000": getmhz = "2"; break;
           case "32000": getmhz = "3"; break;
           case "44100": getmhz = "4"; break;
           case "48000": getmhz = "5"; break;
           default: getmhz = "4"; break;
           }
         }
        }
        catch {
         getmhz = "4";
        }
       }
       else {
        getmhz = comboBox2.SelectedIndex.ToString();
       }
       xml = xml + "\t<mhz>" + getmhz + "</mhz>\r\n";
       string getch = "";
       if (comboBox3.SelectedIndex > 0)
       {
        getch = comboBox3.SelectedIndex.ToString();
       }
       else
        getch = Regex.Match(audioInfo.Text, "mono").Success ? "1" : "2";
     xml = xml + "\t<ch>" + getch + "</ch>\r\n";
     xml = xml + "\t<vbitrate>" + bitrateBox.SelectedIndex.ToString() + "</vbitrate>\r\n";
       string getfps = "";
       if (framerateBox.SelectedIndex > 0)
       {
        getfps = framerateBox.SelectedIndex.ToString();
       }
       else if (framerateBox.SelectedIndex == 0)
        getfps = getFramerate().Substring((getFramerate()).Length - 1);
     xml = xml + "\t<fps>" + getfps + "</fps>\r\n";
       string getres = "";
       if (resolutionBox.SelectedIndex > 0)
        getres = resolutionBox.SelectedIndex.ToString();
       else if (resolutionBox.SelectedIndex == 0)
        getres = customResX.Text + "|" + customResY.Text;
     xml = xml + "\t<res>" + getres + "</res>\r\n";
     xml = xml + "\t<codec>" + codecBox.Checked.ToString() + "</codec>\r\n";
     xml += "</join_settings>\r\n";
     StreamWriter writer = new StreamWriter(destination + "\\tools\\temp\\join.xml", false, System.Text.Encoding.GetEncoding("UTF-8"));
     writer.Write(xml);
     writer.Close();
    }
  }
   #endregion

   #region Join Settings End
   void JoinSettings()
   {
   }
   #endregion
    
   
   void UrlBoxTextChanged(object sender, EventArgs e)
   {
   }
   void FilenameBoxTextChanged(object sender, EventArgs e)
   {
    if (!checkIt(FilenameBox.Text) || Regex.Match(FilenameBox.Text, @"[:\\/""*?<>|]").Success) {
     MessageBox.Show(languageMsg("title_err"));
     FilenameBox.Text = Regex.Replace(FilenameBox.Text, @"[:\\/""*?<>|]", "");
    }
   }
   
  #region MoveToPSP
 
   void MoveToPSPClick(object sender, EventArgs e)
   {
    ToPSP();
   }
   
  /// <summary>
  /// Finds the memory stick by its marker files and copies the output to it, one file per job when
  /// several jobs exist and joining is off, or one file otherwise. Drives are tried G to Z, then A,
  /// B, D, E and F; C is not in the list, and the first drive with a marker file wins.
  /// </summary>
  void ToPSP()
  {
   string[] drive = new string[25] { "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "A", "B", "D", "E", "F" };
   string psp = "";
    string stick = "";
    PSPVCLog("Searching for the PSP...\r\n");
    foreach (string item in drive)
    {
     try {
      if (File.Exists(item + ":\\MEMSTICK.IND") || File.Exists(item + ":\\MSTK_PRO.IND"))
      {
       psp = item + ":\\";
       stick = item;
       PSPVCLog("PSP found! :)\r\n");
       break;
      }
     }
     catch {}
    }
     // Creates the VIDEO and MUSIC folders if they are missing, so that the copy targets in
     // makeMove exist.
     if (psp != "" && !Directory.Exists(psp + "VIDEO")) {
      Directory.CreateDirectory(psp + "VIDEO");
      PSPVCLog("\"VIDEO\" folder missing! Folder created\r\n");
     }
     if (psp != "" && !Directory.Exists(psp + "MUSIC")) {
      Directory.CreateDirectory(psp + "MUSIC");
      PSPVCLog("\"MUSIC\" folder missing! Folder created\r\n");
     }
    if (psp == "")
    {
     MessageBox.Show(languageMsg("psp_lost"));
     PSPVCLog("...I can't find your PSP. Did you delete \"MEMSTICK.IND\" and/or \"MSTK_PRO.IND\" from the memory stick?\r\n");
     return;
    }
    else {
     progressText.Text = "» " + languageMsg("stats_upload");
     MessageBox.Show(languageMsg("psp_upload"), "Connected");
     PSPVCLog("Uploading file to PSP...\r\n");
  if (jobList.Count > 0 && !joinBox.Checked)
  {
   int i = 0;
   foreach (string job in jobList) 
   {
    // Selects each job in jobBox in turn before titleBox.Text is read to build that job's file
    // name.
    jobBox.SelectedIndex = i;
    string p = "";
    string e = ".mp4";
    if (audioOnly.Checked) {
     p = "MUSIC\\" + titleBox.Text + e;
    } else {
    p = "VIDEO\\" + titleBox.Text + e;
    }
    // The local output file is compared with the stick's free space in bytes before anything is
    // copied; a file too large stops the whole upload.
    FileInfo fil = new FileInfo(folderPath.Text + "\\" + titleBox.Text + e);
    if (fil.Length > StickSize(stick)) {
     MessageBox.Show(languageMsg("pspv_full"), "PSP Full!");
     return;
    }
    makeMove(psp, p, titleBox.Text + e);    
    i++;
    Thread.Sleep(500);
   }
  }
  else {
    string e = ".mp4";
    string p = "";
    if (audioOnly.Checked) {
     p = "MUSIC\\" + titleBox.Text + e;
    } else {
    p = "VIDEO\\" + titleBox.Text + e;
    }
    FileInfo fil = new FileInfo(folderPath.Text + "\\" + titleBox.Text + e);
    if (fil.Length > StickSize(stick)) {
     MessageBox.Show(languageMsg("psp_full"), "PSP Full!");
     return;
    }
    makeMove(psp, p, titleBox.Text + e);
  }
    // makeMove clears upload_status when the user cancels or the copy fails, which suppresses the
    // success message. The flag is reset to true afterwards, ready for the next upload.
    if (upload_status)
    {
     MessageBox.Show(languageMsg("upload_done"), "Upload Successfull!");
     progressText.Text = "» " + languageMsg("stats_ready");
     PSPVCLog("File uploaded successfully! :)\r\n");
    }
    upload_status = true;
   }
  }
  #endregion
  
  #region makeMove
  /// <summary>
  /// Copies one output file, plus a .jpg thumbnail with the same name if there is one, to the
  /// stick. file is the stick-relative path (for example VIDEO\name.mp4) and name is the bare file
  /// name. Audio-only output is read from destination joined with the stick-relative path; video
  /// output is read from outputFolder.
  /// </summary>
  void makeMove(string psp, string file, string name) { 
   string path = "";
   if (audioOnly.Checked)
    path = destination + "\\" + file;
   else
    path = outputFolder + "\\" + name;
   string target = psp + file;
   // Only a trailing mp4 is replaced, so the thumbnail path is the same path ending in jpg.
   string targetThumb = Regex.Replace(target, "mp4$", "jpg");
   string pathThumb = Regex.Replace(path, "mp4$", "jpg");
   if (File.Exists(target)) 
   {
    string titleerr = languageMsg("upload_exist").Replace("[file_name]", name);
    // If the target already exists, answering No cancels this file and clears upload_status;
    // answering Yes deletes the old file and its thumbnail, pausing after each delete, before the
    // copy.
    if (MessageBox.Show(titleerr, "File Already Exist!", MessageBoxButtons.YesNo) == DialogResult.No) 
    {
     upload_status = false;
     progressText.Text = "» " + languageMsg("stats_cancel");
     MessageBox.Show(languageMsg("upload_cancel"));
     return;
    }
    try {
     File.Delete(target);
     }
     catch {
     }
     System.Threading.Thread.Sleep(800);
      try {
      File.Delete(targetThumb);
     }
     catch {
     }
     System.Threading.Thread.Sleep(800);
     PSPVCLog("Making sure file actually exists and is ready for upload...");
    }
    else   

    {
     PSPVCLog("An error occured! File doesn't exist, nothing to upload!");
    }
    try {
    // File.Copy does not overwrite, so the delete above is needed when replacing a file. A missing
    // thumbnail is ignored, while a failure copying the main file marks the upload as failed.
    File.Copy(path, target);
     try {
     File.Copy(pathThumb, targetThumb);
     }
     catch {}
    }
    catch {
     upload_status = false;
     progressText.Text = "» " + languageMsg("stats_failed");
     MessageBox.Show(languageMsg("psp_usb"));
    }
  }
  #endregion 
  
   #region MemStickTest
    
    /// <summary>
    /// Asks WMI for the Win32_LogicalDisk entry of the drive letter, so "H" queries deviceid "H:",
    /// and returns its FreeSpace in bytes.
    /// </summary>
    double StickSize(string stick_path)
    {
     ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + stick_path + ":\"");
     disk.Get();
     double freespace = double.Parse(disk["FreeSpace"].ToString());
     return freespace;
    }
    
    #endregion
    
   #region CustomSubPos
    
    /// <summary>
    /// The default subtitle position locks the custom position control at 8; turning the default
    /// off only re-enables the control.
    /// </summary>
    void SubtitleDefaultCheckedChanged(object sender, EventArgs e)
    {
     if(subtitleDefault.Checked) {
      customSubPos.Enabled = false; 
      customSubPos.Value = 8;
     }
     else customSubPos.Enabled = true;
    }
    #endregion 

   #region FilesizeInput
   /// <summary>
   /// Recomputes the video bitrate from the target size, using the combined duration when joining
   /// and the single-file duration otherwise.
   /// </summary>
   void FilesizeBoxTextChanged(object sender, EventArgs e)
   {
    int videoDuration;
    if(joinBox.Checked) videoDuration = total_duration;
    else videoDuration = full_duration;
    autoBitrate(videoDuration);
  }

   void ComboBox1SelectedIndexChanged(object sender, EventArgs e)
   {
    // A new audio bitrate marks earlier converted audio as no longer current.
    audio_converted = false;
    int videoDuration;
    if(joinBox.Checked) videoDuration = total_duration;
    else videoDuration = full_duration;
    autoBitrate(videoDuration);
   }
  
  /// <summary>
  /// Turns the target size in filesizeBox into a video bitrate list index. Any non-digit character
  /// clears the box with a warning. An empty box instead enables bitrateBox, unless CRF or a
  /// minimum quantizer is set. comboBox1.Text must be a number, and video_duration must be nonzero
  /// because the integer divisions would throw.
  /// </summary>
  void autoBitrate(int video_duration)
  {
    if (Regex.Match(filesizeBox.Text, @"[^\d]+").Success) {
     MessageBox.Show(languageMsg("numbers_only"));
     filesizeBox.Text = "";
     return;
    }
    if (Regex.Match(filesizeBox.Text, @"^\d+$").Success) {
     int audio_bitrate = int.Parse(comboBox1.Text);
     // The arithmetic is all integer, and the result is cut to 80 percent and rounded down to a
     // multiple of 16. Example: size 10, audio 128, duration 300. The audio offset is
     // 128*(300/8)=4736, which becomes 4 after dividing by 1024. Total 14 gives
     // 14*1048576/300*8/1000 = 391, then floor(391-78.2) = 312, stepped down to 304.
     int audio_offset = audio_bitrate * (video_duration/8);
     audio_offset /= 1024;
     int total_size = int.Parse(filesizeBox.Text) + audio_offset;
     double total_bitrate = ((total_size * 1024) * 1024) / video_duration * 8 / 1000; 
     total_bitrate = (Math.Floor(total_bitrate - (total_bitrate * 0.2)));
     while(total_bitrate % 16 != 0)
      total_bitrate--;
     int index = 0;
     // Rates of 4000 or more select the last list item.
     if(total_bitrate >= 4000) {
       bitrateBox.SelectedIndex = bitrateBox.Items.Count - 1;
     }
     else {
      // Otherwise the list is assumed to hold steps of 8 from 96, at index 1 upward, so 304
      // selects index 27. A rate below 96 matches no item and leaves the selection unchanged.
      for (int i = 96; i < 4008; i += 8) {
          index++;
          if (total_bitrate == i)
          { bitrateBox.SelectedIndex = index; break; }
      }
     }
     bitrateBox.Enabled = false;
    } else {
       if(crfBar.Value > 0 || (quantizerMinBox.SelectedIndex > 0)) bitrateBox.Enabled = false;
       else bitrateBox.Enabled = true;
    }
  }

  
   #endregion

   #region AudioOnly
   /// <summary>
   /// Audio-only output disables the groupBox3 controls and clears the thumbnail preview. Turning
   /// it off re-enables them and takes a new screenshot.
   /// </summary>
   void AudioOnlyCheckedChanged(object sender, EventArgs e)
   {
    audio_converted = false;
    if (audioOnly.Checked == true) 
    {
     groupBox3.Enabled = false;
     iconPreview.Image = null;
     iconPreview.Visible = false;
    }
    else 
    {
     groupBox3.Enabled = true;
     screenshot();
    }
   }
   
   #endregion 
   
   #region Preview Toggle

  /// <summary>
  /// Loads the preview script into DirectX playback, either in the 480x544 full-screen panel when
  /// isSize is set or in the 214x122 inline panel. It then pauses at the trim bar's frame, so frame
  /// 750 at 25 fps seeks to 30 seconds. On any failure it hides and disables the preview, sets
  /// videoError and disables play, but still calls trimActive(true) so trimming stays usable
  /// without video.
  /// </summary>
  void DisplayVideo()
  {
   try{
    progressText.Text = "» " + languageMsg("stats_ready");
   
   if(isSize) {
    video = new Microsoft.DirectX.AudioVideoPlayback.Video(destination + "\\tools\\temp\\preview_full.avs");
    GoPreviewVideo = true;
    video.Owner = goFullScr.videoPanel;
    goFullScr.videoPanel.Height = 544; goFullScr.videoPanel.Width = 480;
    goFullScr.Update();
    goFullScr.Show();
    previewVideo.Visible = false;
   }
   else {
    video = new Microsoft.DirectX.AudioVideoPlayback.Video(destination + "\\tools\\temp\\preview.avs");
    GoPreviewVideo = true;
    previewVideo.Visible = false;
    video.Owner = previewVideo;
    previewVideo.Height = 122; previewVideo.Width = 214;
    previewVideo.Visible = true;
    goFullScr.Hide();
   }
    video.Pause();
    // trimBar counts frames, so dividing by video_fps gives the playback position in seconds.
    video.CurrentPosition = trimBar.Value/Convert.ToDouble(video_fps);
    videoError = false;
    trimActive(true);
   }
   catch {
    trimTimer.Stop();
    trimTimer.Enabled = false;
    previewVideo.Visible = false;
    goFullScr.Hide();
    previewBox.Checked = false;
    previewBox.Enabled = false;
    videoError = true;
    progressText.Text = "» " + languageMsg("stats_novideo");
    trimActive(true);
    trimPlay.Enabled = false;
   }
  }
   
   #endregion

   #region Trim Bar
   
   /// <summary>
   /// Seeks to the dragged frame with playback paused, then resumes if the video was playing. After
   /// a video error, only the label is updated.
   /// </summary>
   void TrimBarScroll(object sender, EventArgs e)
  {
    if (!videoError) {
     try {
     if (!video.Playing) {
      video.Pause();
      setTrimBarPos(trimBar.Value);
     }
     else {
      video.Pause();
      setTrimBarPos(trimBar.Value);
      video.Play();
      }
     }
     catch{
      videoError = true;
     }
    }
    else {
     setTrimBarPos(trimBar.Value);
    }
   }
   #endregion

   #region setTrimBarPos
  
  /// <summary>
  /// When the video is usable and paused, seeks it to the frame. While it is playing or after an
  /// error, the trimBar value is set instead, which is how the timer advances the bar. The label
  /// shows the time cut or padded to 12 characters. Frame 751 at 25 fps gives 00:00:30.0400000, cut
  /// to 00:00:30.040. Frame 750 gives 00:00:30, padded to 00:00:30.000.
  /// </summary>
  void setTrimBarPos(int currentPos)
  {
   try {
  if(!videoError && !video.Playing) {
    try {
     video.CurrentPosition = currentPos/Convert.ToDouble(video_fps);
    }
    catch {
     videoError = true;
    }
   }
   else trimBar.Value = currentPos;
   string prettyTime = TimeSpan.FromSeconds(currentPos/Convert.ToDouble(video_fps)).ToString();
   if (prettyTime.Length > 12) 
    prettyTime = prettyTime.Substring(0, 12);
   if (prettyTime.Length < 12)
    prettyTime = prettyTime + ".000";
   posLabel.Text = "Pos: " + prettyTime;
  }
  catch {}
  }
   #endregion

   #region Preview Buttons
   /// <summary>
   /// Rebuilds the preview script and recreates the video before playing, so the preview reflects
   /// the current settings. The timer then advances the trim bar during playback.
   /// </summary>
   void TrimPlayClick(object sender, EventArgs e)
   {
    playVideoFile = false;
    jobBox.Enabled = false;
    trimPlay.Visible = false;
    progressText.Text = "» " + languageMsg("preview");
    progressText.Update();
    BuildAVS();
    previewVideo.BringToFront();
    try { video.Dispose(); video = null; } catch {}
    DisplayVideo();
    if (!videoError)
    {
    try {
     video.Play();
     trimTimer.Enabled = true;
     // AverageTimePerFrame times the frame number gives the time in seconds at which the bar
     // should move to the next frame.
     trimTimePos = video.AverageTimePerFrame * trimBar.Value;
     trimStop.Enabled = true;
     // The full-display button is offered only when no device, or the first one, is selected.
     if(deviceBox.SelectedIndex <= 0) fullDisplay.Visible = true;
    }
    catch {
    }
    }
   }
   void TrimStopClick(object sender, EventArgs e)
   {
     jobBox.Enabled = true;
     trimPlay.Visible = true;
     playVideoFile = false;
     if (video.Playing) {
      video.Pause();
      trimTimer.Stop();
      trimTimer.Enabled = false;
     }
     trimPlay.Visible = true;
   }
    /// <summary>
    /// Advances the trim bar by at most one frame per tick once playback reaches the expected time,
    /// and stops at the bar's maximum, pausing on the final frame. The next threshold is then
    /// recomputed from the bar's new frame.
    /// </summary>
    void TrimTimerTick(object sender, EventArgs e)
    {
     if (!video.Playing) {
      trimTimer.Stop();
      trimTimer.Enabled = false;
     }
     if (trimBar.Value >= trimBar.Maximum) {
      try {
       video.Pause();
       video.CurrentPosition = trimBar.Value / Convert.ToDouble(video_fps);
      }
      catch {}
      trimTimer.Stop();
      trimTimer.Enabled = false;
      trimPlay.Visible = true;
     }
     if (video.CurrentPosition >= trimTimePos) {
      setTrimBarPos(trimBar.Value + 1);
     }
      trimTimePos = trimBar.Value/Convert.ToDouble(video_fps);
    }
    
    /// <summary>
    /// Steps back one frame, and only while above 0.
    /// </summary>
    void TrimBackClick(object sender, EventArgs e)
    {
     if (trimBar.Value > 0)
     {
      trimBar.Value -= 1;
      setTrimBarPos(trimBar.Value);
     }
    }

    /// <summary>
    /// Steps forward one frame, and only while below the maximum.
    /// </summary>
    void TrimFwdClick(object sender, EventArgs e)
    {
     if (trimBar.Value < trimBar.Maximum)
     {
      trimBar.Value += 1;
      setTrimBarPos(trimBar.Value);
     }
    }
    
    /// <summary>
    /// Keeps the fractional position in change_pos and places the start marker at the rounded value
    /// plus 64, on the fixed row 629. For example, 10.4 plus 0.3 gives x = 75.
    /// </summary>
    void moveFwd(double offset)
    {
     change_pos += offset;
     markerBoxStart.Location = new System.Drawing.Point(64 + Convert.ToInt32(Math.Round(change_pos)), 629);
    }
    
    /// <summary>
    /// Sets trimInfo[0] (start) from the current frame; trimInfo[1] holds the end. Without a
    /// visible end marker, the end defaults to the bar's maximum. If the start passes the end, the
    /// end is moved past the start by the same gap, capped at the maximum: start 100 with end 80
    /// gives end 120. A visible logo start marker is pulled forward so it never comes before the
    /// trim start.
    /// </summary>
    void StartMarkerClick(object sender, EventArgs e)
    {
      try {
     if(!markerBoxStop.Visible) {
      trimInfo[1] = trimBar.Maximum;
      setMarkers(false, trimBar.Maximum);
     }
     trimInfo[0] = trimBar.Value;
     if(trimInfo[0] > trimInfo[1]) {
      trimInfo[1] = trimBar.Value + (trimInfo[0] - trimInfo[1]);
      if(trimInfo[1] > trimBar.Maximum) trimInfo[1] = trimBar.Maximum;
      setMarkers(false, trimInfo[1]);
     }
      setMarkers(true, trimInfo[0]);
      if(logoMarkStart.Visible) {
       if(trimInfo[0] > logoInfo[0]) {
        logoInfo[0] = trimInfo[0];
        setLogoMarker(true, logoInfo[0]);
       }
      }
      PSPVCLog("Start-marker positioned succesfully\r\n");
      }
      catch {
       PSPVCLog("An error occured when positioning start-marker!\r\n");
      }
    }
  }

 }
 #endregion 
