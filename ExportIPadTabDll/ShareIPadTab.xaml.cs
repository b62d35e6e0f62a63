namespace ExportIPadTabDll
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using ExportIPadTabLib;
    using Toolbox;
    using System.Collections;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Threading;

    /// <summary>
    /// Represents the class for iPad Share Tab UI.
    /// </summary>
    public partial class ShareIPadTab : UserControl
    {
        #region Variable Definition
        private const string STRITUNESGUIDEURI = "http://www.vendor.example/campaign/101?l=";
        //for jaldevia
        private const string JALDEVIA_OEM_ID = "0344";
        private const string STRITUNESGUIDEURICOGEN = "http://www.vendor.example/campaign/3259";

        private const uint WS_SUPPORT_QT = 2U;
        private const uint WS_SUPPORT_HIGHQ_ONLY = 8U;
        private ArrayList m_talmedorList = new ArrayList();
        // iTune is not installed.
        private Popup iTuneNotInstalledPopup = new Popup();

        //using timer to let firstloaded event return faster
        private DispatcherTimer m_Timer = new DispatcherTimer();
        private System.Windows.Forms.WebBrowser m_guideBrowser = null;

        private string m_sOemvarid;
        private string m_sSaveFolder;
        private string m_sProductName = "talmedor Reveal";
        private bool m_bIsForJaldevia;
        private uint m_uErrorCode;

        /// <summary>
        /// Only WS_SUPPORT_QT or WS_SUPPORT_HIGHQ_ONLY is ever stored here, because
        /// SetSupportFormat turns every other value into WS_SUPPORT_HIGHQ_ONLY.
        /// </summary>
        private uint _uSupportFormat = WS_SUPPORT_HIGHQ_ONLY;
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Constructor of ShareIPadTab
        /// </summary>
        public ShareIPadTab()
        {
            
            InitializeComponent();
            ResourcesReplacement();
            SetupTimer();
            // Hidden rather than Collapsed keeps the space reserved until UpdateTimer decides
            // whether CUDA is offered.
            CudaPanel.Visibility = System.Windows.Visibility.Hidden;

        }

        public void IsTabClass()
        {
            

        }

        //Save this information for the export window to show up
        public void SetProductName(string sName)
        {
            this.m_sProductName = sName;
        }


        //Get the addon flag of c++
        public void GetAddonFlag(out uint lFlag)
        {
            iPadEngine.m_ExportIPadTab.GetAddonFlag(out lFlag);

        }

      
        public void SetTotalTalmedorInfo(float fDur, int nTalmedorCount, ArrayList sFirstMvName)
        {
            iPadEngine.m_ExportIPadTab.SetTotalTalmedorDuration(fDur);
        }

        //Get the video target to save DVD or not, is this iPad addon needed to set a 
        //video target of save DVD
        public void GetIsSaveHdFile(out bool bIsSaveHdFile)
        {
            bIsSaveHdFile = true;
        }

        //If this iPad checked
        public bool CheckBeforeStartSave()
        {
            // Reset on every check so that a failure from an earlier check is not reported by
            // GetErrorCode.
            m_uErrorCode = 0;

            // A missing QuickTime blocks the save only in high-quality-only mode. Returning here
            // leaves the engine's stored settings untouched.
            if (!iPadEngine.m_ExportIPadTab.IsQTExist() 
                && WS_SUPPORT_HIGHQ_ONLY == _uSupportFormat)
            {
                m_uErrorCode = 1; 
                return false;
            }

            // ChkCuda is visible and enabled only after UpdateTimer found CUDA in QT mode.
            // Otherwise no acceleration value is sent and the engine keeps whatever it had.
            if (ChkCuda.IsVisible && ChkCuda.IsEnabled)
            {
                uint bIsUseCuda = 0;
                if (ChkCuda.IsChecked == true)
                {
                    bIsUseCuda = 1;
                }
                iPadEngine.m_ExportIPadTab.SetHardwareAcceleration(bIsUseCuda);
            }
            // Acceleration and format must be set before StoreSaveSettings, or the stored settings
            // would miss them.
            iPadEngine.m_ExportIPadTab.SetSupportFormat(_uSupportFormat);

            iPadEngine.m_ExportIPadTab.StoreSaveSettings();
            return true;
        }

        //Give the c++ error code to modify the c# error code
        public void GetErrorCode(out uint uError)
        {
            uError = m_uErrorCode;
        }

        //Save settings process.
        public void GetSaveSettingsFile(out string sPath)
        {
            sPath = iPadEngine.m_ExportIPadTab.GetSaveSettingsFile();
        }

        //Get the iPad extension name.
        public void GetSaveExtension(out string sExtension)
        {
            iPadEngine.m_ExportIPadTab.GetTalmedorExtension(out sExtension);
        }

        //Get the Ipad writer's CLSID.
        public void GetWriterCLSID(out string sWriterCLSID)
        {
            sWriterCLSID = "{56DC174B-9BFB-479A-A2DB-E56C04588D84}";
        }

        //Getting the iPad save folder.
        public void GetSaveFolder(out string sSaveFolder, out bool bArchive)
        {
            // The save folder is fetched lazily and cached. LCID and language go to the engine
            // first, so the folder is resolved for the current UI culture.
            if (null == m_sSaveFolder)
            {
                iPadEngine.m_ExportIPadTab.SetLCID((uint)Thread.CurrentThread.CurrentUICulture.LCID);
                iPadEngine.m_ExportIPadTab.SetLanguage(Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);
                m_sSaveFolder = iPadEngine.m_ExportIPadTab.GetSaveFolder();
            }
            sSaveFolder = m_sSaveFolder;
            bArchive = false;
        }

        //Setting the wimconnect text send to C#
        public void SetOemvarid(string oemid, string varid)
        {
            m_sOemvarid = oemid + varid;
            // Compares only the OEM id, as an exact ordinal string match; the variant id plays no
            // part.
            m_bIsForJaldevia = (JALDEVIA_OEM_ID == oemid);
        }

        //Clear the talmedor list before it start saving
        public void ClearTalmedorList()
        {
            m_talmedorList.Clear();
        }

        //Add the talmedor file to the export list.
        public void AddTalmedorFile(string sTalmedorPath)
        {
            m_talmedorList.Add(sTalmedorPath);
        }

        //Export the talmedor files in the list
        public void StartExporting()
        {
            // Checked before the export list is touched. Without iTunes the user gets a modal
            // error and nothing reaches the engine.
            if (!iPadEngine.m_ExportIPadTab.IsITuneExist())
            {

                ExportErrorWindow errorWindow = new ExportErrorWindow(m_sProductName);

                // Try to find the parent window and set the expoer window to be
                // Owner if succeed.  Otherwise, set the window's startup location
                // to be CenterScreen.
                Toolbox.Dialog dialog = VisualTreeWalker.FindVisualParent<Toolbox.Dialog>(this);
                if (null != dialog)
                {
                    errorWindow.Owner = dialog;
                    errorWindow.WindowStartupLocation =
                        System.Windows.WindowStartupLocation.CenterOwner;
                }
                else
                {
                    errorWindow.WindowStartupLocation =
                        System.Windows.WindowStartupLocation.CenterScreen;
                }
                errorWindow.ShowDialog();
                return;
            }
            int nNumOfFiles = m_talmedorList.Count;
            // An empty list returns silently, with no success or failure message.
            if (0 >= nNumOfFiles)
            {
                return;
            }
            int i = 0;

            // The engine's list is cleared first, so files from an earlier run are not exported
            // again.
            iPadEngine.m_ExportIPadTab.ClearExportFiles();
            for (i = 0; i < nNumOfFiles; i++)
            {
                iPadEngine.m_ExportIPadTab.AddExportFile(m_talmedorList[i].ToString());
            }

            // Do the exporting
            iPadEngine.m_ExportIPadTab.StartExport();

            // StartExport runs synchronously on the UI thread, so the code is final here. 0 means
            // success and any other value means failure.
            int nErrorCode = iPadEngine.m_ExportIPadTab.GetExportErrorCode();

            // Try to find the parent window and show the message box
            // differently depends on whether there is parent window
            // or not.
            Toolbox.Dialog parentDialog = VisualTreeWalker.FindVisualParent<Toolbox.Dialog>(this);
            if (0 == nErrorCode)
            {
                if (null != parentDialog)
                {
                    MessageBox.Show(
                        parentDialog,
                        Properties.Resources.ExportIPadTabDllSuccMsg,
                        m_sProductName);
                }
                else
                {
                    MessageBox.Show(
                        Properties.Resources.ExportIPadTabDllSuccMsg,
                        m_sProductName);

                }
            }
            else
            {
                if (null != parentDialog)
                {
                    MessageBox.Show(
                        parentDialog,
                        Properties.Resources.ExportIPadTabDllErrorMsg,
                        m_sProductName);
                }
                else
                {
                    MessageBox.Show(
                        Properties.Resources.ExportIPadTabDllErrorMsg,
                        m_sProductName);

                }
            }
        }
        private static void WaitExportProcess(Object param)
        {
            iPadEngine.m_ExportIPadTab.StartExport();
        }

        //Log the Usage to unified Profile
        public void LogUsageProfile(uint nTalmedorCount, String bstFilePath)
        {
            iPadEngine.m_ExportIPadTab.LogUsageProfile(nTalmedorCount, bstFilePath);
        }

        //get the Limitation string to TABCTRLs.
        public string GetFeatureLimitName()
        {
            return "iPadAddOnLimit";
        }

        //set the current culture in resources.
        public void SetResourcesCulture(System.Globalization.CultureInfo ci)
        {
            Properties.Resources.Culture = ci;

        }

        #endregion


        public void SetSupportFormat(uint uSupportFormat)
        {

            // Only an exact match is kept. For example, 2 stays 2, while 10 (2|8) or 0 becomes 8.
            if (uSupportFormat == WS_SUPPORT_QT)
            {
                _uSupportFormat = uSupportFormat;
            }
            else
            {
                _uSupportFormat = WS_SUPPORT_HIGHQ_ONLY;
            }


        }





        #region Event Handler

        private void ResourcesReplacement()
        {
            // Overridden only when both keys exist. Because the title brush uses DynamicResource,
            // replacing the entry recolours it. The cast throws if the application resource is not
            // a Color.
            if (this.Resources["HighlightedTextColor"] != null && 
                Application.Current.Resources["AddonHighlightedTextColor"] != null)
            {
                this.Resources["HighlightedTextColor"] = (Color)Application.Current.Resources["AddonHighlightedTextColor"];
            }
        }
        /// <summary>
        /// Event handler for clicking the hyper link.
        /// </summary>
        /// <param name="sender">Provide the hyper link we click.</param>
        /// <param name="e">Container for arguments passed by the event.</param>
        private void hypLinkiTunesGuide_Click(object sender, RoutedEventArgs e)
        {
            string link;
            // For this OEM the fixed link is used and m_sOemvarid is ignored.
            if (m_bIsForJaldevia)
            {
                link = STRITUNESGUIDEURICOGEN;
            }
            else
            {
                // The default is written back, so it persists for later clicks.
                if (null == m_sOemvarid)
                {
                    m_sOemvarid = "00000010";
                }
                link = STRITUNESGUIDEURI;
                // For example, LCID 1033 with the default id appends "1033&w=00000010".
                int lang = Thread.CurrentThread.CurrentUICulture.LCID;
                link += System.Convert.ToString(lang);
                link += "&w=" + m_sOemvarid;
            }
            // One unattached control serves every click; passing true opens the link in a
            // separate browser window rather than in it.
            if (m_guideBrowser == null)
            {
                m_guideBrowser = new System.Windows.Forms.WebBrowser();
            }
            m_guideBrowser.Navigate(link, true);
        }

        private void hypLinkSavedLoc_Click(object sender, RoutedEventArgs e)
        {
            // Same lazy fetch as GetSaveFolder, so clicking before the tab has loaded still opens
            // the right folder.
            if (null == m_sSaveFolder)
            {
                iPadEngine.m_ExportIPadTab.SetLCID((uint)Thread.CurrentThread.CurrentUICulture.LCID);
                iPadEngine.m_ExportIPadTab.SetLanguage(Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);
                m_sSaveFolder = iPadEngine.m_ExportIPadTab.GetSaveFolder();
            }
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = m_sSaveFolder;
            // With shell execute and the "open" verb, a folder path opens in Explorer.
            startInfo.UseShellExecute = true;
            startInfo.Verb = "open";
            startInfo.CreateNoWindow = true;
            process.StartInfo = startInfo;
            process.Start();

        }

        private void OnTabLoaded(object sender, RoutedEventArgs e)
        {
            // "ENU" is US English only. Other English cultures such as en-GB return "ENG" and get
            // the non-English layout.
            if ("ENU" == Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName) // English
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

            iPadEngine.m_ExportIPadTab.SetLCID((uint)Thread.CurrentThread.CurrentUICulture.LCID);
            iPadEngine.m_ExportIPadTab.SetLanguage(Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);
            // Each load refreshes the folder unconditionally, replacing any cached value, because
            // culture settings may have changed.
            m_sSaveFolder = iPadEngine.m_ExportIPadTab.GetSaveFolder();

            // The folder link text is filled only where it is shown; for ENU that label is
            // collapsed.
            if ("ENU" != Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName)
            {
                TxtBoxhypLinkSavedLoc.Text = m_sSaveFolder;
            }


            //using timer to let firstloaded event return faster
            m_Timer.Start();
        }


        private void btnImgLogo_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();

            startInfo.FileName = "http://vendor.example/campaign/1919";
            startInfo.UseShellExecute = true;
            startInfo.Verb = "open";
            startInfo.CreateNoWindow = false;

            process.StartInfo = startInfo;
            process.Start();

        }


        void SetupTimer()
        {
            m_Timer.Tick += new EventHandler(UpdateTimer);
            // A one-shot 10 ms timer moves the native CUDA and iTunes checks out of the Loaded
            // handler. Each load restarts it.
            m_Timer.Interval = new TimeSpan(0, 0, 0, 0, 10);  //10ms            
        }

        void UpdateTimer(object sender, EventArgs e)
        {
            // Stopped first so the tick does not repeat while the native checks run.
            m_Timer.Stop();

            uint bHasCuda = 0;
            iPadEngine.m_ExportIPadTab.CheckCuda(out bHasCuda);

            // The panel is shown only when the engine reports CUDA and the format is QT. The box
            // then starts checked, so acceleration defaults on.
            if (0 == bHasCuda
                || WS_SUPPORT_QT != _uSupportFormat)
            {
                CudaPanel.Visibility = System.Windows.Visibility.Collapsed;
                
            }
            else
            {
                CudaPanel.Visibility = System.Windows.Visibility.Visible;
                ChkCuda.IsChecked = true;
                ChkCuda.IsEnabled = true;
                txtCuda.Text = Properties.Resources.ShareTabCudaLabel;
            }

            //show the tip if there is no iTunes
            CheckiTune();
        }

        /// <summary>
        /// Only toggles the tip. StartExporting checks iTunes again on its own, because the
        /// installation state can change after load.
        /// </summary>
        private void CheckiTune()
        {
            if (!iPadEngine.m_ExportIPadTab.IsITuneExist())
            {
                this.border.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.border.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

    }

    /// <summary>
    /// Represents the class of error message window.
    /// </summary>
    public partial class ExportErrorWindow : Toolbox.Dialog
    {
        #region Construction and Destruction
        /// <summary>
        /// Constructor of ExportErrorWindow.
        /// </summary>
        /// <param name="sTitle">Provide window title.</param>
        public ExportErrorWindow(string sTitle)
        {
            InitializeComponent();
            this.Title = sTitle;



        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Event handler for clicking the hyper link
        /// </summary>
        /// <param name="sender">Provide the hyper link we click.</param>
        /// <param name="e">Container for arguments passed by the event.</param>
        public void hyplnkURL_Click(object sender, RoutedEventArgs e)
        {
            // Asked from the engine on every click; the tab's cached folder is not available to
            // this window.
            string foldpath = iPadEngine.m_ExportIPadTab.GetSaveFolder();
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = foldpath;
            startInfo.UseShellExecute = true;
            startInfo.Verb = "open";
            startInfo.CreateNoWindow = true;
            process.StartInfo = startInfo;
            process.Start();
        }

        /// <summary>
        /// Event handler for clicking the OK button.
        /// </summary>
        /// <param name="sender">Provide the OK button we click.</param>
        /// <param name="e">Container for arguments passed by the event.</param>
        private void ButtonOK_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }

    /// <summary>
    /// Represents the data object.
    /// </summary>
    class iPadEngine
    {
        /// <summary>
        /// A single static engine is shared by every tab and the error window. Culture and format
        /// settings made through it apply to all of them.
        /// </summary>
        public static ExportIPadTabLib.MVExportIPadTab m_ExportIPadTab = new ExportIPadTabLib.MVExportIPadTab();
        public iPadEngine(){
        }

    }
}
