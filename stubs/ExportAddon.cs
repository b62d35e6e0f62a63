// Stand-in for the writer add-ons' UI modules that the HD formats and advanced formats tabs load
// by path: one small settings control with a quality choice, and the methods that the tabs call by
// reflection. It writes no video; it estimates the size from the duration and the quality, and
// writes its settings into the file that the application hands to the writer.
using System;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using Toolbox;

namespace AddonManagerLib
{
    public class ExportAddon : AddonUserControl
    {
        #region Member variable definition
        private const int DEFAULT_QUALITY = 1;
        private static readonly string[] QUALITIES = { "High quality (HD)", "Standard quality", "Small file" };
        // Bits per second of each quality.
        private static readonly double[] BITRATES = { 12000000, 6000000, 2000000 };
        private readonly string m_sSettingsFile = Path.Combine(Path.GetTempPath(), "ExportAddon_" + Guid.NewGuid().ToString("N") + ".ini");
        /// <summary>
        /// The extension of the table entry that the add-on manager handed out last; each add-on
        /// keeps the one it is created with.
        /// </summary>
        internal static string m_sNextExtension = ".mp4";
        private readonly string m_sExtension = m_sNextExtension;
        private ComboBox m_cboQuality = new ComboBox();
        private float m_fDuration;
        private uint m_uCuda;
        private uint m_uSupportFormat;
        #endregion

        public ExportAddon()
        {
            m_cboQuality.ItemsSource = QUALITIES;
            InitSettings();
            m_cboQuality.SelectionChanged += new SelectionChangedEventHandler(cboQuality_SelectionChanged);
            Content = m_cboQuality;
        }

        #region Methods that the tabs call
        public void IsHDAddon()
        {
        }

        public void IsComputerAddon()
        {
        }

        /// <summary>
        /// Selects the default quality until one is chosen; the list keeps the user's choice when
        /// the tab loads again.
        /// </summary>
        public void InitSettings()
        {
            if (m_cboQuality.SelectedIndex < 0)
            {
                m_cboQuality.SelectedIndex = DEFAULT_QUALITY;
            }
        }

        public void SetTotalTalmedorDuration(float fDur)
        {
            m_fDuration = fDur;
        }

        /// <summary>
        /// Bytes: the duration in seconds at the chosen quality's bit rate.
        /// </summary>
        public double GetEstimateTalmedorSize()
        {
            return m_fDuration * BITRATES[m_cboQuality.SelectedIndex] / 8;
        }

        public string GetSaveExtension()
        {
            return m_sExtension;
        }

        public string GetWriterCLSID()
        {
            return "{477DCD63-32E3-4C00-B813-97F1EB8137BE}";
        }

        public void SetHardwareAcceleration(uint uCuda)
        {
            m_uCuda = uCuda;
        }

        public void SetSupportFormat(uint uSupportFormat)
        {
            m_uSupportFormat = uSupportFormat;
        }

        public void GetIsSaveHdFile(out bool bIsSaveHdFile)
        {
            bIsSaveHdFile = (m_cboQuality.SelectedIndex == 0);
        }

        public bool CheckBeforeStartSave()
        {
            File.WriteAllLines(m_sSettingsFile, new string[]
            {
                "Quality=" + QUALITIES[m_cboQuality.SelectedIndex],
                "BitRate=" + BITRATES[m_cboQuality.SelectedIndex].ToString(CultureInfo.InvariantCulture),
                "Duration=" + m_fDuration.ToString(CultureInfo.InvariantCulture),
                "HardwareAcceleration=" + m_uCuda,
                "SupportFormat=" + m_uSupportFormat,
            });
            return true;
        }

        public void GetSaveSettingsFile(out string sPath)
        {
            sPath = m_sSettingsFile;
        }
        #endregion

        private void cboQuality_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSettingsUpdated();
        }
    }
}
