// Replacement for the client of the cloud photo service (ImportBridanexAddonLib) that
// ImportPicturesWin drives. The service can't be had: MVImportBridanexAddonClass serves one album
// (index 0) from a local folder that stands in for the cloud album. Its contributions are the
// folder's image files in name order; thumbnails and imported files are copied in the background.
// It opens no connection; a failed copy is reported through the network flag with error 1 (not 10,
// a lost connection), and the dialog ends the import with its message.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace ImportBridanexAddonLib
{
    public interface MVImportBridanexAddon
    {
        void GetAlbumContributionCount(uint uAlbumIndex, out uint uCount);
        void GetBlankThumbnail(out string sPath);
        void IsThumbnailDownloadedBefore(uint uIndex, out string sPath, out bool bDownloadedBefore);
        void StartDownloadThumbnailThread1(uint uIndex, out string sPath, out bool bResult);
        void StartDownloadThumbnailThread2(uint uIndex, out string sPath, out bool bResult);
        void StartDownloadThumbnailThread3(uint uIndex, out string sPath, out bool bResult);
        void GetDownloadThumbnailCompleteThead1(out bool bDownloaded, out bool bNetworkProblem);
        void GetDownloadThumbnailCompleteThead2(out bool bDownloaded, out bool bNetworkProblem);
        void GetDownloadThumbnailCompleteThead3(out bool bDownloaded, out bool bNetworkProblem);
        void CancelDownloadThumbnailThead1();
        void CancelDownloadThumbnailThead2();
        void CancelDownloadThumbnailThead3();
        void SetSaveFolder(string sFolder);
        void PrepareToImport();
        void IsFileDownloaded(uint uIndex, out bool bDownloaded);
        void GetFileSize(uint uIndex, out float fSize);
        void StartDownloadFile(uint uIndex, out bool bOK);
        void GetCurrentDownloadProgress(out uint uPercent, out bool bNoNetwork);
        void GetLastError(out int nLastError);
    }

    public class MVImportBridanexAddonClass : MVImportBridanexAddon
    {
        #region Member variable definition
        private const int ERROR_COPY_FAILED = 1;
        private static readonly string[] IMAGE_EXTENSIONS = { ".bmp", ".gif", ".jpeg", ".jpg", ".png", ".tif", ".tiff" };
        private readonly string[] m_contributions;
        private readonly string m_sThumbnailFolder;
        private readonly CopyWorker[] m_thumbnailWorkers = new CopyWorker[3];
        private CopyWorker m_fileWorker;
        private string m_sSaveFolder;
        #endregion

        /// <summary>
        /// The album is the folder's image files in name order; their thumbnails are cached in a
        /// folder of the album's own under the temp folder.
        /// </summary>
        public MVImportBridanexAddonClass(string sAlbumFolder)
        {
            m_contributions = Directory.GetFiles(sAlbumFolder)
                .Where(f => IMAGE_EXTENSIONS.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase)
                .ToArray();
            m_sThumbnailFolder = Path.Combine(Path.GetTempPath(), "ImportBridanexThumbnails", Path.GetFileName(Path.GetFullPath(sAlbumFolder).TrimEnd(Path.DirectorySeparatorChar)));
        }

        #region Album
        public void GetAlbumContributionCount(uint uAlbumIndex, out uint uCount)
        {
            uCount = (uAlbumIndex == 0) ? (uint)m_contributions.Length : 0;
        }

        public void GetBlankThumbnail(out string sPath)
        {
            sPath = Path.Combine(Path.GetDirectoryName(typeof(MVImportBridanexAddonClass).Assembly.Location), "BlankThumbnail.png");
        }

        public void GetFileSize(uint uIndex, out float fSize)
        {
            fSize = new FileInfo(m_contributions[uIndex]).Length;
        }
        #endregion

        #region Thumbnails
        public void IsThumbnailDownloadedBefore(uint uIndex, out string sPath, out bool bDownloadedBefore)
        {
            sPath = GetThumbnailPath(uIndex);
            bDownloadedBefore = File.Exists(sPath);
        }

        public void StartDownloadThumbnailThread1(uint uIndex, out string sPath, out bool bResult) { StartDownloadThumbnail(0, uIndex, out sPath, out bResult); }
        public void StartDownloadThumbnailThread2(uint uIndex, out string sPath, out bool bResult) { StartDownloadThumbnail(1, uIndex, out sPath, out bResult); }
        public void StartDownloadThumbnailThread3(uint uIndex, out string sPath, out bool bResult) { StartDownloadThumbnail(2, uIndex, out sPath, out bResult); }

        public void GetDownloadThumbnailCompleteThead1(out bool bDownloaded, out bool bNetworkProblem) { GetDownloadThumbnailComplete(0, out bDownloaded, out bNetworkProblem); }
        public void GetDownloadThumbnailCompleteThead2(out bool bDownloaded, out bool bNetworkProblem) { GetDownloadThumbnailComplete(1, out bDownloaded, out bNetworkProblem); }
        public void GetDownloadThumbnailCompleteThead3(out bool bDownloaded, out bool bNetworkProblem) { GetDownloadThumbnailComplete(2, out bDownloaded, out bNetworkProblem); }

        /// <summary>
        /// The dialog cancels a file transfer through this call too.
        /// </summary>
        public void CancelDownloadThumbnailThead1()
        {
            Cancel(m_thumbnailWorkers[0]);
            Cancel(m_fileWorker);
        }

        public void CancelDownloadThumbnailThead2() { Cancel(m_thumbnailWorkers[1]); }
        public void CancelDownloadThumbnailThead3() { Cancel(m_thumbnailWorkers[2]); }

        private string GetThumbnailPath(uint uIndex)
        {
            return Path.Combine(m_sThumbnailFolder, Path.GetFileName(m_contributions[uIndex]));
        }

        private void StartDownloadThumbnail(int nWorker, uint uIndex, out string sPath, out bool bResult)
        {
            sPath = "";
            bResult = uIndex < m_contributions.Length;
            if (bResult)
            {
                sPath = GetThumbnailPath(uIndex);
                Directory.CreateDirectory(m_sThumbnailFolder);
                m_thumbnailWorkers[nWorker] = new CopyWorker(m_contributions[uIndex], sPath);
            }
        }

        /// <summary>
        /// Done once the copy has ended; a copy that failed is done too, and the dialog reports
        /// the file that it can't open.
        /// </summary>
        private void GetDownloadThumbnailComplete(int nWorker, out bool bDownloaded, out bool bNetworkProblem)
        {
            CopyWorker worker = m_thumbnailWorkers[nWorker];
            bDownloaded = worker != null && (worker.Done || worker.Failed);
            bNetworkProblem = false;
        }

        private static void Cancel(CopyWorker worker)
        {
            if (worker != null)
            {
                worker.Cancel();
            }
        }
        #endregion

        #region Import
        public void SetSaveFolder(string sFolder)
        {
            m_sSaveFolder = sFolder;
        }

        public void PrepareToImport()
        {
            Directory.CreateDirectory(m_sSaveFolder);
            m_fileWorker = null;
        }

        /// <summary>
        /// A file is in the save folder already when a file of its name and size is there.
        /// </summary>
        public void IsFileDownloaded(uint uIndex, out bool bDownloaded)
        {
            FileInfo target = new FileInfo(GetSavePath(uIndex));
            bDownloaded = target.Exists && target.Length == new FileInfo(m_contributions[uIndex]).Length;
        }

        public void StartDownloadFile(uint uIndex, out bool bOK)
        {
            bOK = uIndex < m_contributions.Length;
            if (bOK)
            {
                m_fileWorker = new CopyWorker(m_contributions[uIndex], GetSavePath(uIndex));
            }
        }

        /// <summary>
        /// The percentage of the file's bytes copied so far. A copy that fails is reported with
        /// the failure flag and ERROR_COPY_FAILED, which is no network error, and the dialog ends
        /// the import.
        /// </summary>
        public void GetCurrentDownloadProgress(out uint uPercent, out bool bNoNetwork)
        {
            uPercent = (m_fileWorker == null) ? 0 : m_fileWorker.Percent;
            bNoNetwork = m_fileWorker != null && m_fileWorker.Failed;
        }

        public void GetLastError(out int nLastError)
        {
            nLastError = (m_fileWorker != null && m_fileWorker.Failed) ? ERROR_COPY_FAILED : 0;
        }

        private string GetSavePath(uint uIndex)
        {
            return Path.Combine(m_sSaveFolder, Path.GetFileName(m_contributions[uIndex]));
        }
        #endregion

        /// <summary>
        /// Copies one file on a background thread. A cancelled copy stops and removes what it has
        /// written, unless it has finished already.
        /// </summary>
        private class CopyWorker
        {
            private readonly string m_sSource;
            private readonly string m_sTarget;
            private long m_lTotal;
            private long m_lCopied;
            private volatile bool m_bCancelled;
            private volatile bool m_bDone;
            private volatile bool m_bFailed;

            public CopyWorker(string sSource, string sTarget)
            {
                m_sSource = sSource;
                m_sTarget = sTarget;
                Thread thread = new Thread(Run);
                thread.IsBackground = true;
                thread.Start();
            }

            public bool Done { get { return m_bDone; } }
            public bool Failed { get { return m_bFailed; } }

            public uint Percent
            {
                get
                {
                    long lTotal = Interlocked.Read(ref m_lTotal);
                    return m_bDone ? 100 : (lTotal == 0 ? 0 : (uint)(Interlocked.Read(ref m_lCopied) * 100 / lTotal));
                }
            }

            public void Cancel()
            {
                m_bCancelled = true;
            }

            private void Run()
            {
                try
                {
                    bool bComplete = false;
                    using (FileStream input = File.OpenRead(m_sSource))
                    using (FileStream output = File.Create(m_sTarget))
                    {
                        Interlocked.Exchange(ref m_lTotal, input.Length);
                        byte[] buffer = new byte[64 * 1024];
                        while (!m_bCancelled && !bComplete)
                        {
                            int nRead = input.Read(buffer, 0, buffer.Length);
                            output.Write(buffer, 0, nRead);
                            Interlocked.Add(ref m_lCopied, nRead);
                            bComplete = (nRead == 0);
                        }
                    }
                    if (!bComplete)
                    {
                        File.Delete(m_sTarget);
                        return;
                    }
                    m_bDone = true;
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    m_bFailed = true;
                }
            }
        }
    }
}
