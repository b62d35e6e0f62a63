// Stand-in for the native add-on manager (AddonManagerLib) that the HD formats and advanced
// formats tabs ask for the installed writer add-ons: one plain implementation for both, over a
// small table of add-ons kept in this file. The UI module of every add-on is the stand-in add-on
// in ExportAddon.cs.
using System;
using System.IO;

namespace AddonManagerLib
{
    public interface MVExportAdvancedFormatsTab
    {
        void Init();
        void SetLanguage(string sLanguage);
        void CheckCuda(out uint uCuda);
        void GetAddonFlag(out uint uFlag);
        void GetAddonCount(out uint uCount);
        void GetAddonTitleAt(uint uIndex, out string sTitle);
        void GetAddonDescriptAt(uint uIndex, out string sDescript);
        void GetAddonIdAt(uint uIndex, out uint uAddonId);
        void GetAddonId2At(uint uIndex, out uint uAddonId2);
        void IsAddonEnabled(uint uIndex, out bool bEnabled);
        void GetAddonUIPathAt(uint uIndex, out string sUIPath);
        void CheckFolderUsable(string sFolder, out bool bUsable);
    }

    /// <summary>
    /// The HD tab calls what the advanced formats tab calls, and the add-on's size estimate.
    /// </summary>
    public interface MVExportHDFormatsTab : MVExportAdvancedFormatsTab
    {
        void GetTalmedorEstSize(uint uIndex, out float fSize);
    }

    public class MVExportAdvancedFormatsTabClass : MVExportAdvancedFormatsTab
    {
        #region Member variable definition
        /// <summary>
        /// Title, description, id, second id (read when the id is 0x80000000), whether the
        /// add-on's writer needs QuickTime, and the extension of the files it writes.
        /// </summary>
        private class Addon
        {
            public string Title;
            public string Descript;
            public uint Id;
            public uint Id2;
            public bool NeedsQuickTime;
            public string Extension;

            public Addon(string sTitle, string sDescript, uint uId, uint uId2, bool bNeedsQuickTime, string sExtension)
            {
                Title = sTitle;
                Descript = sDescript;
                Id = uId;
                Id2 = uId2;
                NeedsQuickTime = bNeedsQuickTime;
                Extension = sExtension;
            }
        }

        private readonly bool m_bHD;
        private Addon[] m_addons = new Addon[0];
        #endregion

        public MVExportAdvancedFormatsTabClass() : this(false)
        {
        }

        protected MVExportAdvancedFormatsTabClass(bool bHD)
        {
            m_bHD = bHD;
        }

        public void Init()
        {
            if (m_bHD)
            {
                m_addons = new Addon[]
                {
                    new Addon("AVC-HD", "High definition video for Blu-ray players and HD camcorders.", 0x200, 0, false, ".m2ts"),
                    new Addon("MOV-HD", "High definition QuickTime movie.", 0x100, 0, true, ".mov"),
                    new Addon("WMV-HD", "High definition Windows Media video.", 0x80000000, 0x1, false, ".wmv"),
                };
            }
            else
            {
                m_addons = new Addon[]
                {
                    new Addon("H.264", "H.264 video for computers and players.", 0x1, 0, true, ".mp4"),
                    new Addon("MOV", "QuickTime movie.", 0x2, 0, true, ".mov"),
                    new Addon("3GP", "Video for mobile phones.", 0x4, 0, true, ".3gp"),
                    new Addon("MP4", "MPEG-4 video.", 0x8, 0, true, ".mp4"),
                    new Addon("WMV", "Windows Media video.", 0x80000000, 0x2, false, ".wmv"),
                };
            }
        }

        public void SetLanguage(string sLanguage)
        {
        }

        public void CheckCuda(out uint uCuda)
        {
            uCuda = 0;
        }

        public void GetAddonFlag(out uint uFlag)
        {
            uFlag = 0;
        }

        #region Add-on table
        public void GetAddonCount(out uint uCount)
        {
            uCount = (uint)m_addons.Length;
        }

        public void GetAddonTitleAt(uint uIndex, out string sTitle)
        {
            sTitle = m_addons[uIndex].Title;
        }

        public void GetAddonDescriptAt(uint uIndex, out string sDescript)
        {
            sDescript = m_addons[uIndex].Descript;
        }

        public void GetAddonIdAt(uint uIndex, out uint uAddonId)
        {
            uAddonId = m_addons[uIndex].Id;
        }

        public void GetAddonId2At(uint uIndex, out uint uAddonId2)
        {
            uAddonId2 = m_addons[uIndex].Id2;
        }

        /// <summary>
        /// A writer that needs QuickTime can run only where QuickTime is installed.
        /// </summary>
        public void IsAddonEnabled(uint uIndex, out bool bEnabled)
        {
            bEnabled = !m_addons[uIndex].NeedsQuickTime || ExportIPodTabLib.MVExportIPodTabClass.IsQuickTimeInstalled();
        }

        /// <summary>
        /// The add-on's own estimate replaces this one once the tab has loaded it.
        /// </summary>
        public void GetTalmedorEstSize(uint uIndex, out float fSize)
        {
            fSize = 0;
        }

        /// <summary>
        /// Both tabs create the add-on from this path right after asking for it, so entry uIndex
        /// is handed to the add-on that is created next.
        /// </summary>
        public void GetAddonUIPathAt(uint uIndex, out string sUIPath)
        {
            ExportAddon.m_sNextExtension = m_addons[uIndex].Extension;
            sUIPath = typeof(ExportAddon).Assembly.Location;
        }
        #endregion

        /// <summary>
        /// Usable when a file can be created in the folder.
        /// </summary>
        public void CheckFolderUsable(string sFolder, out bool bUsable)
        {
            try
            {
                using (new FileStream(Path.Combine(sFolder, Path.GetRandomFileName()), FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                {
                }
                bUsable = true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                bUsable = false;
            }
        }
    }

    public class MVExportHDFormatsTabClass : MVExportAdvancedFormatsTabClass, MVExportHDFormatsTab
    {
        public MVExportHDFormatsTabClass() : base(true)
        {
        }
    }
}
