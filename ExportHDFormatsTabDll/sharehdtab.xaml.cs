/*
 * Hosts a WPF tab that lists HD export add-ons reported by an engine COM object, loads each
 * add-on's UI assembly through reflection, and passes the host's queries and settings on to the
 * selected add-on. On Loaded, a short dispatcher timer first runs InitEngine. InitEngine filters
 * add-ons by the block or allow masks and fills three parallel, row-indexed collections: add-on
 * objects, display rows and engine indices. The timer then ticks again to push settings, estimated
 * sizes and aspect info into every loaded add-on. Host calls such as CheckBeforeStartSave and
 * GetSaveExtension read the list box selection and invoke the same-named method on that add-on by
 * reflection, returning empty or false when the selection or the method is missing. Free disk
 * space is read with GetDiskFreeSpaceEx on the root of the output path.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Threading;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;
using System.Collections.ObjectModel;
using Toolbox;

namespace ExportHDFormatsTabDll
{
    public partial class ExportHDTabDll : AddonUserControl
    {
        /// <summary>
        /// External functions
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Auto)]
        static extern int GetDiskFreeSpaceEx(string lpDirectoryName, out UInt64 lpFreeBytesAvailable, out UInt64 lpTotalNumberOfBytes, out UInt64 lpTotalNumberOfFreeBytes);

        /// <summary>
        /// Local variables
        /// </summary>
        AddonManagerLib.MVExportHDFormatsTab m_ExportHDTab;
        /// <summary>
        /// Display rows, taken from the control's resources in InitEngine; row i describes the
        /// add-on object at m_OptionsList[i].
        /// </summary>
        ExportHDTabList m_ExportHDTabList;
        /// <summary>
        /// Add-on UI objects created from each add-on's assembly, one per list row; null until
        /// InitEngine runs, which every refresh method checks for.
        /// </summary>
        ArrayList m_OptionsList;
        /// <summary>
        /// Maps a list row to the engine's add-on index, needed because blocked add-ons are
        /// skipped. Example: the engine has four add-ons and add-on 1 is blocked, so this holds
        /// {0,2,3} and row 1 means engine index 2.
        /// </summary>
        ArrayList m_arAddonsIndex = new ArrayList();

        int m_nSelectedOption;
        /// <summary>
        /// Total duration from the host, pushed into every add-on by UpdateEstSize before each size
        /// estimate is read.
        /// </summary>
        float m_fTotalTalmedorDur = 0;
        int m_nAspectRatioType;

        /// <summary>
        /// Bit masks matched against add-on ids in InitEngine; the second mask of each pair applies
        /// to add-ons whose first id is 0x80000000. The allow masks are used only when m_uAllowList
        /// is non-zero.
        /// </summary>
        uint m_uBlockList;
        uint m_uBlockList2;
        uint m_uAllowList;
        uint m_uAllowList2;
        /// <summary>
        /// Set after InitEngine finishes; before that, aspect info is only stored, and the second
        /// timer tick pushes it.
        /// </summary>
        bool m_bOptionsLoaded;

        /// <summary>
        /// Defers engine start-up and option refresh until after Loaded returns; see UpdateTimer
        /// for the two-tick sequence.
        /// </summary>
        DispatcherTimer m_timer = new DispatcherTimer();
        NumberFormatInfo m_NumberFormatInfo;
        /// <summary>
        /// Result of the engine's CheckCuda; while it is 0 the hardware acceleration panel stays
        /// collapsed for every format.
        /// </summary>
        uint m_uCuda;
        /// <summary>
        /// Set to 1 by CheckBeforeStartSave when a disabled MOV-HD row blocks the save without a
        /// message, so the host can read the reason through GetErrorCode.
        /// </summary>
        uint m_uErrorCode;

        private string m_sProductName = "talmedor Reveal";

        #region Methods that should not call after connecting to the Shell class
        public void IsTabClass()
        {
        }

        public void SetProductName(string sName)
        {
            this.m_sProductName = sName;
        }

        public void GetAddonFlag(out uint lFlag)
        {
            // Passes straight through to the engine object; valid only after the constructor has
            // created it.
            m_ExportHDTab.GetAddonFlag(out lFlag);
        }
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
        /// Only the duration is kept; the count and names are ignored. Before InitEngine,
        /// UpdateEstSize does nothing because m_OptionsList is null, and the later timer tick
        /// pushes the stored value.
        /// </summary>
        public void SetTotalTalmedorInfo(float fDur, int nTalmedorCount, ArrayList sFirstMvName)
        {
            m_fTotalTalmedorDur = fDur;
            UpdateEstSize();
        }

        public void SetTalmedorAspectInfo(int nARInfo)
        {
            m_nAspectRatioType = nARInfo;
            // Before options load there are no add-ons to receive the value, so it is only stored
            // here.
            if (m_bOptionsLoaded)
                UpdateAspectRatioMessage();
        }

        public void GetIsSaveHdFile(out bool bIsSaveHdFile)
        {
            bIsSaveHdFile = true;
        }

        /// <summary>
        /// Returns false as soon as one check fails, in this order: selection, option list, index
        /// range, disabled MOV-HD row, output folder, disk space. Only if all pass does the
        /// add-on's own check run. The error code is cleared first so a stale 1 from an earlier
        /// call is not reported.
        /// </summary>
        public bool CheckBeforeStartSave()
        {
            m_uErrorCode = 0;

            m_nSelectedOption = listboxExportHD.SelectedIndex;
            if (m_nSelectedOption < 0)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllSelOptionText, m_sProductName);
                return false;
            }

            if (m_OptionsList == null)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllNoOptionText, m_sProductName);
                return false;
            }

            int iNumItems = m_OptionsList.Count;
            if (m_nSelectedOption >= iNumItems)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllOptionInvalidText, m_sProductName);
                return false;
            }

            object objOption = m_OptionsList[m_nSelectedOption];
            ExportHDTab selectItem = (ExportHDTab)listboxExportHD.SelectedItem;

            // A disabled MOV-HD row fails silently with error code 1; other disabled formats go on
            // to the later checks.
            if (!selectItem.Enable)
            {
                if (selectItem.Format == "MOV-HD" || selectItem.Format == "MOV HD")
                {
                    m_uErrorCode = 1;
                    return false;
                }
            }


            // A missing output folder is created here, so the disk-space query below runs against
            // an existing path.
            if (Directory.Exists(txtOutputPath.Text) == false)
            {
                try
                {
                    Directory.CreateDirectory(txtOutputPath.Text);
                }
                catch (SystemException)
                {
                    MessageBox.Show("Failed to create directory", m_sProductName);
                    return false;
                }
            }

            Type objType = objOption.GetType();

            // The acceleration choice reaches the add-on only when the check box is visible and
            // enabled; otherwise the add-on's current setting is left as it is. It is sent as 1 or
            // 0, and before the space check, so it is applied even if the save is then refused.
            if (ChkCuda.IsVisible && ChkCuda.IsEnabled)
            {
                uint uCuda = 0;
                if (ChkCuda.IsChecked == true)
                {
                    uCuda = 1;
                }
                MethodInfo m = objType.GetMethod("SetHardwareAcceleration");
                if (m != null)
                {
                    object[] args = new object[1];
                    args[0] = uCuda;
                    m.Invoke(objOption, args);
                }
            }


            // The estimate is in bytes and is compared with the bytes free to the caller on the
            // output path's root.
            MethodInfo mGetTalmedorSz = objType.GetMethod("GetEstimateTalmedorSize");
            if (mGetTalmedorSz != null)
            {
                double fSizeInBytes = 0;
                Object ret = mGetTalmedorSz.Invoke(objOption, null);

                fSizeInBytes = Convert.ToDouble(ret);

                string pszDrive = Path.GetPathRoot(txtOutputPath.Text);
                ulong i64FreeBytesToCaller, i64TotalBytes, i64FreeBytes;

                GetDiskFreeSpaceEx(pszDrive, out i64FreeBytesToCaller, out i64TotalBytes, out i64FreeBytes);

                if (i64FreeBytesToCaller < fSizeInBytes)
                {
                    // Shortfall in bytes. Example: an estimate of 3,000,000,000 with 2,000,000,000
                    // free gives 1,000,000,000, which ShowMessageBox reports as "953.7MB".
                    ulong uSpace = (ulong)fSizeInBytes - i64FreeBytesToCaller;
                    ShowMessageBox(uSpace);
                    return false;
                }
            }


            // The tab returns the add-on's own check, and false when the add-on lacks it.
            MethodInfo m2 = objType.GetMethod("CheckBeforeStartSave");
            if (m2 != null)
            {
                // The add-on's own check decides the final result; the cast requires that method
                // to return bool.
                return (bool)m2.Invoke(objOption, null);
            }
            return false;
        }

        public void GetErrorCode(out uint uError)
        {
            uError = m_uErrorCode;
        }

        /// <summary>
        /// Translates the selected row into the engine's add-on index through m_arAddonsIndex, then
        /// reads both ids for that index. A negative selection or a SystemException from either
        /// engine lookup returns false.
        /// </summary>
        public bool GetSelectedAddonId(out uint uAddonId, out uint uAddonId2)
        {
            uAddonId = 0;
            uAddonId2 = 0;
            m_nSelectedOption = listboxExportHD.SelectedIndex;
            if (m_nSelectedOption < 0)
            {
                return false;
            }

            if (m_arAddonsIndex.Count < m_nSelectedOption)
            {
                return false;
            }

            uint uAddonIndex = Convert.ToUInt32(m_arAddonsIndex[m_nSelectedOption]);
            try
            {
                m_ExportHDTab.GetAddonIdAt(uAddonIndex, out uAddonId);
            }
            catch (SystemException)
            {
                return false;
            }

            try
            {
                m_ExportHDTab.GetAddonId2At(uAddonIndex, out uAddonId2);
            }
            catch (SystemException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same validation as CheckBeforeStartSave, but failures return an empty path after the
        /// message box.
        /// </summary>
        public void GetSaveSettingsFile(out string sPath)
        {
            m_nSelectedOption = listboxExportHD.SelectedIndex;
            if (m_nSelectedOption < 0)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllSelOptionText, m_sProductName);
                sPath = "";
                return;
            }

            if (m_OptionsList == null)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllNoOptionText, m_sProductName);
                sPath = "";
                return;
            }

            int iNumItems = m_OptionsList.Count;
            if (m_nSelectedOption >= iNumItems)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllOptionInvalidText, m_sProductName);
                sPath = "";
                return;
            }

            object objOption = m_OptionsList[m_nSelectedOption];

            Type objType = objOption.GetType();
            MethodInfo m = objType.GetMethod("GetSaveSettingsFile");
            if (m != null)
            {
                // The add-on method fills its by-reference parameter, and reflection copies that
                // value back into args[0], which is where the path is read from.
                object[] args = new object[1];
                m.Invoke(objOption, args);

                sPath = args[0].ToString();
                return;
            }

            sPath = "";
        }

        public void GetSaveExtension(out string sExtension)
        {
            m_nSelectedOption = listboxExportHD.SelectedIndex;
            if (m_nSelectedOption < 0)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllSelOptionText, m_sProductName);
                sExtension = "";
                return;
            }

            if (m_OptionsList == null)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllNoOptionText, m_sProductName);
                sExtension = "";
                return;
            }

            int iNumItems = m_OptionsList.Count;
            if (m_nSelectedOption >= iNumItems)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllOptionInvalidText, m_sProductName);
                sExtension = "";
                return;
            }

            object objOption = m_OptionsList[m_nSelectedOption];

            Type objType = objOption.GetType();
            MethodInfo m = objType.GetMethod("GetSaveExtension");
            if (m != null)
            {
                Object ret = m.Invoke(objOption, null);

                sExtension = ret.ToString();
                return;
            }

            sExtension = "";
        }

        /// <summary>
        /// Same selection checks as GetSaveExtension; the add-on's return value is converted to a
        /// string, and an add-on without the method gives an empty string.
        /// </summary>
        public void GetWriterCLSID(out string sWriterCLSID)
        {
            m_nSelectedOption = listboxExportHD.SelectedIndex;
            if (m_nSelectedOption < 0)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllSelOptionText, m_sProductName);
                sWriterCLSID = "";
                return;
            }

            if (m_OptionsList == null)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllNoOptionText, m_sProductName);
                sWriterCLSID = "";
                return;
            }

            int iNumItems = m_OptionsList.Count;
            if (m_nSelectedOption >= iNumItems)
            {
                MessageBox.Show(Properties.Resources.ExportHDFormatsTabDllOptionInvalidText, m_sProductName);
                sWriterCLSID = "";
                return;
            }

            object objOption = m_OptionsList[m_nSelectedOption];

            Type objType = objOption.GetType();
            MethodInfo m = objType.GetMethod("GetWriterCLSID");
            if (m != null)
            {
                Object ret = m.Invoke(objOption, null);

                sWriterCLSID = ret.ToString();
                return;
            }

            sWriterCLSID = "";
        }
 
        public void SetSaveFolder(string sSaveFolder)
        {
            // Refreshes the free-space label right away, since TextChanged refreshes it only after
            // options have loaded.
            txtOutputPath.Text = sSaveFolder;
            UpdateFreeDiscSpace();
        }

        public void GetSaveFolder(out string sSaveFolder, out bool bAchive)
        {
            sSaveFolder = txtOutputPath.Text;
            // The second output is always true.
            bAchive = true;
        }

        public string GetFeatureLimitName()
        {
            return "HdSaveAddOnLimit";
        }

        public void SetResourcesCulture(CultureInfo ci)
        {
            Properties.Resources.Culture = ci;
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ExportHDTabDll()
        {
            InitializeComponent();
            m_ExportHDTab = new AddonManagerLib.MVExportHDFormatsTabClass();
            listboxExportHD.SelectionChanged += new SelectionChangedEventHandler(listboxExportHD_SelectionChanged);
            // m_uCuda is still 0 here, so this collapses the acceleration panel until InitEngine
            // reads the real value.
            HideCudaControls();
        }

        /// <summary>
        /// Acceleration controls apply only to the AVC-HD rows; every other selection hides them.
        /// </summary>
        private void listboxExportHD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ExportHDTab selectItem = (ExportHDTab)listboxExportHD.SelectedItem;
            if (selectItem.Format == "AVC-HD" || selectItem.Format == "AVCHD")
            {
                ShowCudaControls();
            }
            else
            {
                HideCudaControls();
            }
        }

        /// <summary>
        /// Each time the selection lands on an AVC-HD row, the check box is reset to checked and
        /// enabled, so an earlier unchecking is not kept.
        /// </summary>
        private void ShowCudaControls()
        {
            if (m_uCuda == 0)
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
        }

        private void HideCudaControls()
        {
            if (m_uCuda == 0)
            {
                CudaPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the panel's layout space, so rows switching
                // between formats do not shift the layout.
                CudaPanel.Visibility = Visibility.Hidden;
            }
        }

        private void ExportHDTabDll_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded runs on every load; removing the handler first keeps it attached once.
            m_timer.Tick -= new EventHandler(UpdateTimer);
            m_timer.Tick += new EventHandler(UpdateTimer);
            m_timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            m_timer.Start();
        }

        /// <summary>
        /// The first tick stops the timer, starts the engine, marks options loaded and restarts the
        /// timer. The second tick refreshes every add-on's settings, size and aspect info. Each
        /// later Loaded restarts the timer, so later loads only refresh.
        /// </summary>
        private void UpdateTimer(object sender, EventArgs e)
        {
            m_timer.Stop();
            if (m_bOptionsLoaded)
            {
                this.Cursor = Cursors.Wait;

                UpdateOptionUIs();
                UpdateEstSize();
                UpdateAspectRatioMessage();

                this.Cursor = Cursors.Arrow;
            }
            else
            {
                InitEngine();
                m_bOptionsLoaded = true;
                m_timer.Start();
            }
        }


        /// <summary>
        /// Queries the engine for add-ons, applies the block or allow masks, and for each add-on
        /// kept, loads its UI assembly and creates an instance of the first exported type that has
        /// an IsHDAddon method. The same branch adds to m_OptionsList, m_ExportHDTabList and
        /// m_arAddonsIndex, which keeps the three aligned by row.
        /// </summary>
        private void InitEngine()
        {
            m_NumberFormatInfo = new System.Globalization.NumberFormatInfo();
            m_NumberFormatInfo.NumberDecimalDigits = 2;

            m_ExportHDTab.Init();
            // Init runs before any other engine call; the language is passed as the UI culture's
            // three-letter Windows name.
            m_ExportHDTab.SetLanguage(Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName);
            m_ExportHDTab.CheckCuda(out m_uCuda);

            HideCudaControls();

            m_OptionsList = new ArrayList();

            uint count = 0;
            m_ExportHDTab.GetAddonCount(out count);

            m_ExportHDTabList = (ExportHDTabList)this.Resources["ExportHDTabList"];
            int savedFormatIndex = -1;

            for (uint a = 0; a < count; ++a)
            {
	            String title = "";
	            String desc = "";
                String uipath = "";
	            bool bEnable = false;
	
	            m_ExportHDTab.GetAddonTitleAt(a, out title);

                // A failed id lookup counts as id 0, which no mask bit matches, so in block mode
                // the add-on is kept and in allow mode it is dropped.
                uint uAddonId;
                try
                {
                    m_ExportHDTab.GetAddonIdAt(a, out uAddonId);
                }
                catch (SystemException)
                {
                    uAddonId = 0;
                }

                uint uAddonId2;
                try
                {
                    m_ExportHDTab.GetAddonId2At(a, out uAddonId2);
                }
                catch (SystemException)
                {
                    uAddonId2 = 0;
                }

                // Block mode: an add-on is skipped when any of its id bits is in the block mask.
                // Example: mask 0x6 and id 0x4 give 0x4, which is non-zero, so the add-on is
                // skipped.
                if (m_uAllowList == 0) //only block
                {
                    if (uAddonId == 0x80000000)//addon2
                    {
                        if ((m_uBlockList2 & uAddonId2) != 0)
                            continue;
                    }
                    else
                    {
                        if ((m_uBlockList & uAddonId) != 0)
                            continue;
                    }

                }
                else //only allow
                {
                    // Allow mode keeps an add-on only when its id shares a bit with the allow
                    // mask. With m_uAllowList2 at 0, every add-on whose first id is 0x80000000 is
                    // dropped.
                    if (uAddonId == 0x80000000) //addon2
                    {
                        if ((m_uAllowList2 & uAddonId2) == 0)
                            continue;
                    }
                    else
                    {
                        if ((m_uAllowList & uAddonId) == 0)
                            continue;
                    }

                }
	            m_ExportHDTab.GetAddonDescriptAt(a, out desc);
	            m_ExportHDTab.IsAddonEnabled(a, out bEnable);
	
	            float fTalmedorSize = 0.0f;
	            m_ExportHDTab.GetTalmedorEstSize(a, out fTalmedorSize);

                m_ExportHDTab.GetAddonUIPathAt(a, out uipath);
                // The engine supplies an assembly path that is loaded into the process; an add-on
                // whose assembly has no type with IsHDAddon produces no row.
                Assembly assem = Assembly.LoadFrom(uipath);
                Type[] types = assem.GetExportedTypes();
                for (int i = 0; i < types.Length; ++i)
                {
                    MethodInfo m = types[i].GetMethod("IsHDAddon");
                    if (m != null)
                    {
                        // The culture is handed on so the add-on's resources match this tab's
                        // language.
                        Object ret = assem.CreateInstance(types[i].ToString());

                        MethodInfo m2 = types[i].GetMethod("SetResourcesCulture");
                        if (m2 != null)
                        {
                            object[] args = new object[1];
                            args[0] = Properties.Resources.Culture;
                            m2.Invoke(ret, args); 
                        }
                        
                        m_OptionsList.Add(ret);

                        AddonUserControl usrCtrl = (AddonUserControl)ret;
                        // Any settings change inside the add-on recomputes every row's estimated
                        // size.
                        usrCtrl.SettingsUpdated += new EventHandler(usrCtrl_SettingsUpdated);

                        // Bytes to MB with two decimals. Example: 157286400 / 1048576 gives
                        // "150.00"; a freshly created NumberFormatInfo uses "." as the decimal
                        // separator.
                        fTalmedorSize /= (1024 * 1024); //convert to MB
                        NumberFormatInfo objformat = new NumberFormatInfo();
                        objformat.NumberDecimalDigits = 2;
                        string sSize = fTalmedorSize.ToString("f", objformat);
	                    m_ExportHDTabList.Add(new ExportHDTab(title, desc, sSize, bEnable, usrCtrl));
                        m_arAddonsIndex.Add(a);
                        break;
                    }
                }

                // Marks the row just added for this add-on; an add-on that produced no row marks
                // none.
                if (uAddonId == 0x00000200 && m_arAddonsIndex.Contains(a))
                {
                    savedFormatIndex = listboxExportHD.Items.Count - 1;
                }

            }
            
            // Selects the row marked above, otherwise the first row; with no rows, nothing is
            // selected and the later host calls show the select-option message.
            if (listboxExportHD.Items.Count > 0)
            {
                if (savedFormatIndex > -1)
                {
                    listboxExportHD.SelectedIndex = savedFormatIndex;
                }
                else
                {
                    listboxExportHD.SelectedIndex = 0;
                }

                m_nSelectedOption = listboxExportHD.SelectedIndex;
            }
        }

        private void btnImgLogo_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process loSite = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo loSiteInfo = new System.Diagnostics.ProcessStartInfo();

            loSiteInfo.FileName = "http://talmedor.example/campaign/1919";
            loSiteInfo.UseShellExecute = true;
            loSiteInfo.Verb = "open";
            loSiteInfo.CreateNoWindow = false;

            loSite.StartInfo = loSiteInfo;
            loSite.Start();
        }

        /// <summary>
        /// Raised by any loaded add-on; its argument is ignored and all rows are refreshed.
        /// </summary>
        private void usrCtrl_SettingsUpdated(object sender, EventArgs e)
        {
            UpdateEstSize();
        }

        /// <summary>
        /// Rows whose Enable is false get their generated ListBoxItem disabled, which requires the
        /// containers to exist already.
        /// </summary>
        private void UpdateDisableOptions()
        {
            for (int i = 0; i < (listboxExportHD.Items.Count); ++i)
            {
                ExportHDTab item = (ExportHDTab)listboxExportHD.Items[i];
                if (item.Enable == false)
                {
                    ListBoxItem lbItem = (ListBoxItem)listboxExportHD.ItemContainerGenerator.ContainerFromIndex(i);
                    lbItem.IsEnabled = false;
                }
            }
        }

        private void UpdateOptionUIs()
        {
            if (m_OptionsList != null)
            {
                int iNumItems = m_OptionsList.Count;
                for (int i = 0; i < iNumItems; ++i)
                    UpdateOptionUI(i);
            }
        }
        /// <summary>
        /// Lets one add-on reload its settings through an optional, parameterless InitSettings
        /// method.
        /// </summary>
        private void UpdateOptionUI(int i)
        {
            object objOption = m_OptionsList[i];
            Type objType = objOption.GetType();
            MethodInfo m = objType.GetMethod("InitSettings");
            if (m != null)
            {
                m.Invoke(objOption, null);
            }
        }
        /// <summary>
        /// Row i's size is written from the add-on at the same index, which relies on the two
        /// collections filled together in InitEngine. The duration is set before the estimate is
        /// read, so the estimate reflects the current total.
        /// </summary>
        private void UpdateEstSize()
        {
            if (m_OptionsList != null)
            {
                int iNumItems = m_OptionsList.Count;
                for (int i = 0; i < iNumItems; ++i)
                {
                    object objOption = m_OptionsList[i];
                    Type objType = objOption.GetType();

                    MethodInfo m = objType.GetMethod("SetTotalTalmedorDuration");
                    if (m != null)
                    {
                        object[] args = new object[1];
                        args[0] = m_fTotalTalmedorDur;
                        m.Invoke(objOption, args);
                    }
            
                    MethodInfo m2 = objType.GetMethod("GetEstimateTalmedorSize");
                    if (m2 != null)
                    {
                        Object retSize = m2.Invoke(objOption, null);
                        double fSizeInMB = Convert.ToDouble(retSize);
                        fSizeInMB /= (1024 * 1024); //convert to MB
                        NumberFormatInfo objformat = new NumberFormatInfo();
                        objformat.NumberDecimalDigits = 2;
                        string sSize = fSizeInMB.ToString("f", objformat);
                        m_ExportHDTabList[i].TalmedorSize = sSize;
                    }

                }
            }
        }

        /// <summary>
        /// Add-ons without SetTalmedorAspectInfo are skipped.
        /// </summary>
        private void UpdateAspectRatioMessage()
        {
            if (m_OptionsList != null)
            {
                int iNumItems = m_OptionsList.Count;
                for (int i = 0; i < iNumItems; ++i)
                {
                    object objOption = m_OptionsList[i];
                    Type objType = objOption.GetType();

                    MethodInfo m = objType.GetMethod("SetTalmedorAspectInfo");
                    if (m != null)
                    {
                        object[] args = new object[1];
                        args[0] = m_nAspectRatioType;
                        m.Invoke(objOption, args);
                    }
                }
            }
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog browseDialog = new System.Windows.Forms.FolderBrowserDialog();
            browseDialog.ShowNewFolderButton = true;
            browseDialog.Description = Properties.Resources.ExportHDFormatsTabDllDestSelText;

            if (System.IO.Directory.Exists(txtOutputPath.Text))
            {
                browseDialog.SelectedPath = txtOutputPath.Text;
            }

            // A chosen folder replaces the path only if the engine reports it usable. Otherwise
            // the access-denied message appears only when the tab sits inside a Dialog, and the
            // path stays unchanged either way.
            if (browseDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                bool bWriteFolder;
                m_ExportHDTab.CheckFolderUsable(browseDialog.SelectedPath, out bWriteFolder);
                if (bWriteFolder)
                {
                    txtOutputPath.Text = browseDialog.SelectedPath; 
                }
                else
                {
                    Dialog dialogParent = VisualTreeWalker.FindVisualParent<Dialog>(this);

                    if (dialogParent != null)
                    {
                        MessageBox.Show(dialogParent, Properties.Resources.ExportHDFolderAccessDeniedMsg, m_sProductName);
                    }
                }
            }
        }

        /// <summary>
        /// Free space is queried only after add-ons have loaded and only for a folder that exists,
        /// so partial typing causes no lookups.
        /// </summary>
        private void txtOutputPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (m_OptionsList != null)
            {
                if (m_OptionsList.Count > 0)
                {
                    string sNewPath = txtOutputPath.Text;
                    if (Directory.Exists(sNewPath))
                    {
                        UpdateFreeDiscSpace();
                    }
                }
            }
        }

        public void ShowMessageBox(ulong uSpace)
        {
            // Bytes to MB with one decimal. Example: 1572864 gives "1.5MB".
            double fSpaceNeeded = uSpace / (1024.0 * 1024.0);
            string sSize = String.Format("{0:0.0}", fSpaceNeeded) + "MB";
            MessageBox.Show(Properties.Resources.NotEnoughFreeSpaceStrFormat(sSize), m_sProductName);
        }
        #region update_freedisk_space_methods
        private void UpdateFreeDiscSpace()
        {
            string pszDrive = Path.GetPathRoot(txtOutputPath.Text);
            ulong i64FreeBytesToCaller, i64DiskSize, i64TotalFreeBytes;

            GetDiskFreeSpaceEx(pszDrive, out i64FreeBytesToCaller, out i64DiskSize, out i64TotalFreeBytes);
            // The label shows the bytes available to the caller, which can be fewer than the
            // drive's total free bytes.
            tbkAvailableSpace.Text = Properties.Resources.ExportHDFormatsTabDllAvailSpaceText + GetSpaceAmtStr(i64FreeBytesToCaller);
        }

        /// <summary>
        /// Example: 5368709120 bytes gives "5.0" plus the GB text, and 524288000 bytes gives "500"
        /// plus the MB text, using integer division. Anything under 1 MiB shows "0" plus the MB
        /// text.
        /// </summary>
        private string GetSpaceAmtStr(ulong nMediaCapacity)
        {
            if (nMediaCapacity >= (1024 * 1024 * 1024))//GB
            {
                double fSpaceLeft = nMediaCapacity / (1024.0 * 1024.0 * 1024.0);
                string sSpaceLeft = String.Format("{0:0.0}", fSpaceLeft);
                sSpaceLeft += Properties.Resources.ExportHDFormatsTabDllGBText;
                return sSpaceLeft;
            }
            if (nMediaCapacity >= (1024 * 1024))//MB
            {
                int nValue = Convert.ToInt32(nMediaCapacity / (1024 * 1024));
                string sSpaceLeft = nValue.ToString(m_NumberFormatInfo);
                sSpaceLeft += Properties.Resources.ExportHDFormatsTabDllMBText;
                return sSpaceLeft;
            }

            return "0" + Properties.Resources.ExportHDFormatsTabDllMBText;
        }

        #endregion
    }

    /// <summary>
    /// One list box row. Only TalmedorSize raises PropertyChanged, so it is the only property whose
    /// change after construction reaches the bound text.
    /// </summary>
    public class ExportHDTab : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bound properties; only the TalmedorSize setter notifies.
        /// </summary>
        private string _format;
        private string _formatDescrp;
        private string _talmedorSize;
        private bool _bEnable;

        private UserControl _formatSettings;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Format
        {
            get
            {
                return _format;
            }

            set
            {
                _format = value;
            }
        }

        public string FormatDescrp
        {
            get
            {
                return _formatDescrp;
            }

            set
            {
                _formatDescrp = value;
            }
        }

        public string TalmedorSize
        {
            get
            {
                return _talmedorSize;
            }

            set
            {
                _talmedorSize = value;
                OnPropertyChanged("TalmedorSize");
            }

        }

        public bool Enable
        {
            get
            {
                return _bEnable;
            }

            set
            {
                _bEnable = value;
            }
        }

        public UserControl FormatSettings
        {
            get
            {
                return _formatSettings;
            }
            set
            {
                _formatSettings = value;
            }
        }


        /// <summary>
        /// Leaves FormatSettings null; InitEngine uses the other constructor, which attaches the
        /// add-on control.
        /// </summary>
        public ExportHDTab(string format, string descrp, string size, bool bEnable)
        {
            this.Format = format;
            this.FormatDescrp = descrp;
            this.TalmedorSize = size;
            this.Enable = bEnable;
        }

        public ExportHDTab(string format, string descrp, string size, bool bEnable, UserControl usrCtrl)
        {
            this.Format = format;
            this.FormatDescrp = descrp;
            this.TalmedorSize = size;
            this.Enable = bEnable;
            this.FormatSettings = usrCtrl;
        }


        protected void OnPropertyChanged(string name)
        {

            // The handler is copied to a local variable so the null check and the call use the
            // same delegate even if a subscriber detaches in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }

        }

    }

    /// <summary>
    /// Being observable, rows added in InitEngine raise collection-change notifications for views
    /// bound to this list.
    /// </summary>
    public class ExportHDTabList : ObservableCollection<ExportHDTab>
    {
        public ExportHDTabList()
            : base()
        {
        }
    }


}
