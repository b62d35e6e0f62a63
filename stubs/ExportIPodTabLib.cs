// Stand-in for the native device export engine (ExportIPodTabLib, ExportIPadTabLib) that the iPod
// and iPad tabs drive: one plain implementation for both devices. It keeps the settings that the
// tab gives it, writes them into a settings file, copies the finished movies into the device's
// save folder, logs usage in the temp folder, and looks for the jukebox software and QuickTime in
// the program folders.
using System;
using System.IO;

namespace ExportIPodTabLib
{
    public interface MVExportIPodTab
    {
        void SetLCID(uint uLCID);
        void SetLanguage(string sLanguage);
        void SetTotalTalmedorDuration(float fDuration);
        void SetHardwareAcceleration(uint uCuda);
        void SetSupportFormat(uint uSupportFormat);
        void SetVideoFormatWidth169(uint uWidth);
        void SetVideoFormatHeight169(uint uHeight);
        void SetVideoFormatWidth43(uint uWidth);
        void SetVideoFormatHeight43(uint uHeight);
        void StoreSaveSettings();
        string GetSaveSettingsFile();
        string GetSaveFolder();
        void GetTalmedorExtension(out string sExtension);
        bool IsITuneExist();
        bool IsQTExist();
        void CheckCuda(out uint uExistCuda);
        void GetAddonFlag(out uint uFlag);
        void ClearExportFiles();
        void AddExportFile(string sPath);
        void StartExport();
        int GetExportErrorCode();
        void LogUsageProfile(uint nTalmedorCount, string sFilePath);
    }

    public class MVExportIPodTabClass : MVExportIPodTab
    {
        #region Member variable definition
        private const string ITUNES_PROGRAM = @"iTunes\iTunes.exe";
        private const string QUICKTIME_PROGRAM = @"QuickTime\QuickTimePlayer.exe";
        private readonly string m_sDevice;
        private readonly System.Collections.Generic.List<string> m_exportFiles = new System.Collections.Generic.List<string>();
        private uint m_uLCID;
        private string m_sLanguage;
        private float m_fDuration;
        private uint m_uCuda;
        private uint m_uSupportFormat;
        private uint m_uWidth169;
        private uint m_uHeight169;
        private uint m_uWidth43;
        private uint m_uHeight43;
        private int m_nExportErrorCode;
        #endregion

        public MVExportIPodTabClass() : this("iPod")
        {
        }

        protected MVExportIPodTabClass(string sDevice)
        {
            m_sDevice = sDevice;
        }

        #region Settings
        public void SetLCID(uint uLCID) { m_uLCID = uLCID; }
        public void SetLanguage(string sLanguage) { m_sLanguage = sLanguage; }
        public void SetTotalTalmedorDuration(float fDuration) { m_fDuration = fDuration; }
        public void SetHardwareAcceleration(uint uCuda) { m_uCuda = uCuda; }
        public void SetSupportFormat(uint uSupportFormat) { m_uSupportFormat = uSupportFormat; }
        public void SetVideoFormatWidth169(uint uWidth) { m_uWidth169 = uWidth; }
        public void SetVideoFormatHeight169(uint uHeight) { m_uHeight169 = uHeight; }
        public void SetVideoFormatWidth43(uint uWidth) { m_uWidth43 = uWidth; }
        public void SetVideoFormatHeight43(uint uHeight) { m_uHeight43 = uHeight; }

        public void StoreSaveSettings()
        {
            File.WriteAllLines(GetSaveSettingsFile(), new string[]
            {
                "LCID=" + m_uLCID,
                "Language=" + m_sLanguage,
                "Duration=" + m_fDuration.ToString(System.Globalization.CultureInfo.InvariantCulture),
                "HardwareAcceleration=" + m_uCuda,
                "SupportFormat=" + m_uSupportFormat,
                "Width169=" + m_uWidth169,
                "Height169=" + m_uHeight169,
                "Width43=" + m_uWidth43,
                "Height43=" + m_uHeight43,
            });
        }

        public string GetSaveSettingsFile()
        {
            return Path.Combine(Path.GetTempPath(), "Export" + m_sDevice + "Settings.ini");
        }

        public string GetSaveFolder()
        {
            string sFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "Talmedor", m_sDevice);
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        public void GetTalmedorExtension(out string sExtension)
        {
            sExtension = ".mp4";
        }
        #endregion

        #region Computer
        public bool IsITuneExist()
        {
            return IsProgramInstalled(ITUNES_PROGRAM);
        }

        public bool IsQTExist()
        {
            return IsQuickTimeInstalled();
        }

        /// <summary>
        /// QuickTime's check, shared with the add-on manager's stand-in.
        /// </summary>
        internal static bool IsQuickTimeInstalled()
        {
            return IsProgramInstalled(QUICKTIME_PROGRAM);
        }

        private static bool IsProgramInstalled(string sProgram)
        {
            foreach (Environment.SpecialFolder folder in new[] { Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86 })
            {
                string sRoot = Environment.GetFolderPath(folder);
                if (sRoot.Length > 0 && File.Exists(Path.Combine(sRoot, sProgram)))
                {
                    return true;
                }
            }
            return false;
        }

        public void CheckCuda(out uint uExistCuda)
        {
            uExistCuda = 0;
        }

        public void GetAddonFlag(out uint uFlag)
        {
            uFlag = 0;
        }
        #endregion

        #region Export
        public void ClearExportFiles()
        {
            m_exportFiles.Clear();
        }

        public void AddExportFile(string sPath)
        {
            m_exportFiles.Add(sPath);
        }

        /// <summary>
        /// Copies every queued file into the save folder; a file that already is there counts as
        /// exported. The error code counts the files that are missing or could not be copied.
        /// </summary>
        public void StartExport()
        {
            string sFolder = GetSaveFolder();
            m_nExportErrorCode = 0;
            foreach (string sPath in m_exportFiles)
            {
                string sTarget = Path.Combine(sFolder, Path.GetFileName(sPath));
                if (string.Equals(Path.GetFullPath(sPath), Path.GetFullPath(sTarget), StringComparison.OrdinalIgnoreCase))
                {
                    if (!File.Exists(sPath))
                    {
                        m_nExportErrorCode++;
                    }
                    continue;
                }
                try
                {
                    File.Copy(sPath, sTarget, true);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    m_nExportErrorCode++;
                }
            }
        }

        public int GetExportErrorCode()
        {
            return m_nExportErrorCode;
        }

        /// <summary>
        /// Appends a line to the stand-in's own usage log beside its settings file; nothing is
        /// written into the path given.
        /// </summary>
        public void LogUsageProfile(uint nTalmedorCount, string sFilePath)
        {
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "Export" + m_sDevice + "Usage.log"), m_sDevice + " export: " + nTalmedorCount + " talmedor(s), " + sFilePath + Environment.NewLine);
        }
        #endregion
    }
}

namespace ExportIPadTabLib
{
    public class MVExportIPadTab : ExportIPodTabLib.MVExportIPodTabClass
    {
        public MVExportIPadTab() : base("iPad")
        {
        }
    }
}
