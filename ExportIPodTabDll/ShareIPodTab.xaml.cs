/*
 * Collects the export settings for a tab and passes them, with a list of file paths, to one export
 * object held statically in iPodEngine. The host first calls setters such as SetOemvarid,
 * SetIsAndersonBasic, SetSupportFormat and SetResourcesCulture. When the tab loads, it fills the
 * preset combo box and starts a one-shot timer, and that timer's tick shows or hides the CUDA
 * panel and the iTunes notice. Before saving, CheckBeforeStartSave checks the engine and pushes
 * the format and resolution through StoreSaveSettings. StartExporting then copies m_talmedorList
 * into the engine, runs the export and reports success or failure in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;
using System.Threading;
using System.Collections;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using System.Globalization;
using ExportIPodTabLib;
using Toolbox;

namespace ExportIPodTabDll
{
    /// <summary>
    /// Holds the single export object shared by every ShareIPodTab and ExportErrorWindow, so a
    /// setting made through one instance is seen by all of them.
    /// </summary>
    internal class iPodEngine
    {
        public iPodEngine()
        {
           
        }
        /// <summary>
        /// This static field is created when iPodEngine is first used and is never replaced, so
        /// engine state persists across tab instances.
        /// </summary>
        public static ExportIPodTabLib.MVExportIPodTab m_ExportIPodTab = new ExportIPodTabLib.MVExportIPodTabClass();
    }

    public partial class ShareIPodTab : UserControl
    {
        #region Member variable definition
        /// <summary>
        /// Holds file paths added by AddTalmedorFile and emptied by ClearTalmedorList; only
        /// StartExporting reads it, calling ToString on each entry.
        /// </summary>
        private ArrayList m_talmedorList = new ArrayList();
        /// <summary>
        /// hypLinkiTunesGuide_Click builds the guide link from this base by appending the UI LCID
        /// and "&amp;w=" plus m_sOemvarid; for example, LCID 1033 and the default id give a query
        /// ending in l=1033&amp;w=00000010.
        /// </summary>
        private const string STRITUNESGUIDEURI = "http://www.videomaker.example/campaign/101?l=";
        /// <summary>
        /// SetOemvarid compares the oem id against this value, and a match switches the guide link
        /// to STRITUNESGUIDEURICOGEN.
        /// </summary>
        private const string JALDEVIA_OEM_ID = "0344";
        private const string STRITUNESGUIDEURICOGEN = "http://www.videomaker.example/campaign/3259";
        /// <summary>
        /// Holds oemid and varid joined together; it stays null until SetOemvarid runs, or until
        /// the first guide click sets "00000010".
        /// </summary>
        string m_sOemvarid = null;
        /// <summary>
        /// Holds the cached save folder, which is null until GetSaveFolder, hypLinkSavedLoc_Click
        /// or OnTabLoaded fills it; OnTabLoaded always fetches it again.
        /// </summary>
        string m_sSaveFolder = null;
        /// <summary>
        /// When true, the HD preset is left out of the combo box and StoreSaveSettings always uses
        /// the 640-wide resolutions.
        /// </summary>
        bool m_bIsAndersonBasic = false;
        Popup iTuneNotInstalledPopup = new Popup();
        bool m_bIsForJaldevia = false;
        /// <summary>
        /// Is 0 on success, or 1 when CheckBeforeStartSave finds IsQTExist false while the format
        /// is 8; callers read it through GetErrorCode.
        /// </summary>
        private uint m_uErrorCode = 0;
        /// <summary>
        /// Used as a one-shot timer: SetupTimer sets its handler and interval, OnTabLoaded starts
        /// it, and UpdateTimer stops it on the first tick.
        /// </summary>
        private DispatcherTimer m_Timer = new DispatcherTimer();
        private System.Windows.Forms.WebBrowser m_guideBrowser = null;
        string m_sProductName = "talmedor Reveal";
        /// <summary>
        /// SetSupportFormat keeps only the value 2 and stores 8 for any other value.
        /// </summary>
        private uint _uSupportFormat = 8; // 2: share, 4: export, 8: upload
        #endregion

        public void IsTabClass()
        { }
        public void SetProductName(string sName)
        {
            m_sProductName = sName;
        }
        public void GetAddonFlag (out uint lFlag)
        {
            iPodEngine.m_ExportIPodTab.GetAddonFlag(out  lFlag);
        }
        public void SetTotalTalmedorInfo(float fDur, int nTalmedorCount, ArrayList sFirstMvName)
        {
            iPodEngine.m_ExportIPodTab.SetTotalTalmedorDuration(fDur);
        }
        #region
        /// <summary>
        /// Index 0 means HD only when the tab is not in Anderson-basic mode; in basic mode the list
        /// holds only SD, so index 0 is SD and the result is false.
        /// </summary>
        public void GetIsSaveHdFile(out bool bIsSaveHdFile)
        {
            if (comboBoxExPreset.SelectedIndex == 0)
            {
                if (m_bIsAndersonBasic == true)
                {
                    bIsSaveHdFile = false;
                }
                else
                {
                    bIsSaveHdFile = true;
                }
            }
            else
            {
                bIsSaveHdFile = false;
            }
        }
        
#endregion
        #region
        /// <summary>
        /// Clears the error code first, so a result from an earlier call never carries over. The
        /// format and resolution are pushed to the engine only after the checks pass, and the
        /// engine's StoreSaveSettings runs last.
        /// </summary>
        public bool CheckBeforeStartSave()
        {
            // Check whether Quicktime is installed or not
            m_uErrorCode = 0;

            // The check is skipped when the format is 2, so QuickTime is required only for the
            // upload format.
            if (iPodEngine.m_ExportIPodTab.IsQTExist() == false && 8 == _uSupportFormat)
            {
                m_uErrorCode = 1;
                return false;
            }

            // ChkCuda is made visible and enabled only in UpdateTimer's visible branch; in every
            // other case this call leaves the engine's acceleration setting untouched.
            if (ChkCuda.IsVisible == true && ChkCuda.IsEnabled == true)
            {
                uint Cuda = 0;
                if (ChkCuda.IsChecked == true)
                {
                    Cuda = 1;
                }
                else
                {
                    Cuda = 0;
                }
                iPodEngine.m_ExportIPodTab.SetHardwareAcceleration(Cuda);
            }

            iPodEngine.m_ExportIPodTab.SetSupportFormat(_uSupportFormat);

            StoreSaveSettings();

            return true;
        }
        
        #endregion
        #region
        /// <summary>
        /// Returns the code set by the most recent CheckBeforeStartSave, or 0 if that method has
        /// never run.
        /// </summary>
        public void GetErrorCode(out uint uError)
        {
            uError = m_uErrorCode;
        }
        #endregion
        #region
        public void GetSaveSettingsFile(out string sPath)
        {
           
            sPath = iPodEngine.m_ExportIPodTab.GetSaveSettingsFile();
        }
        #endregion
        #region
        public void SetIsAndersonBasic(bool bIsAndersonBasic)
        {
            m_bIsAndersonBasic = bIsAndersonBasic;
        }
        #endregion
        #region
        public void GetSaveExtension(out string sExtension) 
        {
            iPodEngine.m_ExportIPodTab.GetTalmedorExtension(out sExtension);
        }
        #endregion

        #region
        /// <summary>
        /// Returns a fixed CLSID string to the host; it is never read from the engine.
        /// </summary>
        public void GetWriterCLSID(out string sWriterCLSID)
        {
            sWriterCLSID = "{56DC174B-9BFB-479A-A2DB-E56C04588D84}";
        }
        #endregion

        #region
        /// <summary>
        /// On the first call, the engine receives the UI culture's LCID and three-letter language
        /// name before the folder is requested. The result is cached in m_sSaveFolder, so later
        /// calls return it without asking the engine. bArchive is always false.
        /// </summary>
        public void GetSaveFolder(out string sSaveFolder, out bool bArchive)
        {
           if (m_sSaveFolder == null)
           {
                iPodEngine.m_ExportIPodTab.SetLCID((uint)Thread.CurrentThread.CurrentUICulture.LCID);
                iPodEngine.m_ExportIPodTab.SetLanguage(Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);

                m_sSaveFolder = iPodEngine.m_ExportIPodTab.GetSaveFolder();
            }
            sSaveFolder = m_sSaveFolder;
            bArchive = false;
        }
        #endregion
        #region
        /// <summary>
        /// Only oemid decides m_bIsForJaldevia; varid affects nothing but the guide link's w
        /// parameter.
        /// </summary>
        public void SetOemvarid(string oemid, string varid)
        {
            m_sOemvarid = oemid + varid;
            m_bIsForJaldevia = (JALDEVIA_OEM_ID == oemid);
        }
        #endregion
        #region
        public void ClearTalmedorList()
        {
            m_talmedorList.Clear();
        }
        #endregion

        #region
        /// <summary>
        /// The path is not checked, so a duplicate entry is passed to AddExportFile twice.
        /// </summary>
        public void AddTalmedorFile(string sTalmedorPath)
        {
            m_talmedorList.Add(sTalmedorPath);
        }
        #endregion

        #region
        /// <summary>
        /// If IsITuneExist is false, the method shows a modal error window and returns without
        /// touching the engine's file list. An empty list returns without any message.
        /// </summary>
        public void StartExporting()
        {
            if (iPodEngine.m_ExportIPodTab.IsITuneExist() == false)
            {
                ExportErrorWindow errorWindow = new ExportErrorWindow(m_sProductName);
               
                // When the tab sits inside a Dialog, the error window is owned by that Dialog and
                // centered over it; otherwise it is centered on the screen.
                Dialog dlg = VisualTreeWalker.FindVisualParent<Dialog>(this); 
                if (dlg != null)
                {
                    errorWindow.Owner = dlg;
                    errorWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    errorWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                errorWindow.ShowDialog();
                return;
            }

            int nNumOfFiles = m_talmedorList.Count;
            if (0 >= nNumOfFiles)
            {
                return;
            }
            int i = 0;

            // The engine's list is cleared first so that files from an earlier export are not sent
            // again; the paths are then added in insertion order.
            iPodEngine.m_ExportIPodTab.ClearExportFiles();

            for (i = 0; i < nNumOfFiles; i++)
            {
                iPodEngine.m_ExportIPodTab.AddExportFile(m_talmedorList[i].ToString());
            }
            // The export runs on the calling UI thread, so the message below appears only after
            // StartExport returns.
            iPodEngine.m_ExportIPodTab.StartExport();

           
            int iErr = iPodEngine.m_ExportIPodTab.GetExportErrorCode();
          
            Dialog dlgMain = VisualTreeWalker.FindVisualParent<Dialog>(this);
            // An error code of 0 counts as success, and any other value shows the error message.
            if (iErr == 0)
            {
                if (dlgMain != null)
                    MessageBox.Show(dlgMain, Properties.Resources.ExportIPodTabDllSuccMsg, m_sProductName);
                else
                    MessageBox.Show(Properties.Resources.ExportIPodTabDllSuccMsg, m_sProductName);
                return;
            }
            else
            {
                if (dlgMain != null)
                    MessageBox.Show(dlgMain, Properties.Resources.ExportIPodTabDllErrorMsg, m_sProductName);
                else
                    MessageBox.Show(Properties.Resources.ExportIPodTabDllErrorMsg, m_sProductName);
                return;

            }
           
        }
        #endregion
        private static void WaitExportProcess(object param)
        {
            iPodEngine.m_ExportIPodTab.StartExport();
        }
        #region
        public void LogUsageProfile(uint nTalmedorCount, string bstFilePath)
        {
            iPodEngine.m_ExportIPodTab.LogUsageProfile(nTalmedorCount, bstFilePath);
        }
        #endregion

        public string GetFeatureLimitName()
        {
            return "iPodAddOnLimit";
        }

        /// <summary>
        /// Every Resources getter passes this culture to GetString; setting it to null makes
        /// lookups use the thread's CurrentUICulture.
        /// </summary>
        public void SetResourcesCulture(CultureInfo ci)
        {
            Properties.Resources.Culture = ci;
        }

        /// <summary>
        /// Worked example: an input of 2 is stored as 2, while inputs of 4 or 0 are both stored as
        /// 8.
        /// </summary>
        public void SetSupportFormat(uint uSupportFormat)
        {
            // This method is used to support export share, export to file, upload, all sites
            if (2 == uSupportFormat)
            {
                _uSupportFormat = uSupportFormat;
            }
            else
            {
                _uSupportFormat = 8;
            }
        }

        #region Private methods
        /// <summary>
        /// The CUDA panel starts Hidden, keeping its layout space, until UpdateTimer sets it to
        /// Collapsed or Visible.
        /// </summary>
        public ShareIPodTab()
        {
            InitializeComponent();

            ResourcesReplacement();
            CudaPanel.Visibility = Visibility.Hidden;

        }
        /// <summary>
        /// The items are rebuilt on every load so that repeated loads don't add duplicates. In
        /// non-basic mode the list is [HD, SD] and index 1 is selected; in basic mode it is [SD]
        /// and index 0 is selected, so SD is the default either way.
        /// </summary>
        private void Tab_Loaded(object sender, RoutedEventArgs e)
        {
            comboBoxExPreset.Items.Clear();
            if (m_bIsAndersonBasic == false)
            {
                comboBoxExPreset.Items.Add(Properties.Resources.ExportWebTabDllHDQuality);
            }
            comboBoxExPreset.Items.Add(Properties.Resources.ExportWebTabDllSDQuality);           
          
            
            if (m_bIsAndersonBasic == true)
            {
                comboBoxExPreset.SelectedIndex = 0;
            }
            else
            {
                comboBoxExPreset.SelectedIndex = 1;
            }

            // to initial Cuda checkbox, and get video writer available
            SetupTimer();
            
        }

        /// <summary>
        /// Each path sets all four width and height values before the engine's StoreSaveSettings
        /// call, which comes last. Selecting HD gives 1280x720 for 16:9 and 960x720 for 4:3.
        /// </summary>
        private void StoreSaveSettings()
        {
            if (m_bIsAndersonBasic == true)
            {
                iPodEngine.m_ExportIPodTab.SetVideoFormatWidth169(640);
                iPodEngine.m_ExportIPodTab.SetVideoFormatHeight169(360);
                iPodEngine.m_ExportIPodTab.SetVideoFormatWidth43(640);
                iPodEngine.m_ExportIPodTab.SetVideoFormatHeight43(480);
            }
            else
            {
                int aspectRatioIndex = comboBoxExPreset.SelectedIndex;
                if (aspectRatioIndex == 0)
                {
                    iPodEngine.m_ExportIPodTab.SetVideoFormatWidth169(1280);
                    iPodEngine.m_ExportIPodTab.SetVideoFormatHeight169(720);
                    iPodEngine.m_ExportIPodTab.SetVideoFormatWidth43(960);
                    iPodEngine.m_ExportIPodTab.SetVideoFormatHeight43(720);
                }
                else
                {
                    iPodEngine.m_ExportIPodTab.SetVideoFormatWidth169(640);
                    iPodEngine.m_ExportIPodTab.SetVideoFormatHeight169(360);
                    iPodEngine.m_ExportIPodTab.SetVideoFormatWidth43(640);
                    iPodEngine.m_ExportIPodTab.SetVideoFormatHeight43(480);
                }
            }

            iPodEngine.m_ExportIPodTab.StoreSaveSettings();
        }
        #endregion End of private method

        #region This part code is for ui resources replacement
        /// <summary>
        /// The local color is replaced only when both resource keys exist; the cast throws if the
        /// application resource is not a Color.
        /// </summary>
        private void ResourcesReplacement() 
        {
            if (this.Resources["HighlightedTextColor"] != null && Application.Current.Resources["AddonHighlightedTextColor"] != null)
            {
                this.Resources["HighlightedTextColor"] = (System.Windows.Media.Color)Application.Current.Resources["AddonHighlightedTextColor"];
            }

        }
        #endregion


        /// <summary>
        /// The guide link for the m_bIsForJaldevia case has no query string; the other case adds
        /// the UI LCID and the oem/var id.
        /// </summary>
        private void hypLinkiTunesGuide_Click(object sender, RoutedEventArgs e)
        {
            string sUrl;
            if (m_bIsForJaldevia)
            {
                sUrl = STRITUNESGUIDEURICOGEN;
            }
            else
            {
                if (m_sOemvarid == null)
                {
                    m_sOemvarid = "00000010";
                }

                sUrl = STRITUNESGUIDEURI;

                int LCID = Thread.CurrentThread.CurrentUICulture.LCID;
                sUrl += Convert.ToString(LCID);
                sUrl += "&w=" + m_sOemvarid;
            }

            // One unseen control serves every click; true asks for a new browser window instead
            // of navigating inside it.
            if (m_guideBrowser == null)
            {
                m_guideBrowser = new System.Windows.Forms.WebBrowser();
            }
            m_guideBrowser.Navigate(sUrl, true);
        }

        /// <summary>
        /// Uses the same lazy folder lookup as GetSaveFolder, then opens the folder through the
        /// shell's "open" verb.
        /// </summary>
        private void hypLinkSavedLoc_Click(object sender, RoutedEventArgs e)
        {
            if (m_sSaveFolder == null)
            {
                iPodEngine.m_ExportIPodTab.SetLCID((uint)Thread.CurrentThread.CurrentUICulture.LCID);
                iPodEngine.m_ExportIPodTab.SetLanguage(Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);

                m_sSaveFolder = iPodEngine.m_ExportIPodTab.GetSaveFolder();
            }
            Process procExplorer = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = m_sSaveFolder;
            startInfo.UseShellExecute = true;
            startInfo.Verb = "open";
            startInfo.CreateNoWindow = true;
            procExplorer.StartInfo = startInfo;
            procExplorer.Start();
        }


        private void OnTabLoaded(object sender, RoutedEventArgs e)
        {
            // For the ENU language this hides the localized help texts and keeps
            // ManualTransferDes; for every other language it does the opposite.
            if (Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName == "ENU")
            {
                TxtBoxNoiTunesDesc.Visibility = Visibility.Collapsed;
                LabelNoiTunesGuide.Visibility = Visibility.Collapsed;
                TxtBoxClickOpen.Visibility = Visibility.Collapsed;
                TxtBoxAndroidDesc.Visibility = Visibility.Collapsed;
            }
            else
            {
                ManualTransferDes.Visibility = Visibility.Collapsed;
            }
  
            iPodEngine.m_ExportIPodTab.SetLCID((uint)Thread.CurrentThread.CurrentUICulture.LCID);
            iPodEngine.m_ExportIPodTab.SetLanguage(Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);
            // The folder is fetched here on every load, replacing any cached value.
            m_sSaveFolder = iPodEngine.m_ExportIPodTab.GetSaveFolder();
            if (Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName != "ENU")
            {
                TxtBoxhypLinkSavedLoc.Text = m_sSaveFolder;
            }
            // The first tick, about 10 ms later, runs the CUDA and iTunes checks after loading has
            // finished.
            m_Timer.Start();
        }

        private void btnImgLogo_Click(object sender, RoutedEventArgs e)
        {
            Process proc = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = "http://videomaker.example/campaign/1919";
            startInfo.UseShellExecute = true;
            startInfo.Verb = "open";
            startInfo.CreateNoWindow = false;
            proc.StartInfo = startInfo;
            proc.Start();
        }

        #region Setup dispatch timer
        private void SetupTimer()
        {
            // Tab_Loaded runs on every load; removing the handler first keeps it attached once.
            m_Timer.Tick -= new EventHandler(UpdateTimer);
            m_Timer.Tick += new EventHandler(UpdateTimer);
            m_Timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
        }
        /// <summary>
        /// The timer stops itself first, so each Start produces exactly one run of these checks.
        /// </summary>
        private void UpdateTimer(object sender, EventArgs e)
        {
            m_Timer.Stop();
            uint ExistCuda = 0;
            iPodEngine.m_ExportIPodTab.CheckCuda(out ExistCuda);
            // The panel is shown only when CheckCuda reports a nonzero value and the format is 2;
            // in that case the checkbox starts out checked and enabled.
            if ((ExistCuda == 0)||(2 != _uSupportFormat))
            {
                CudaPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                CudaPanel.Visibility = Visibility.Visible;
                ChkCuda.IsChecked = true;
                ChkCuda.IsEnabled = true;
                txtCuda.Text = Properties.Resources.ShareTabCudaLabel;
            }
            CheckiTune();

        }
        #endregion
        #region
        /// <summary>
        /// Shows the border notice when IsITuneExist is false; it is checked again on every timer
        /// run, which means once per load.
        /// </summary>
        private void CheckiTune()
        {
            if (iPodEngine.m_ExportIPodTab.IsITuneExist() == false)
            {
                border.Visibility = Visibility.Visible;
            }
            else
            {
                border.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }

    public partial class ExportErrorWindow : global::Toolbox.Dialog
    {
        public ExportErrorWindow(string sTitle)
        {
            InitializeComponent();
            Title = sTitle;
        }

        /// <summary>
        /// Asks the engine for the save folder on every click, without using a cache, and opens it
        /// through the shell.
        /// </summary>
        public void hyplnkURL_Click(object sender, RoutedEventArgs e)
        {
            string sFolderPath = iPodEngine.m_ExportIPodTab.GetSaveFolder();
            #region LaunchBrowserForLearnmore
            Process procExplorer = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = sFolderPath;
            startInfo.UseShellExecute = true;
            startInfo.Verb = "open";
            startInfo.CreateNoWindow = true;
            procExplorer.StartInfo = startInfo;
            procExplorer.Start();
            #endregion

        }

        private void ButtonOK_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
