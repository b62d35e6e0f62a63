/*
 * Builds a tab that lists export-format add-ons reported by a native add-on manager and forwards
 * save requests to the selected one. A dispatcher timer drives loading in stages: the first tick
 * starts the engine, each later tick loads one add-on, and a last tick selects the first row and
 * pushes duration, size and aspect data to every add-on. For each add-on that passes the
 * block/allow filters, LoadOption loads its UI assembly by path and creates the first exported
 * type that has IsComputerAddon. It then appends to three lists in step: the control, the row and
 * the engine index. The host's public Get/Check methods read the list box SelectedIndex and call
 * the matching method on that control by reflection, so the filters and setters must be in place
 * before loading reaches each add-on.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Reflection;

using Toolbox;

using System.Globalization;

using System.Diagnostics;
using System.Resources;
using System.Threading;

using ExportAdvancedFormatsTab = ExportHDFormatsTabDll.ExportHDTab;
using ExportAdvancedFormatsTabList = ExportHDFormatsTabDll.ExportHDTabList;

namespace ExportAdvancedFormatsTabDll
{
    public partial class ShareAdvancedFormatsTab : Toolbox.AddonUserControl
    {
        /// <summary>
        /// Native add-on manager. It is created in the constructor but Init is called only in
        /// InitEngine, so no per-add-on query may run before the first timer tick. Every
        /// GetAddon*At call takes an engine index below m_nOptionCount.
        /// </summary>
        private AddonManagerLib.MVExportAdvancedFormatsTab m_ExportAdvancedFormatsTab;
        private uint m_nOptionCount;
        /// <summary>
        /// Next engine index for the timer to load. It rises by one per tick until it equals
        /// m_nOptionCount.
        /// </summary>
        private uint m_nLoadingOptionIndex;
        private bool m_bEngineInited;
        /// <summary>
        /// Rows taken from the XAML resources in InitEngine. Only LoadOption adds to it, in step
        /// with m_OptionsList and m_arAddonsIndex, so UpdateEstSize can use one index i for both
        /// lists.
        /// </summary>
        private ExportAdvancedFormatsTabList m_ExportAdvancedFormatsTabList;
        /// <summary>
        /// Add-on controls in load order. It is null until InitEngine runs, which is why most
        /// methods test it before use.
        /// </summary>
        private ArrayList m_OptionsList;
        /// <summary>
        /// Each public query refreshes this from the list box before it uses it, so the stored
        /// value is never trusted between calls.
        /// </summary>
        private int m_nSelectedOption;
        private float m_fTotalTalmedorDur = 0.0f;
        private int m_nAspectRatioType = 0;

        /// <summary>
        /// Bit masks tested in LoadOption. While m_uAllowList is zero the block masks apply; once
        /// it is non-zero the allow masks apply and the block masks are ignored. The masks ending
        /// in 2 are tested against the second id, and only for add-ons whose first id is
        /// 0x80000000.
        /// </summary>
        private uint m_uBlockList = 0;
        private uint m_uBlockList2 = 0;
        private uint m_uAllowList = 0;
        private uint m_uAllowList2 = 0;

        private NumberFormatInfo m_NumberFormatInfo;
        /// <summary>
        /// Set once every add-on is loaded. After that, a tick refreshes the add-on UIs once and
        /// does not restart the timer.
        /// </summary>
        private bool m_bOptionsLoaded = false;

        /// <summary>
        /// Result of CheckCuda. Zero keeps CudaPanel collapsed whatever the selection.
        /// </summary>
        private uint m_uCuda = 0;
        /// <summary>
        /// Set to 1 when CheckBeforeStartSave refuses a limited format on a disabled row, and reset
        /// to 0 at the start of each check. The host reads it through GetErrorCode, because that
        /// refusal shows no message.
        /// </summary>
        private uint m_uErrorCode = 0;
        /// <summary>
        /// Maps a list position to the engine index, stored as a boxed uint. Filtered add-ons make
        /// the two differ: if engine add-on 1 is blocked, position 1 holds engine index 2.
        /// </summary>
        private ArrayList m_arAddonsIndex = new ArrayList();

        /// <summary>
        /// Every tick stops the timer and restarts it only when more work remains, so ticks never
        /// overlap.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Passed to each add-on's SetOldApp as the add-on is created.
        /// </summary>
        private bool _bOldApp = true;
        private string m_sProductName = "talmedor Reveal";

        /// <summary>
        /// CudaPanel shows, and H.264 counts as unrestricted, only while this equals 2.
        /// CheckBeforeStartSave also forwards it to the selected add-on.
        /// </summary>
        private uint _uSupportFormat = 2;

        public void IsTabClass()
        {
        }

        /// <summary>
        /// Only builds the UI and the native object. Engine start and add-on loading wait for the
        /// timer that the Loaded handler starts.
        /// </summary>
        public ShareAdvancedFormatsTab()
        {
            InitializeComponent();
            listboxExportAdvancedFormats.SelectionChanged += new SelectionChangedEventHandler(listboxExportAdvancedFormats_SelectionChanged);
            // m_uCuda is still 0 here, so this collapses the panel.
            HideCudaControls();
            m_ExportAdvancedFormatsTab = new AddonManagerLib.MVExportAdvancedFormatsTabClass();

            m_NumberFormatInfo = new NumberFormatInfo();
            m_NumberFormatInfo.NumberDecimalDigits = 2;
        }

        /// <summary>
        /// Choosing an H.264 row shows the CUDA panel and any other row hides it. Both calls
        /// collapse the panel instead when CUDA is absent or _uSupportFormat is not 2.
        /// </summary>
        void listboxExportAdvancedFormats_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ExportAdvancedFormatsTab selectedOption = (ExportAdvancedFormatsTab)listboxExportAdvancedFormats.SelectedItem;
            if (selectedOption.Format == "H.264")
            {
                ShowCudaControls();
            }
            else
            {
                HideCudaControls();
            }
        }
        /// <summary>
        /// Showing the panel re-checks and enables the box every time, so a user's earlier
        /// unchecking is lost on reselection.
        /// </summary>
        void ShowCudaControls()
        {
            if (m_uCuda == 0 || 
                2 != _uSupportFormat )
            {
                CudaPanel.Visibility = Visibility.Collapsed;
                return;
            }
            CudaPanel.Visibility = Visibility.Visible;
            ChkCuda.IsChecked = true;
            ChkCuda.IsEnabled = true;
            txtCuda.Text = ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabCudaLabel;
        }
        /// <summary>
        /// Hidden keeps the panel's layout space, so the list does not jump when the user switches
        /// rows. Collapsed, used when CUDA is unavailable, removes that space.
        /// </summary>
        void HideCudaControls()
        {
            if (m_uCuda == 0 || 
                2 != _uSupportFormat)
            {
                CudaPanel.Visibility = Visibility.Collapsed;
                return;
            }
            CudaPanel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Runs once, on the first timer tick. The count read here bounds the loading loop, and the
        /// panel is re-evaluated right after CheckCuda so that it reflects the detected value.
        /// </summary>
        private void InitEngine()
        {
            m_OptionsList = new ArrayList();

            m_ExportAdvancedFormatsTab.Init();
            // Passes the UI culture's three-letter Windows code, for example "ENU" for English
            // (United States).
            m_ExportAdvancedFormatsTab.SetLanguage(System.Threading.Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);
            m_ExportAdvancedFormatsTab.GetAddonCount(out m_nOptionCount);
            m_ExportAdvancedFormatsTab.CheckCuda(out m_uCuda);
            HideCudaControls();

            m_ExportAdvancedFormatsTabList = (ExportAdvancedFormatsTabList)this.Resources["ExportAdvancedFormatsTabList"];
        }

        public void SetProductName(string sName)
        {
            m_sProductName = sName;
        }

        /// <summary>
        /// Filters one engine add-on by its ids, then creates its tab control and appends the
        /// control, its row and the engine index i to the three parallel lists. A filtered add-on,
        /// or one whose assembly has no matching type, adds nothing, so later positions shift down.
        /// </summary>
        private void LoadOption(uint i)
        {
            if (i >= m_nOptionCount)
            {
                return;
            }

            string sTitle = "";
            string sDescr = "";
            string sUIModule = "";

            bool bEnabled = false;
            m_ExportAdvancedFormatsTab.GetAddonTitleAt(i, out sTitle);
            uint uAddonId;
            // An id call that throws a SystemException counts as id 0. Zero shares no bits with
            // any mask, so the add-on passes the block filter but fails a non-zero allow filter.
            try
            {
                m_ExportAdvancedFormatsTab.GetAddonIdAt(i, out uAddonId);
            }
            catch (SystemException)
            {
                uAddonId = 0;
            }
            uint uAddonId2;
            try
            {
                m_ExportAdvancedFormatsTab.GetAddonId2At(i, out uAddonId2);
            }
            catch (SystemException)
            {
                uAddonId2 = 0;
            }
            // Example: allow 0 and block 0x4, with add-on id 0x6, gives 0x6 & 0x4 = 4, so the
            // add-on is skipped. Allow 0x2 with id 0x4 gives 0, so it is also skipped.
            if (0 == m_uAllowList)
            {
                // For this exact first id, the second id and the masks ending in 2 decide instead
                // of the first id.
                if (0x80000000u == uAddonId)
                {
                    if (0 != (m_uBlockList2 & uAddonId2))
                        return;
                }
                else
                {
                    if (0 != (m_uBlockList & uAddonId))
                        return;
                }
            }
            else
            {
                if (0x80000000u == uAddonId)
                {
                    if (0 == (m_uAllowList2 & uAddonId2))
                        return;
                }
                else
                {
                    if (0 == (m_uAllowList & uAddonId))
                        return;
                }
            }
            m_ExportAdvancedFormatsTab.GetAddonDescriptAt(i, out sDescr);
            m_ExportAdvancedFormatsTab.IsAddonEnabled(i, out bEnabled);

            // Nothing changes this, so each new row shows "0.00" until UpdateEstSize writes a real
            // estimate.
            uint uFileSize = 0;

            // Get UI Path
            m_ExportAdvancedFormatsTab.GetAddonUIPathAt(i, out sUIModule);
            // There is no catch around loading or creating the type, so an exception here leaves
            // LoadOption and the timer handler.
            Assembly oUIModuleAssembly = Assembly.LoadFrom(sUIModule);

            // check if any type has the method IsComputerAddon
            Type[] types = oUIModuleAssembly.GetExportedTypes();
            // Only the first exported type with IsComputerAddon is used, because the loop returns
            // after adding it. If no type has it, the add-on is left out of all three lists.
            for (int nUITypeNum = 0; nUITypeNum < types.Length; nUITypeNum++)
            {
                if (null != types[nUITypeNum].GetMethod("IsComputerAddon"))
                {
                    // this is the Tab class -> instantiate it and add it
                    object userControl = oUIModuleAssembly.CreateInstance(types[nUITypeNum].ToString());

                    // Optional hook that gives the add-on the host's current resource culture at
                    // creation. A later SetResourcesCulture call does not reach controls already
                    // created.
                    MethodInfo oSetResourcesCulture = types[nUITypeNum].GetMethod("SetResourcesCulture");
                    if (null != oSetResourcesCulture)
                    {
                        object[] oSetResourcesCultureArgs1 = {
                            ExportAdvancedFormatsTabDll.Properties.Resources.Culture
                                                     };
                        oSetResourcesCulture.Invoke(userControl, oSetResourcesCultureArgs1);
                    }

                    // _bOldApp becomes false once SetLongestTalmedorInfo is called, and it reaches
                    // only add-ons created after that call.
                    MethodInfo oSetOldApp = types[nUITypeNum].GetMethod("SetOldApp");
                    if (null != oSetOldApp)
                    {
                        object[] oSetOldAppArgs1 = {
                                                        _bOldApp
                                                     };
                        oSetOldApp.Invoke(userControl, oSetOldAppArgs1);
                    }

                    // The control goes in first, so m_OptionsList, the row list and
                    // m_arAddonsIndex each grow by one before the return.
                    m_OptionsList.Add(userControl);

                    AddonUserControl usrCtrl = (AddonUserControl)userControl;
                    // Any settings change inside an add-on recomputes the estimated size of every
                    // row, not only that add-on's row.
                    usrCtrl.SettingsUpdated += new EventHandler(usrCtrl_SettingsUpdated);

                    // With uFileSize 0 this gives 0 / 1048576.0 = 0, which formats as "0.00".
                    double temp = uFileSize / 1048576.0;
                    NumberFormatInfo format = new NumberFormatInfo();
                    format.NumberDecimalDigits = 2;
                    string sTalmedorSize = temp.ToString("f", format);

                    ExportAdvancedFormatsTab option = new ExportAdvancedFormatsTab(
                                                            sTitle,
                                                            sDescr,
                                                            sTalmedorSize,
                                                            bEnabled,
                                                            usrCtrl);
                    m_ExportAdvancedFormatsTabList.Add(option);
                    m_arAddonsIndex.Add(i);
                    return;
                }
            }
        }

        void usrCtrl_SettingsUpdated(object sender, EventArgs e)
        {
            UpdateEstSize();
        }

        /// <summary>
        /// Starts the staged loading timer with a 10 ms interval.
        /// </summary>
        private void ShareAdvancedFormatsTab_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded runs on every load; removing the handler first keeps it attached once.
            m_timer.Tick -= new EventHandler(UpdateTimer);
            m_timer.Tick += new EventHandler(UpdateTimer);
            m_timer.Interval = new TimeSpan(0, 0, 0, 0, 10); //10 milliseconds
            m_timer.Start(); // Start the timer
        }

        /// <summary>
        /// Works as a state machine over m_bEngineInited and m_bOptionsLoaded. With 3 add-ons: tick
        /// 1 starts the engine, ticks 2 to 4 load engine indices 0, 1 and 2, tick 5 selects row 0
        /// and marks loading done, and tick 6 refreshes the add-ons and stops. A later Loaded goes
        /// straight to the refresh branch.
        /// </summary>
        private void UpdateTimer(object sender, EventArgs e)
        {
            m_timer.Stop();

            if (m_bOptionsLoaded)
            {
                // The wait cursor covers the reflection calls into every add-on.
                this.Cursor = System.Windows.Input.Cursors.Wait;
                UpdateOptionUIs();
                UpdateEstSize();
                // Pushes the aspect value that SetTalmedorAspectInfo may have stored before loading
                // finished.
                UpdateAspectRatioMessage();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            if (m_bEngineInited)
            {
                if (m_nLoadingOptionIndex < m_nOptionCount)
                {
                    LoadOption(m_nLoadingOptionIndex);
                    m_nLoadingOptionIndex++;
                }
                else
                {
                    if (0 < listboxExportAdvancedFormats.Items.Count)
                    {
                        // Setting SelectedIndex raises SelectionChanged, which sets the CUDA panel
                        // for the first row.
                        listboxExportAdvancedFormats.SelectedIndex = 0;
                        m_nSelectedOption = listboxExportAdvancedFormats.SelectedIndex;
                    }

                    m_bOptionsLoaded = true;
                }

                m_timer.Start();
                return;
            }

            // First tick only. Loading starts on the next tick, after the engine reports its
            // count.
            InitEngine();
            m_bEngineInited = true;

            m_timer.Start();
        }

        /// <summary>
        /// Lets the user pick an output folder. The engine decides whether the folder is usable
        /// before the text box takes it.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dictFolderBrowserDlg = new System.Windows.Forms.FolderBrowserDialog();
            dictFolderBrowserDlg.ShowNewFolderButton = true;
            dictFolderBrowserDlg.Description = ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabfldBrowserDlgDescription;

            // Starts the dialog at the current path only when that folder exists.
            if (System.IO.Directory.Exists(txtOutputPath.Text) == true)
            {
                dictFolderBrowserDlg.SelectedPath = txtOutputPath.Text;
            }
            if (dictFolderBrowserDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            bool usable;
            m_ExportAdvancedFormatsTab.CheckFolderUsable(dictFolderBrowserDlg.SelectedPath, out usable);
            if (usable)
            {
                txtOutputPath.Text = dictFolderBrowserDlg.SelectedPath;
            }
            else
            {
                // The refusal message appears only when this control sits inside a Dialog.
                // Otherwise the choice is dropped with no feedback.
                Dialog dlg = VisualTreeWalker.FindVisualParent<Dialog>(this);
                if (dlg != null)
                {
                    MessageBox.Show(dlg, ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatFolderAccessDeniedMsg, m_sProductName);
                }
            }
        }

        /// <summary>
        /// Opens a fixed web address through the shell's default handler.
        /// </summary>
        private void btnImgLogo_Click(object sender, RoutedEventArgs e)
        {
            Process myProcess = new Process();
            ProcessStartInfo myProcessStartInfo = new System.Diagnostics.ProcessStartInfo();
            myProcessStartInfo.FileName = "http://promo.example/campaign/1919";
            myProcessStartInfo.UseShellExecute = true;
            myProcessStartInfo.Verb = "open";
            myProcessStartInfo.CreateNoWindow = false;

            myProcess.StartInfo = myProcessStartInfo;
            myProcess.Start();
        }

        private void txtOutputPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Free space refreshes only after loading has begun and only for an existing folder,
            // so partial text typed into the box is ignored.
            if (null != m_OptionsList && m_OptionsList.Count > 0)
            {
                string dir = txtOutputPath.Text;
                if (System.IO.Directory.Exists(dir))
                {
                    UpdateFreeDiscSpace();
                }
            }
            
        }

        /// <summary>
        /// Disables the list item of every row whose Enable is false, so those rows cannot be
        /// picked.
        /// </summary>
        private void UpdateDisableOptions()
        {
            for (int j = 0; j < listboxExportAdvancedFormats.Items.Count; j++)
            {
                ExportAdvancedFormatsTab option = (ExportAdvancedFormatsTab)listboxExportAdvancedFormats.Items[j];
                if (option.Enable == false)
                {
                    ListBoxItem item = (ListBoxItem)listboxExportAdvancedFormats.ItemContainerGenerator.ContainerFromIndex(j);
                    item.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// The block and allow setters take effect only for add-ons that LoadOption has not reached
        /// yet. Rows already loaded are not filtered again.
        /// </summary>
        public void SetBlockFeatureList(uint uBlock)
        {
            m_uBlockList = uBlock;
        }
        public void SetBlockFeatureList2(uint uBlock2)
        {
            m_uBlockList2 = uBlock2;
        }
        public void SetAllowFeatureList(uint uAllow)
        {
            m_uAllowList = uAllow;
        }
        public void SetAllowFeatureList2(uint uAllow2)
        {
            m_uAllowList2 = uAllow2;
        }

        /// <summary>
        /// Only the duration is kept. The next UpdateEstSize sends it to every add-on.
        /// </summary>
        public void SetTotalTalmedorInfo(float fDur, int nTalmedorCount, ArrayList sFirstMvName)
        {
            m_fTotalTalmedorDur = fDur;
        }

        /// <summary>
        /// Only clears _bOldApp. Add-ons created after this call receive false through SetOldApp.
        /// </summary>
        public void SetLongestTalmedorInfo(float fDur)
        {
            _bOldApp = false;
        }
        /// <summary>
        /// Before loading finishes the value is only stored. The final timer tick then pushes it,
        /// so no add-on misses it.
        /// </summary>
        public void SetTalmedorAspectInfo(int nARInfo)
        {
            m_nAspectRatioType = nARInfo;
            if (true == m_bOptionsLoaded)
            {
                UpdateAspectRatioMessage();
                UpdateEstSize();
            }
        }

        public void GetAddonFlag(out uint lFlag)
        {
            m_ExportAdvancedFormatsTab.GetAddonFlag(out lFlag);
        }
        public void SetSupportFormat(uint uSupportFormat)
        {
            _uSupportFormat = uSupportFormat;
        }

        /// <summary>
        /// Calls each add-on's parameterless InitSettings, when the add-on defines one, in load
        /// order.
        /// </summary>
        private void UpdateOptionUIs()
        {
            if (m_OptionsList != null)
            {
                int nNumOptions = m_OptionsList.Count;
                int i = 0;
                for (i = 0; i < nNumOptions; i++)
                {
                    UpdateOptionUI(i);
                }
            }
        }

        private void UpdateOptionUI(int i)
        {
            object settingsUI = m_OptionsList[i];

            Type settingType = settingsUI.GetType();
            MethodInfo myInitSettings = settingType.GetMethod("InitSettings");
            if (null != myInitSettings)
            {
                myInitSettings.Invoke(settingsUI, null);
            }
        }

        /// <summary>
        /// For each add-on, sends the total duration and then reads its estimate, so the estimate
        /// reflects the latest duration. Bytes become MB with two decimals: 157286400 / 1048576 =
        /// 150, which shows as "150.00".
        /// </summary>
        private void UpdateEstSize()
        {
            if (m_OptionsList != null)
            {
                int nNumOptions = m_OptionsList.Count;
                int i = 0;
                for (i = 0; i < nNumOptions; i++)
                {
                    object settingsUI = m_OptionsList[i];

                    Type settingType = settingsUI.GetType();
                    MethodInfo mySetTotalTalmedorDuration = settingType.GetMethod("SetTotalTalmedorDuration");
                    if (null != mySetTotalTalmedorDuration)
                    {
                        object[] oArgs = { m_fTotalTalmedorDur };
                        mySetTotalTalmedorDuration.Invoke(settingsUI, oArgs);
                    }

                    MethodInfo myGetEstimateTalmedorSize = settingType.GetMethod("GetEstimateTalmedorSize");
                    if (null != myGetEstimateTalmedorSize)
                    {
                        object uSize = myGetEstimateTalmedorSize.Invoke(settingsUI, null);
                        double temp = System.Convert.ToDouble(uSize);
                        temp /= 1048576.0;
                        NumberFormatInfo format = new NumberFormatInfo();
                        format.NumberDecimalDigits = 2;
                        string sTalmedorSize = temp.ToString("f", format);
                        // Relies on position i in m_OptionsList matching row i, which LoadOption
                        // keeps by adding to both lists together.
                        m_ExportAdvancedFormatsTabList[i].TalmedorSize = sTalmedorSize;
                    }

                }
            }
        }

        /// <summary>
        /// Sends the stored aspect type to every add-on that defines SetTalmedorAspectInfo.
        /// </summary>
        private void UpdateAspectRatioMessage()
        {
            if (m_OptionsList != null)
            {
                int nNumOptions = m_OptionsList.Count;
                int i = 0;
                for (i = 0; i < nNumOptions; i++)
                {
                    object settingsUI = m_OptionsList[i];

                    Type settingType = settingsUI.GetType();
                    MethodInfo mySetTalmedorAspectInfo = settingType.GetMethod("SetTalmedorAspectInfo");
                    if (null != mySetTalmedorAspectInfo)
                    {
                        object[] oArgs = { m_nAspectRatioType };
                        mySetTalmedorAspectInfo.Invoke(settingsUI, oArgs);
                    }
                }
            }
        }



        #region GetDiskFreeSpaceEx

        /// <summary>
        /// Win32 call that fills the free and total byte counts for a volume. Its return value is
        /// ignored by both callers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int GetDiskFreeSpaceEx(
                string lpDirectoryName, // 磁盘名称
                out ulong lpFreeBytesAvailable, // 空余空间 
                out ulong lpTotalNumberOfBytes, // 总容量 
                out ulong lpTotalNumberOfFreeBytes);

        /// <summary>
        /// Reduces the output path to its root, for example "C:\Videos\Out" to "C:\", and shows the
        /// bytes free to the caller as a formatted size.
        /// </summary>
        private void UpdateFreeDiscSpace()
        {
            string drivername = System.IO.Path.GetPathRoot(this.txtOutputPath.Text);
            ulong uFreeBytesAvailable, uTotalNumberOfBytes, uTotalNumberOfFreeBytes;

            GetDiskFreeSpaceEx(drivername,
                                     out uFreeBytesAvailable,
                                     out uTotalNumberOfBytes,
                                     out uTotalNumberOfFreeBytes);
            this.tbkAvailableSpace.Text = ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabtbkAvailableSpaceTextFormat(GetSpaceAmtStr(uFreeBytesAvailable));
        }

        /// <summary>
        /// At 1 GiB or more the size is shown in GB with one decimal: 5368709120 gives "5.0 GB".
        /// From 1 MiB up to 1 GiB it is shown as whole MB, truncated by integer division: 524288000
        /// gives "500 MB". Anything smaller shows "0 MB".
        /// </summary>
        private string GetSpaceAmtStr(ulong nMediaCapacity)
        {
            if (nMediaCapacity >= 1073741824)
            {
                double numbertotal = nMediaCapacity / 1073741824.0; //1024*1024*1024
                // string.Format uses the current culture here, so the decimal separator may be a
                // comma.
                string Number = string.Format("{0:0.0}", numbertotal);
                Number += " GB";

                return Number;
            }
            else if (nMediaCapacity >= 1048576)
            {
                int total = System.Convert.ToInt32(nMediaCapacity / 1048576);
                // An int's default format prints no decimals, so NumberDecimalDigits adds nothing.
                // The culture-neutral format info keeps the digits independent of the UI culture.
                string Number = total.ToString(m_NumberFormatInfo);
                Number += " MB";

                return Number;
            }

            return "0 MB";
        }

        private void tbkAvailableSpace_loaded(object sender, RoutedEventArgs e)
        {
            UpdateFreeDiscSpace();
        }
        #endregion //GetDiskFreeSpaceEx

        #region Internal

        /// <summary>
        /// Asks the selected add-on through an out parameter. Reflection writes the out value back
        /// into args[0], and Convert.ToBoolean reads false from a null entry.
        /// </summary>
        public void GetIsSaveHdFile(out bool bIsSaveHdFile)
        {
            bIsSaveHdFile = false;

            m_nSelectedOption = listboxExportAdvancedFormats.SelectedIndex;
            object settingsUI = m_OptionsList[m_nSelectedOption];
            Type settingType = settingsUI.GetType();

            MethodInfo oGetIsSaveHdFile = settingType.GetMethod("GetIsSaveHdFile");
            if (null != oGetIsSaveHdFile)
            {
                object[] args = new object[1];
                oGetIsSaveHdFile.Invoke(settingsUI, args);
                bIsSaveHdFile = System.Convert.ToBoolean(args[0]);
            }
        }
        /// <summary>
        /// Checks run in this order: a row must be selected, loading must have started and the
        /// index must be in range, limited formats are refused, the folder is created, the CUDA
        /// choice and support format are pushed, disk space is compared, and finally the add-on's
        /// own check decides.
        /// </summary>
        public bool CheckBeforeStartSave()
        {
            m_uErrorCode = 0;

            m_nSelectedOption = listboxExportAdvancedFormats.SelectedIndex;

            if (m_nSelectedOption < 0)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabSelectSaveMessageBoxMessage, m_sProductName);
                return false;
            }

            if (m_OptionsList == null)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabNoSaveOptionMessageBoxMessage, m_sProductName);
                return false;
            }

            int nNumOptions = m_OptionsList.Count;

            if (m_nSelectedOption >= nNumOptions)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabNotValidOptionMessageBoxMessage, m_sProductName);
                return false;
            }

            object settingsUI = m_OptionsList[m_nSelectedOption];
            ExportAdvancedFormatsTab option = (ExportAdvancedFormatsTab)listboxExportAdvancedFormats.SelectedItem;

            //Check if the format need be limited
            if (false == option.Enable)
            {
                if (option.Format == "MOV" || option.Format == "3GP"
                    || option.Format == "MP4" || option.Format == "MPEG-4"
                    || (option.Format == "H.264" && 2 != _uSupportFormat))
                {
                    m_uErrorCode = 1;
                    return false;
                }
            }

            // Create the path if not exist
            if (false == System.IO.Directory.Exists(txtOutputPath.Text))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(txtOutputPath.Text);
                }
                catch (System.SystemException)
                {
                    // This message is a fixed English string, not a localized resource.
                    MessageBox.Show("Failed to create directory", m_sProductName);
                    return false;
                }
            }

            Type settingType = settingsUI.GetType();

            // IsVisible is false while the panel is hidden or collapsed, so the add-on's
            // acceleration setting is left alone unless the panel shows. A checked box sends 1 and
            // anything else sends 0.
            if (ChkCuda.IsVisible && ChkCuda.IsEnabled)
            {
                uint uAccelerater = 0;
                if (ChkCuda.IsChecked == true)
                {
                    uAccelerater = 1;
                }
                MethodInfo myHardwareAcceleration = settingType.GetMethod("SetHardwareAcceleration");
                if (null != myHardwareAcceleration)
                {
                    object[] oArgs = { uAccelerater };
                    myHardwareAcceleration.Invoke(settingsUI, oArgs);
                }
            }

            {
                MethodInfo mySetSupportFormat = settingType.GetMethod("SetSupportFormat");
                if (null != mySetSupportFormat)
                {
                    object[] oArgs = { _uSupportFormat };
                    mySetSupportFormat.Invoke(settingsUI, oArgs);
                }
            }

            //Check if disk full
            {
                MethodInfo myGetEstimateTalmedorSize = settingType.GetMethod("GetEstimateTalmedorSize");
                if (null != myGetEstimateTalmedorSize)
                {
                    double EstimateSize = 0.0;
                    object Est = myGetEstimateTalmedorSize.Invoke(settingsUI, null);
                    EstimateSize = System.Convert.ToDouble(Est);

                    //Check if not enough space in selected disk
                    string drivername = System.IO.Path.GetPathRoot(this.txtOutputPath.Text);
                    ulong uFreeBytesAvailable, uTotalNumberOfBytes, uTotalNumberOfFreeBytes;
                    GetDiskFreeSpaceEx(drivername,
                                             out uFreeBytesAvailable,
                                             out uTotalNumberOfBytes,
                                             out uTotalNumberOfFreeBytes);
                    // Compares in double. An estimate of 3 GiB against 2 GiB free gives a
                    // shortfall of 1073741824 bytes, shown as "1024.0MB". Casting the estimate to
                    // ulong drops any fraction of a byte.
                    if (uFreeBytesAvailable < EstimateSize)
                    {
                        ShowMessageBox(((ulong)EstimateSize) - uFreeBytesAvailable);
                        return false;
                    }
                }
            }
            MethodInfo myCheckBeforeStartSave = settingType.GetMethod("CheckBeforeStartSave");

            // The add-on's own CheckBeforeStartSave decides where it exposes one.
            if (null != myCheckBeforeStartSave)
            {
                return (bool)myCheckBeforeStartSave.Invoke(settingsUI, null);
            }

            // Reached only when the add-on defines no CheckBeforeStartSave, and then saving is
            // refused.
            MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabFailCheckingMessageBoxMessage, m_sProductName);

            return false;
        }

        public void GetErrorCode(out uint uError)
        {
            uError = m_uErrorCode;
        }

        /// <summary>
        /// Turns the selected position into the engine index through m_arAddonsIndex and asks the
        /// engine for both ids. If the second call throws, the method returns false but uAddonId
        /// may already hold the first id.
        /// </summary>
        public bool GetSelectedAddonId(out uint uAddonId, out uint uAddonId2)
        {
            uAddonId = 0;
            uAddonId2 = 0;

            m_nSelectedOption = listboxExportAdvancedFormats.SelectedIndex;

            if (m_nSelectedOption < 0)
            {
                return false;
            }
            if (m_arAddonsIndex.Count < m_nSelectedOption)
            {
                return false;
            }

            // The list stores boxed uint values, so Convert unboxes them back to the engine index
            // type.
            uint index = System.Convert.ToUInt32(m_arAddonsIndex[m_nSelectedOption]);
            try
            {
                m_ExportAdvancedFormatsTab.GetAddonIdAt(index, out uAddonId);
            }
            catch (SystemException)
            {
                return false;
            }
            try
            {
                m_ExportAdvancedFormatsTab.GetAddonId2At(index, out uAddonId2);
            }
            catch (SystemException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Repeats the selection guards of CheckBeforeStartSave, each with its message, and returns
        /// an empty path on any failure. The add-on fills args[0] as an out parameter, and its
        /// ToString becomes the path.
        /// </summary>
        public void GetSaveSettingsFile(out string sPath)
        {
            m_nSelectedOption = listboxExportAdvancedFormats.SelectedIndex;

            if (m_nSelectedOption < 0)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabSelectSaveMessageBoxMessage, m_sProductName);
                sPath = "";
                return;
            }

            if (m_OptionsList == null)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabNoSaveOptionMessageBoxMessage, m_sProductName);
                sPath = "";
                return;
            }

            int nNumOptions = m_OptionsList.Count;

            if (m_nSelectedOption >= nNumOptions)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabNotValidOptionMessageBoxMessage, m_sProductName);
                sPath = "";
                return;
            }

            object settingsUI = m_OptionsList[m_nSelectedOption];

            Type settingType = settingsUI.GetType();
            MethodInfo myGetSaveSettingsFile = settingType.GetMethod("GetSaveSettingsFile");

            if (null != myGetSaveSettingsFile)
            {
                object[] oSettingsPath = new object[1];
                myGetSaveSettingsFile.Invoke(settingsUI, oSettingsPath);
                sPath = oSettingsPath[0].ToString();
                return;
            }

            sPath = "";
            MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabFailCheckingMessageBoxMessage, m_sProductName);
        }

        /// <summary>
        /// Unlike GetSaveSettingsFile, the add-on returns the extension as its return value, not
        /// through an out parameter.
        /// </summary>
        public void GetSaveExtension(out string sExtension)
        {
            m_nSelectedOption = listboxExportAdvancedFormats.SelectedIndex;

            if (m_nSelectedOption < 0)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabSelectSaveMessageBoxMessage, m_sProductName);
                sExtension = "";
                return;
            }

            if (m_OptionsList == null)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabNoSaveOptionMessageBoxMessage, m_sProductName);
                sExtension = "";
                return;
            }

            int nNumOptions = m_OptionsList.Count;

            if (m_nSelectedOption >= nNumOptions)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabNotValidOptionMessageBoxMessage, m_sProductName);
                sExtension = "";
                return;
            }

            object settingsUI = m_OptionsList[m_nSelectedOption];
            Type settingType = settingsUI.GetType();
            MethodInfo myGetFileExtension = settingType.GetMethod("GetSaveExtension");

            if (null != myGetFileExtension)
            {
                object oType = myGetFileExtension.Invoke(settingsUI, null);
                sExtension = oType.ToString();
                return;
            }

            sExtension = "";
            MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabFailFindSaveMessageBoxMessage, m_sProductName);
        }

        /// <summary>
        /// Reads the writer identifier from the selected add-on's return value. Every failure
        /// returns an empty string after showing a message.
        /// </summary>
        public void GetWriterCLSID(out string sWriterCLSID)
        {
            m_nSelectedOption = listboxExportAdvancedFormats.SelectedIndex;

            if (m_nSelectedOption < 0)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabSelectSaveMessageBoxMessage, m_sProductName);
                sWriterCLSID = "";
                return;
            }

            if (m_OptionsList == null)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabNoSaveOptionMessageBoxMessage, m_sProductName);
                sWriterCLSID = "";
                return;
            }

            int nNumOptions = m_OptionsList.Count;

            if (m_nSelectedOption >= nNumOptions)
            {
                MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabNotValidOptionMessageBoxMessage, m_sProductName);
                sWriterCLSID = "";
                return;
            }

            object settingsUI = m_OptionsList[m_nSelectedOption];

            Type settingType = settingsUI.GetType();
            MethodInfo myGetWriterInfo = settingType.GetMethod("GetWriterCLSID");
            if (null != myGetWriterInfo)
            {
                object oType = myGetWriterInfo.Invoke(settingsUI, null);
                sWriterCLSID = oType.ToString();
                return;
            }

            sWriterCLSID = "";
            MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.ShareAdvancedFormatsTabFailFindSaveMessageBoxMessage, m_sProductName);
        }

        /// <summary>
        /// Uses the same guards as the other queries but returns without any message, so a failed
        /// log call does not interrupt the user.
        /// </summary>
        public void LogUsageProfile(uint nTalmedorCount, string bstFilePath)
        {
            m_nSelectedOption = listboxExportAdvancedFormats.SelectedIndex;

            if (m_nSelectedOption < 0)
            {
                return;
            }

            if (m_OptionsList == null)
            {
                return;
            }

            int nNumOptions = m_OptionsList.Count;

            if (m_nSelectedOption >= nNumOptions)
            {
                return;
            }

            object settingsUI = m_OptionsList[m_nSelectedOption];

            Type settingType = settingsUI.GetType();
            MethodInfo myLogUsageProfile = settingType.GetMethod("LogUsageProfile");
            if (null != myLogUsageProfile)
            {
                object[] oArgs = { nTalmedorCount, bstFilePath };
                myLogUsageProfile.Invoke(settingsUI, oArgs);
            }
        }

        /// <summary>
        /// Setting Text also raises TextChanged, which refreshes free space only in some cases. The
        /// explicit call here refreshes it in all cases.
        /// </summary>
        public void SetSaveFolder(string sSaveFolder)
        {
            this.txtOutputPath.Text = sSaveFolder;
            UpdateFreeDiscSpace();
        }

        /// <summary>
        /// bAchive is always true.
        /// </summary>
        public void GetSaveFolder(out String sSaveFolder, out bool bAchive)
        {
            sSaveFolder = txtOutputPath.Text;
            bAchive = true;
        }

        public string GetFeatureLimitName()
        {
            return "AdvancedSaveFormatAddOnLimit";
        }

        /// <summary>
        /// Shows the shortfall in MB with one decimal and no space before the unit, for example
        /// 1572864 bytes as "1.5MB".
        /// </summary>
        public void ShowMessageBox(ulong uSpace)
        {
            double numbertotal = uSpace / 1048576.0; //1024*1024

            string size = string.Format("{0:0.0}", numbertotal) + "MB";

            System.Windows.MessageBox.Show(ExportAdvancedFormatsTabDll.Properties.Resources.NotEnoughFreeSpaceStrFormat(size), m_sProductName);
        }

        #endregion //Internal

        #region Culture

        /// <summary>
        /// Changes the resource culture for the whole assembly, which affects later lookups by
        /// every instance. Add-ons receive this culture only when LoadOption creates them.
        /// </summary>
        public void SetResourcesCulture(CultureInfo ci)
        {
            ExportAdvancedFormatsTabDll.Properties.Resources.Culture = ci;
        }

        #endregion //Culture

    }
}
