/*
 * Runs a dialog that lists an album's contributions, fetches their thumbnails in the background
 * and downloads the chosen files to a folder. After content is rendered, one placeholder per
 * contribution is added to the resource list, and a 10 ms thumbnail timer polls three download
 * slots on the addon. The slots move a shared cursor, m_fCounter, through the list, and a network
 * failure hands control to a 500 ms connection timer that rewinds the cursor and resumes. Import
 * gathers the selected indices and drives a 200 ms progress timer that downloads them one at a
 * time while a modal progress dialog shows the state. Power events pause and resume that loop, and
 * GetExitState tells the caller how the dialog ended.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections;
using System.Globalization;
using ImportBridanexAddonLib;
using Toolbox;

namespace ImportBridanexDll
{
    public partial class ImportPicturesWin : Toolbox.Dialog
    {
        /// <summary>
        /// Drives the thumbnail polling loop; each tick stops it and restarts it only while a slot
        /// is busy or has just been given an entry.
        /// </summary>
        private DispatcherTimer m_thumbnailTimer = new DispatcherTimer();
        private DispatcherTimer m_progressTimer = new DispatcherTimer();
        /// <summary>
        /// Runs only after a slot reports a network problem, and stops itself once the connection
        /// test succeeds.
        /// </summary>
        private DispatcherTimer m_checkConnectionTimer = new DispatcherTimer();    // on-off network for able detecting
        private ContributionList m_Contributions;
        private string m_AlbumName;
        private string m_DefaultSaveFolder;
        /// <summary>
        /// Indices of the selected contributions, stored as boxed uint values; the progress loop
        /// unboxes them as uint, so a value of any other type added here would fail there.
        /// </summary>
        private ArrayList m_SelectedFiles = new ArrayList();
        private MVImportBridanexAddon m_ImportBridanexAddon;
        private BlockingProgressBar m_bProgBar;
        private bool m_bCurrentFileDownloading;
        /// <summary>
        /// Number of selected files started so far in the current import; while a download runs,
        /// the active file is m_SelectedFiles[m_lCounter - 1].
        /// </summary>
        private uint m_lCounter;
        /// <summary>
        /// Index of the next contribution whose thumbnail is to be fetched; all three slots share
        /// it, and it is rewound after a network outage.
        /// </summary>
        private uint m_fCounter;
        private uint m_fLowestIndex1; // to compare the lowest index in each thread
        private uint m_fLowestIndex2;
        private uint m_fLowestIndex3;
        /// <summary>
        /// Number of files selected for the current import; it is reset to zero whenever an import
        /// ends or is cancelled.
        /// </summary>
        private uint m_lFileCount;
        /// <summary>
        /// Size of the file being imported, read when the file is started and scaled by the
        /// percentage to show the bytes received.
        /// </summary>
        private float m_curFileSize;
        /// <summary>
        /// How the dialog ended, as read by GetExitState: 0 not ended, 1 change album, 2 cancel or
        /// Esc, 3 import finished.
        /// </summary>
        private int m_ExitState;
        private Toolbox.Dialog progressDialog;
        /// <summary>
        /// Set while the system is suspended; the next progress tick then cancels the active
        /// download and sets m_bNeedResumeCopy, so the resume handler restarts the loop.
        /// </summary>
        private bool m_bSleepMode;
        private bool m_bNeedResumeCopy;
        /// <summary>
        /// One flag per slot, true while that slot has a thumbnail download in flight and must be
        /// polled rather than given a new index.
        /// </summary>
        private bool m_bDownloadingThumbThread1Running;
        private bool m_bDownloadingThumbThread2Running;
        private bool m_bDownloadingThumbThread3Running;
        /// <summary>
        /// Local path each slot's thumbnail is written to, copied into the contribution once the
        /// slot reports completion.
        /// </summary>
        private string m_sContributionImagePath1;
        private string m_sContributionImagePath2;
        private string m_sContributionImagePath3;
        /// <summary>
        /// Contribution index each slot is fetching, so a finished path goes to the right entry
        /// even though m_fCounter has moved on.
        /// </summary>
        private uint m_iThread1DownloadingIndex;
        private uint m_iThread2DownloadingIndex;
        private uint m_iThread3DownloadingIndex;
        private string m_sProductName = "talmedor Reveal";
        private int m_nAlbumIndex;
        private Window waitDialog;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportPicturesWin"/> class.
        /// </summary>
        public ImportPicturesWin()
        {
            InitializeComponent();

            // Uses the instance held in the window's resources, so later edits act on that shared
            // object.
            m_Contributions = (ContributionList)this.Resources["ContributionList"];

            // Create DefaultSaveFolder
            string DefaultSaveFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            // The default save folder is a subfolder of the user's Pictures folder; SetAlbumName
            // appends the album folder to it.
            m_DefaultSaveFolder = DefaultSaveFolder + @"\muvee Cloud";

            m_ExitState = 0;
            m_lFileCount = 0;

            // Only the progress and network timers are wired here; the thumbnail timer is wired
            // when content is rendered.
            this.SetupProgressTimer();
            this.SetupCheckNetworkTimer();

            m_fCounter = 0;
        }
        #endregion

        public void SetProductName(string sName)
        {
            m_sProductName = sName;
        }

        // External function
        public void SetImportBridanexEngine(MVImportBridanexAddon importBridanexEngine)
        {
            m_ImportBridanexAddon = importBridanexEngine;
        }

        public void SetAlbumName( string albumName )
        {
            m_AlbumName = albumName;
            this.runAlbumName.Text = albumName + "  ";
            // Strips the characters Windows forbids in file names, one at a time until none
            // remain; for example "Trip: A/B" becomes "Trip AB".
            char[] remove ={ '\\', '/', ':', '*', '?', '\"', '<', '>', '|' };
            string albumFolderName = m_AlbumName;
            int index = albumFolderName.IndexOfAny(remove);
            while (index >= 0)
            {
                // A match at index 0 needs only Substring(1), since there is no prefix to keep.
                if (index == 0)
                {
                    albumFolderName = albumFolderName.Substring(1);
                }
                else
                {
                    albumFolderName = albumFolderName.Substring(0, index)
                    + albumFolderName.Substring(index + 1);
                }
                index = albumFolderName.IndexOfAny(remove);
            }
            // The cleaned name becomes the last folder of the default path, which is also shown as
            // the editable save path.
            m_DefaultSaveFolder = m_DefaultSaveFolder + @"\" + albumFolderName;
            this.TxtSaveToPath.Text = m_DefaultSaveFolder;
        }
        /// <summary>
        /// Read by the caller after the dialog closes to learn which exit route was taken.
        /// </summary>
        public int GetExitState()
        {
            return m_ExitState;
        }
        public void SetAlbumIndex( int albumIndex )
        {
            m_nAlbumIndex = albumIndex;
        }
        /// <summary>
        /// Builds a fresh modal dialog, owned by this window, around a new BlockingProgressBar for
        /// each import; the caller shows it, and its Closing handler resets the import state.
        /// </summary>
        private void SetupBlockingProgressBar( string sLable )
        {
            if (m_bProgBar != null)
            {
                m_bProgBar = null;
            }
            if (progressDialog != null)
            {
                progressDialog = null;
            }

            progressDialog = new Toolbox.Dialog();
            progressDialog.Style = (Style)Application.Current.Resources["DialogWindowStyle"];
            progressDialog.SizeToContent = SizeToContent.WidthAndHeight;
            progressDialog.ResizeMode = ResizeMode.NoResize;
            m_bProgBar = new BlockingProgressBar();
            progressDialog.Owner = this;
            progressDialog.Title = ImportBridanexDll.Properties.Resources.ImportBridanexDllGalleryWndTitle;
            progressDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            progressDialog.Content = m_bProgBar;
            progressDialog.Closing += new System.ComponentModel.CancelEventHandler(progressDialog_Closing);

            m_bProgBar.SetProgressLabel(sLable);

        }
        /// <summary>
        /// Closing by any route stops the import timer, ends a running download and resets the
        /// counters, so a late tick cannot act on a closed dialog and the next import starts anew.
        /// </summary>
        private void progressDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_progressTimer.Stop();
            if (m_bCurrentFileDownloading)
            {
                m_bCurrentFileDownloading = false;
                m_ImportBridanexAddon.CancelDownloadThumbnailThead1();
            }
            m_lFileCount = 0;
            m_lCounter = 0;
        }

        // Setup the checking thumbnail timer
        private void SetupThumbnailTimer()
        {
            this.m_thumbnailTimer.Tick += new EventHandler(this.UpdateThumbnailTimer);
            // A 10 ms interval makes the slots get polled almost continuously while thumbnails are
            // being fetched.
            this.m_thumbnailTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
        }

        // Setup the Progress timer
        private void SetupProgressTimer()
        {
            this.m_progressTimer.Tick += new EventHandler(this.UpdateProgressTimer);
            // Every 200 ms the import loop either polls the running download or starts the next
            // file.
            this.m_progressTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
        }

        // Setup checking network availability Timer
        private void SetupCheckNetworkTimer()
        {
            this.m_checkConnectionTimer.Tick += new EventHandler(this.UpdateCheckNetworkTimer);
            // Every 500 ms the connection test is repeated until it succeeds.
            this.m_checkConnectionTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
        }

        #region Power Management

        // Called when the system is suspending
        private void Power_SystemSuspending(object sender, RoutedEventArgs e)
        {
            // Only records the state; UpdateProgressTimer reacts on its next tick.
            m_bSleepMode = true;
        }

        // Called when the system is resuming operation
        private void Power_SystemResuming(object sender, RoutedEventArgs e)
        {
            m_bSleepMode = false;
            // The import loop is restarted only if a tick saw sleep mode and stopped itself;
            // otherwise its timer is still running.
            if (m_bNeedResumeCopy)
            {
                m_progressTimer.Start();
                m_bNeedResumeCopy = false;
            }
        }

        #endregion

        #region Thumbnail

        // Called when the m_thumbnail timer is expired
        private void UpdateThumbnailTimer(object sender, EventArgs e)
        {
            // Stopped first, so it stays off unless a branch below asks for another tick through
            // bTimerStarted, or IsThumbnailDownloaded restarts it.
            this.m_thumbnailTimer.Stop();
            bool bTimerStarted = false;

            if (m_Contributions == null)
                return;

            //-------------------------------------------------------------------
            //Thread1
            //-------------------------------------------------------------------
            if (m_bDownloadingThumbThread1Running)
            {
                // A busy slot is polled. A network problem ends this tick at once without
                // restarting the thumbnail timer, which leaves the connection timer to rewind and
                // resume. A finished download stores its path into the contribution the slot was
                // fetching.
                bool bThumbnailDownloaded = false;
                bool bNetworkProblemThread1 = false;
                m_ImportBridanexAddon.GetDownloadThumbnailCompleteThead1(out bThumbnailDownloaded, out bNetworkProblemThread1);
                if (bNetworkProblemThread1)
                {
                    if (!IsNetworkActive())
                    {
                        // The message appears only when the connection test also fails; either
                        // way, fetching waits for the connection timer.
                        System.Windows.MessageBox.Show(this, ImportBridanexDll.Properties.Resources.ExportWebTabDllLoginError3, m_sProductName);
                    }
                    m_bDownloadingThumbThread1Running = false;
                    // Stop then Start restarts the 500 ms interval, even if another slot already
                    // started the timer.
                    m_checkConnectionTimer.Stop();
                    m_checkConnectionTimer.Start();
                    return;
                }

                // if Downlaode Complete, update list
                if (bThumbnailDownloaded == true)
                {
                    m_bDownloadingThumbThread1Running = false;
                    m_Contributions[(int)m_iThread1DownloadingIndex].StrAlbumPath = m_sContributionImagePath1;
                }
                // Reached only without a network problem, since that case returned; the slot keeps
                // the timer going so the next tick can poll it again or give it a new index.
                if (!bNetworkProblemThread1)
                {
                    bTimerStarted = true;
                }
            }
            else if (m_fCounter < m_Contributions.Count)
            {
                // A thumbnail already on disk is used without a download. That path advances
                // m_fCounter, restarts the timer and ends the tick, so the remaining slots are
                // handled on the next tick.
                if (IsThumbnailDownloaded())
                {
                    return;
                }

                m_bDownloadingThumbThread1Running = true;
                bool bResult = false;
                // The slot takes the shared cursor as its index and records it as its lowest
                // index; for example, cursor 7 starts slot 1 on entry 7 and leaves m_fCounter at 8
                // and m_fLowestIndex1 at 7.
                this.m_ImportBridanexAddon.StartDownloadThumbnailThread1(m_fCounter, out m_sContributionImagePath1, out bResult);
                m_iThread1DownloadingIndex = m_fCounter;
                m_fCounter++;
                m_fLowestIndex1 = m_fCounter-1;
                // A start that fails leaves the slot idle and does not by itself keep the timer
                // alive.
                if (bResult == false)
                {
                    m_bDownloadingThumbThread1Running = false;
                }
                else
                {
                    bTimerStarted = true;
                }
            }
            else
            {
                // Once the cursor is past the end, import is allowed; only this first slot also
                // ends the wait cursor set after loading.
                BtnImport.IsEnabled = true;
                this.Cursor = Cursors.Arrow;
            }
            //-------------------------------------------------------------------
            //Thread2
            //-------------------------------------------------------------------
            if (m_bDownloadingThumbThread2Running)
            {
                // Same steps as the first slot, using the second worker's methods and fields.
                bool bThumbnailDownloaded = false;
                bool bNetworkProblemThread2 = false;
                m_ImportBridanexAddon.GetDownloadThumbnailCompleteThead2(out bThumbnailDownloaded, out bNetworkProblemThread2);
                if (bNetworkProblemThread2)
                {
                    if (!IsNetworkActive())
                    {
                        System.Windows.MessageBox.Show(this, ImportBridanexDll.Properties.Resources.ExportWebTabDllLoginError3, m_sProductName);
                    }
                    m_bDownloadingThumbThread2Running = false;
                    m_checkConnectionTimer.Stop();
                    m_checkConnectionTimer.Start();
                    return;
                }

                // if Downlaode Complete, update list
                if (bThumbnailDownloaded == true)
                {
                    m_bDownloadingThumbThread2Running = false;
                    m_Contributions[(int)m_iThread2DownloadingIndex].StrAlbumPath = m_sContributionImagePath2;
                }
                if (!bNetworkProblemThread2)
                {
                    bTimerStarted = true;
                }
            }
            else if (m_fCounter < m_Contributions.Count)
            {
                if (IsThumbnailDownloaded())
                {
                    return;
                }

                m_bDownloadingThumbThread2Running = true;
                bool bResult = false;
                this.m_ImportBridanexAddon.StartDownloadThumbnailThread2(m_fCounter, out m_sContributionImagePath2, out bResult);
                m_iThread2DownloadingIndex = m_fCounter;
                m_fCounter++;
                m_fLowestIndex2 = m_fCounter-1;
                if (bResult == false)
                {
                    m_bDownloadingThumbThread2Running = false;
                }
                else
                {
                    bTimerStarted = true;
                }
            }
            else
            {
                BtnImport.IsEnabled = true;
            }
            //-------------------------------------------------------------------
            //Thread3
            //-------------------------------------------------------------------
            if (m_bDownloadingThumbThread3Running)
            {
                // Same steps again, for the third worker.
                bool bThumbnailDownloaded = false;
                bool bNetworkProblemThread3 = false;
                m_ImportBridanexAddon.GetDownloadThumbnailCompleteThead3(out bThumbnailDownloaded, out bNetworkProblemThread3);
                if (bNetworkProblemThread3)
                {
                    if (!IsNetworkActive())
                    {
                        System.Windows.MessageBox.Show(this, ImportBridanexDll.Properties.Resources.ExportWebTabDllLoginError3, m_sProductName);
                    }
                    m_bDownloadingThumbThread3Running = false;
                    m_checkConnectionTimer.Stop();
                    m_checkConnectionTimer.Start();
                    return;
                }

                // if Downlaode Complete, update list
                if (bThumbnailDownloaded == true)
                {
                    m_bDownloadingThumbThread3Running = false;
                    m_Contributions[(int)m_iThread3DownloadingIndex].StrAlbumPath = m_sContributionImagePath3;
                }
                if (!bNetworkProblemThread3)
                {
                    bTimerStarted = true;
                }
            }
            else if (m_fCounter < m_Contributions.Count)
            {
                if (IsThumbnailDownloaded())
                {
                    return;
                }

                m_bDownloadingThumbThread3Running = true;
                bool bResult = false;
                this.m_ImportBridanexAddon.StartDownloadThumbnailThread3(m_fCounter, out m_sContributionImagePath3, out bResult);
                m_iThread3DownloadingIndex = m_fCounter;
                m_fCounter++;
                m_fLowestIndex3 = m_fCounter-1;
                if (bResult == false)
                {
                    m_bDownloadingThumbThread3Running = false;
                }
                else
                {
                    bTimerStarted = true;
                }
            }
            else
            {
                BtnImport.IsEnabled = true;
            }

            // The timer goes on only while some slot is polling or has just started; when all
            // slots are idle and the cursor is past the end, it stays stopped.
            if (bTimerStarted == true)
            {
                m_thumbnailTimer.Start();
            }
        }
        /// <summary>
        /// Cancels each slot whose flag shows a download in flight.
        /// </summary>
        private void CleanDownloadThumbnailsThreads()
        {
            if (m_bDownloadingThumbThread1Running)
            {
                m_ImportBridanexAddon.CancelDownloadThumbnailThead1();
            }
            if (m_bDownloadingThumbThread2Running)
            {
                m_ImportBridanexAddon.CancelDownloadThumbnailThead2();
            }
            if (m_bDownloadingThumbThread3Running)
            {
                m_ImportBridanexAddon.CancelDownloadThumbnailThead3();
            }
        }
        private bool IsThumbnailDownloaded()
        {
            // Asks the addon whether the thumbnail at the current cursor already exists on disk.
            bool bImageDownloadedBefore = false;
            string contributionImagePath = "";
            m_ImportBridanexAddon.IsThumbnailDownloadedBefore(m_fCounter, out contributionImagePath, out bImageDownloadedBefore);
            if (bImageDownloadedBefore)
            {
                FileInfo oInFileInfo = new FileInfo(contributionImagePath);
                // A zero-length file counts as a failed earlier download: it is deleted, and false
                // is returned so the slot downloads it again.
                if (0 == oInFileInfo.Length)
                {
                    oInFileInfo.Delete();
                    return false;
                }
                // A usable cached file gets its path set and the cursor moves on; the timer is
                // restarted here because the caller returns before reaching its own restart.
                m_Contributions[(int)m_fCounter].StrAlbumPath = contributionImagePath;
                m_fCounter++;
                m_thumbnailTimer.Start();
                return true;
            }
            return false;
        }
        #endregion
        #region Check Network Availability
        /// <summary>
        /// Polled after a network failure. Once the test succeeds, fetching resumes from the
        /// smallest index any slot last started; for example, slots at 4, 6 and 5 rewind the cursor
        /// to 4.
        /// </summary>
        private void UpdateCheckNetworkTimer(object sender, EventArgs e)
        {
            // check network availability
            if (IsNetworkActive() == true) // if network is available
            {
                m_checkConnectionTimer.Stop();
                m_fCounter = m_fLowestIndex1;
                if (m_fCounter > m_fLowestIndex2)
                {
                    m_fCounter = m_fLowestIndex2;
                }
                if (m_fCounter > m_fLowestIndex3)
                {
                    m_fCounter = m_fLowestIndex3;
                }
                if (m_fCounter < 0)
                {
                    m_fCounter = 0;
                }
                // All slots are marked idle, so the next tick starts new downloads instead of
                // polling the ones that failed; entries between the rewound cursor and the old one
                // are fetched again or taken from disk.
                m_bDownloadingThumbThread1Running = false;
                m_bDownloadingThumbThread2Running = false;
                m_bDownloadingThumbThread3Running = false;
                m_thumbnailTimer.Start();
            }
        }
        private bool IsNetworkActive()
        {
            // Tests connectivity by opening and closing a TCP connection to a fixed public web
            // host on port 80; any exception, such as a name lookup or connect failure, counts as
            // offline, and the call blocks the UI thread until it connects or fails.
            try
            {
                TcpClient tempClient = new TcpClient("www.google.com", 80);
                tempClient.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Formats a byte count in the largest unit it strictly exceeds, GB and MB with one decimal
        /// and KB with none; for example, 2,621,440 gives "2.5MB" and exactly 1,048,576 gives
        /// "1024KB".
        /// </summary>
        private string ByteToString(float uBytes)
        {
            NumberFormatInfo numFormat = new NumberFormatInfo();
            numFormat.NumberDecimalDigits = 0;
            if (uBytes > (1024 * 1024 * 1024))
            {
                uBytes = uBytes / (1024 * 1024 * 1024);
                numFormat.NumberDecimalDigits = 1;
                return uBytes.ToString("f", numFormat) + "GB";
            }
            else if (uBytes > 1024 * 1024)
            {
                uBytes = uBytes / (1024 * 1024);
                numFormat.NumberDecimalDigits = 1;
                return uBytes.ToString("f", numFormat) + "MB";
            }
            else
            {
                uBytes = uBytes / 1024;
                return uBytes.ToString("f", numFormat) + "KB";
            }
        }
        private void UpdateProgressTimer(object sender, EventArgs e)
        {
            // Runs the import as a state machine, one step per tick: pause on sleep, handle a
            // cancel, poll the running download, skip or start the next file, or finish. The timer
            // is stopped first and restarted only when the loop must go on.
            m_progressTimer.Stop();

            if (m_bSleepMode)
            {
                // While suspended, the active download is cancelled and m_lCounter is stepped
                // back, so the same file is started again after resume.
                m_bNeedResumeCopy = true;
                if (m_bCurrentFileDownloading)
                {
                    m_bCurrentFileDownloading = false;
                    m_ImportBridanexAddon.CancelDownloadThumbnailThead1();

                    m_lCounter--;
                }
                return;
            }

            // Cancel was pressed on the progress bar: the running download is cancelled, the
            // counters are cleared and the progress dialog closes, while the main dialog stays
            // open.
            if (m_bProgBar.IsCancelled)
            {
                if (m_bCurrentFileDownloading)
                {
                    m_bCurrentFileDownloading = false;
                    m_ImportBridanexAddon.CancelDownloadThumbnailThead1();
                }
                m_lFileCount = 0;
                m_lCounter = 0;
                progressDialog.Close();
                return;
            }

            if (m_bCurrentFileDownloading)
            {
                uint downloadPercent = 0;
                bool noNetwork = false;
                m_ImportBridanexAddon.GetCurrentDownloadProgress(out downloadPercent, out noNetwork);
                if (noNetwork)
                {
                    m_bCurrentFileDownloading = false;
                    int nLastError = 0;
                    m_ImportBridanexAddon.GetLastError(out nLastError);

                    // A failed download ends the import with a message, as a failed start does:
                    // error code 10 is a lost connection, any other code an unavailable service.
                    m_lFileCount = 0;
                    m_lCounter = 0;
                    progressDialog.Close();

                    System.Windows.MessageBox.Show(this, 10 == nLastError ? ImportBridanexDll.Properties.Resources.ExportWebTabDllLoginError3 : ImportBridanexDll.Properties.Resources.ExportWebTabDllLoginError4, m_sProductName);
                    return;
                }
                else
                {
                    if (100 == downloadPercent)
                        m_bCurrentFileDownloading = false;
                    // Progress spans all files: the files before the current one count in full and
                    // the current one by its percentage; for example, file 2 of 4 at 50% gives 1/4
                    // + 50/400 = 0.375.
                    double NewValue = (double)(m_lCounter - 1) / m_lFileCount;
                    NewValue += downloadPercent / (100.0 * m_lFileCount);
                    // The bytes received are estimated from the percentage and the size read when
                    // the file was started.
                    float currentDownloadByte = downloadPercent * m_curFileSize / 100;
                    string progressInfo = ImportBridanexDll.Properties.Resources.ImportBridanexDllImportProgressMsgExFormat(
                        m_lCounter, m_lFileCount,
                        ByteToString(currentDownloadByte), ByteToString(m_curFileSize));

                    m_bProgBar.SetProgressLabel(progressInfo);

                    m_bProgBar.SetProgressBarValue(NewValue);
                }

                m_progressTimer.Start();
                return;
            }

            // No download is in flight, so either the next selected file is taken or, when all
            // have been handled, the import ends.
            if (m_lCounter < m_lFileCount)
            {
                bool bOK;
                // m_lCounter still points at the file to take here; it is incremented below and
                // then counts this file as started.
                uint fileIndex = (uint)m_SelectedFiles[(int)m_lCounter];
                double NewValue;
                string progressInfo;

                bool bFileDownloaded = false;
                this.m_ImportBridanexAddon.IsFileDownloaded(fileIndex, out bFileDownloaded);
                m_ImportBridanexAddon.GetFileSize(fileIndex, out m_curFileSize);

                // A file already downloaded is counted as done and skipped without calling
                // StartDownloadFile.
                if (bFileDownloaded)
                {
                    m_lCounter++;

                    NewValue = (double)(m_lCounter - 1) / m_lFileCount;

                    progressInfo = ImportBridanexDll.Properties.Resources.ImportBridanexDllImportProgressMsgExFormat(m_lCounter, m_lFileCount,
                        ByteToString(m_curFileSize), ByteToString(m_curFileSize));
                    m_bProgBar.SetProgressLabel(progressInfo);

                    m_bProgBar.SetProgressBarValue(NewValue);

                    m_progressTimer.Start();
                    return;
                }
                
                this.m_ImportBridanexAddon.StartDownloadFile(fileIndex, out bOK);
                m_lCounter++;

                // Before the download starts, the bar shows only the files already finished.
                NewValue = (double)(m_lCounter - 1) / m_lFileCount;
                progressInfo = ImportBridanexDll.Properties.Resources.ImportBridanexDllImportProgressMsgExFormat(m_lCounter, m_lFileCount,
                0, ByteToString(m_curFileSize));

                m_bProgBar.SetProgressLabel(progressInfo);
                m_bProgBar.SetProgressBarValue(NewValue);

                if (bOK)
                {
                    m_bCurrentFileDownloading = true;
                    m_progressTimer.Start();
                }
                else
                {
                    // A failed start ends the whole import with a connection error message.
                    m_lFileCount = 0;
                    m_lCounter = 0;
                    progressDialog.Close();

                    System.Windows.MessageBox.Show(this, ImportBridanexDll.Properties.Resources.ExportWebTabDllLoginError3, m_sProductName);
                }
            }
            else
            {
                // Every file has been handled: the progress dialog closes, exit state 3 marks a
                // finished import, and the main dialog closes too.
                m_lFileCount = 0;
                m_lCounter = 0;
                progressDialog.Close();

                m_ExitState = 3;
                Close();
            }

        }

        #region Event Handler

        /// <summary>
        /// Method to handle click on "Import" button.
        /// </summary>
        /// <param name="sender">Object sending this request.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnImport_Clicked(object sender, RoutedEventArgs e)
        {
            // Thumbnail slots with a download in flight are cancelled before the import starts.
            CleanDownloadThumbnailsThreads();
            // extract the settings from the dialog first.
            string saveFolder = TxtSaveToPath.Text;

            // if the save folder is not exist, create it
            if (saveFolder == m_DefaultSaveFolder && !Directory.Exists(m_DefaultSaveFolder))
            {
                // Only the default folder is created on demand; a path typed or browsed by the
                // user is passed to the addon as it is.
                Directory.CreateDirectory(m_DefaultSaveFolder);
            }

            m_ImportBridanexAddon.SetSaveFolder(saveFolder);

            // Initial
            m_SelectedFiles.Clear();
            m_lFileCount = 0;
            // Indices are added as uint, so the progress loop can unbox them as uint.
            for (uint i = 0; i < m_Contributions.Count; i++)
            {
                Contribution contribution = m_Contributions[(int)i];
                if (contribution.BSelected == true)
                {
                    m_lFileCount++;
                    m_SelectedFiles.Add(i);
                }
            }

            // is there file selected ?
            if (m_lFileCount == 0)
            {
                System.Windows.MessageBox.Show(this,ImportBridanexDll.Properties.Resources.ImportBridanexDllNoFileSelMsg , m_sProductName);
                return;
            }

            // Start to import files
            m_ImportBridanexAddon.PrepareToImport();

            m_lCounter = 0;
            // The timer starts before the dialog is built, but its first tick cannot run until
            // this handler yields to the dispatcher in ShowDialog, so m_bProgBar and
            // progressDialog exist by then.
            m_progressTimer.Start(); // Import file will use progress timer to update the progress bar

            SetupBlockingProgressBar("Downloading files");

            // Blocks here while the progress timer keeps ticking in the nested message loop, until
            // the import ends or is cancelled.
            progressDialog.ShowDialog();
        }

        /// <summary>
        /// Method to handle click on "Browse" button.
        /// </summary>
        /// <param name="sender">Object sending this request.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnBrowse_Clicked(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog browseFolder = 
                new System.Windows.Forms.FolderBrowserDialog();
            // Starts in Pictures, or in the current save path when that folder exists.
            browseFolder.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            browseFolder.Description = ImportBridanexDll.Properties.Resources.ImportBridanexDllChooseSaveFolderDialogDescription;

            // if the folder in TxtSaveToPath exists, show it
            if (Directory.Exists(TxtSaveToPath.Text))
            {
                browseFolder.SelectedPath = TxtSaveToPath.Text;
            }

            // Click OK
            if (browseFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The save path changes only when the user clicks OK.
                TxtSaveToPath.Text = browseFolder.SelectedPath;
            }
        }
        private void hyplnkSelectAll_Clicked(object sender, RoutedEventArgs e)
        {
            // change the Bselected to true
            for (int i = 0; i < m_Contributions.Count; i++)
            {
                if (m_Contributions[i].BSelected != true)
                {
                    m_Contributions[i].BSelected = true;
                }
            }
        }

        private void hyplnkDeselectAll_Clicked(object sender, RoutedEventArgs e)
        {
            // change the Bselected to false
            for (int i = 0; i < m_Contributions.Count; i++)
            {
                if (m_Contributions[i].BSelected == true)
                {                      
                    m_Contributions[i].BSelected = false;
                }
            }
        }

        /// <summary>
        /// Method to handle click on "ChangeAlbum" button.
        /// </summary>
        /// <param name="sender">Object sending this request.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnChangeAlbum_Clicked(object sender, RoutedEventArgs e)
        {
            // The timers are stopped so that no later tick polls or starts a slot once the dialog
            // has closed with exit state 1.
            m_thumbnailTimer.Stop();
            m_checkConnectionTimer.Stop();
            CleanDownloadThumbnailsThreads();

            m_ExitState = 1;
            Close();
        }

        /// <summary>
        /// Method to handle click on "Cancel" button.
        /// </summary>
        /// <param name="sender">Object sending this request.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnCancel_Clicked(object sender, RoutedEventArgs e)
        {
            m_thumbnailTimer.Stop();
            m_checkConnectionTimer.Stop();
            CleanDownloadThumbnailsThreads();

            // Records exit state 2 and stops the background thumbnail work; this handler itself
            // does not close the window.
            m_ExitState = 2;
        }

        /// <summary>
        /// Method to handle mouse click on ChoosePhotoListBox.
        /// </summary>
        /// <param name="sender">Object sending this request.</param>
        /// <param name="e">EventArgs.</param>
        private void ChoosePhotoListBox_ItemClicked(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the element under the mouse to its ListBoxItem and toggles that
            // contribution's selection; a click outside any item stops at the list box itself.
            Visual v = (Visual)ListBoxPhotos.InputHitTest(e.GetPosition(ListBoxPhotos));
            while (v != ListBoxPhotos)
            {
                if (v is ListBoxItem)
                {
                    object item = ((ListBoxItem)v).Content;
                    Contribution contribution = item as Contribution;
                    if (contribution != null)
                    {
                        contribution.BSelected = !contribution.BSelected;
                    }
                    break;
                }
                v = (Visual)VisualTreeHelper.GetParent(v);
            }
        }

        // Press Space key to select subject
        private void ChoosePhotoListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Space: // Space on selected contribution shall change the check status
                    // Marking the key as handled keeps the list box from acting on Space as well;
                    // each highlighted item has its selection flipped.
                    e.Handled = true;
                    foreach (Contribution file in (ListBoxPhotos.SelectedItems))
                    {
                        if (file.BSelected == false)
                        {
                            file.BSelected = true;
                        }
                        else
                        {
                            file.BSelected = false;
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Method to handle content being rendered in the window.
        /// </summary>
        /// <param name="sender">Object sending this request.</param>
        /// <param name="e">EventArgs.</param>
        private void ImportPicturesWin_ContentRendered(object sender, EventArgs e)
        {
            uint count = 0;
            // Import stays disabled until the thumbnail loop has moved its cursor past the last
            // entry.
            BtnImport.IsEnabled = false;

            // The overlay is sized from gridMainLayout's actual size, which is known only once the
            // window has been rendered.
            PopupWaitDialog(ImportBridanexDll.Properties.Resources.ImportBridanexLoadingPhotosVideos); 

            // The list is rebuilt from the addon's count for the album index set before the dialog
            // was shown.
            this.m_ImportBridanexAddon.GetAlbumContributionCount((uint) m_nAlbumIndex, out count);

            if (m_Contributions != null)
            {
                m_Contributions.Clear();
            }
            else
            {
                m_Contributions = new ContributionList();
            }

            for (uint index = 0; index < count; index++)
            {
                string imagePath = "";
                this.m_ImportBridanexAddon.GetBlankThumbnail(out imagePath);
                // Every entry starts selected, so Import takes the whole album unless the user
                // deselects some.
                Contribution contribution = new Contribution(imagePath, true);
                m_Contributions.Add(contribution);
            }

            SetupThumbnailTimer();
            m_thumbnailTimer.Start();

            // Finish Loading
            CloseWaitDialog();
            // The wait cursor stays until the first thumbnail slot finds no more entries and
            // restores the arrow.
            this.Cursor = Cursors.Wait;

            // Set Focus
            ListBoxPhotos.Focus();
        }

        // When Esc is pressed, close the window directly since user cancels the operation.
        private void ImportPicturesWin_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    e.Handled = true;
                    // Like Cancel, Esc also cancels the thumbnail workers that are running.
                    m_ExitState = 2;
                    m_thumbnailTimer.Stop();
                    m_checkConnectionTimer.Stop();
                    CleanDownloadThumbnailsThreads();
                    Close();
                    break;
            }
        }

        # region Pop up waiting dialog

        /// <summary>
        /// Display wait dialog.
        /// </summary>
        /// <param name="waitMessage">Message to display.</param>
        private void PopupWaitDialog(string waitMessage)
        {
            // Covers the main grid with a borderless, nearly opaque window showing a centred
            // message, and disables the hosting dialog while it is shown.
            waitDialog = new Window();
            waitDialog.WindowStyle = WindowStyle.None;
            waitDialog.AllowsTransparency = true;
            waitDialog.Width = gridMainLayout.ActualWidth;
            waitDialog.Height = gridMainLayout.ActualHeight;
            waitDialog.Opacity = 0.9;

            Grid g = new Grid();

            System.Windows.Controls.Border dialogMask = new System.Windows.Controls.Border();
            dialogMask.Background = (Brush)Application.Current.Resources["CommonContentBackgroundBrush"];
            g.Children.Add(dialogMask);

            System.Windows.Controls.Border WaitBorder = new System.Windows.Controls.Border();
            WaitBorder.CornerRadius = new CornerRadius(8);
            WaitBorder.Background = (Brush)Application.Current.Resources["CommonContentBackgroundBrush"];
            WaitBorder.BorderBrush = (Brush)Application.Current.Resources["CommonBorderBrush"];
            WaitBorder.VerticalAlignment = VerticalAlignment.Center;
            WaitBorder.HorizontalAlignment = HorizontalAlignment.Center;
            WaitBorder.Height = 100;

            TextBlock textMsg = new TextBlock();
            textMsg.Foreground = (Brush)Application.Current.Resources["CommonForegroundBrush"];
            textMsg.FontFamily = (FontFamily)Application.Current.Resources["CommonFontFamily"];
            textMsg.FontSize = (double)Application.Current.Resources["CommonLargeFontSize"];
            textMsg.TextWrapping = TextWrapping.Wrap;
            textMsg.Text = waitMessage;
            textMsg.Margin = new Thickness(20);
            WaitBorder.Child = textMsg;
            g.Children.Add(WaitBorder);

            waitDialog.Content = g;

            Point controlScreen = gridMainLayout.PointToScreen(new Point(0, 0));
            Point deviceDpi = Toolbox.Utils.GetDPI(this);
            double dpiScaleX = deviceDpi.X / 96.0;
            double dpiScaleY = deviceDpi.Y / 96.0;
            // PointToScreen gives device pixels, while Left and Top take 96-DPI units, so the
            // point is divided by the scale; for example, X 300 at 144 DPI gives 300 / 1.5 = 200.
            waitDialog.Left = (int)Math.Floor(controlScreen.X / dpiScaleX);
            waitDialog.Top = (int)Math.Floor(controlScreen.Y / dpiScaleY);

            // Find all the parent dialogs of the control and set their Cursor,IsEnable then
            Toolbox.Dialog parentDialog = VisualTreeWalker.FindVisualParent<Toolbox.Dialog>(this);
            // If the window has a Dialog ancestor, that ancestor is disabled; otherwise this
            // window is.
            if (parentDialog != null)
            {
                parentDialog.IsEnabled = false;
                parentDialog.Cursor = System.Windows.Input.Cursors.Wait;
            }
            else
            {
                IsEnabled = false;
                Cursor = System.Windows.Input.Cursors.Wait;
            }

            waitDialog.Cursor = System.Windows.Input.Cursors.Wait;
            // Show rather than ShowDialog, so the caller goes on loading while the overlay is
            // visible.
            waitDialog.Show();
        }

        /// <summary>
        /// Close wait dialog.
        /// </summary>
        private void CloseWaitDialog()
        {
            // Find all the parent dialogs of the control and set their Cursor,IsEnable then
            Toolbox.Dialog parentDialog = VisualTreeWalker.FindVisualParent<Toolbox.Dialog>(this);
            // Undoes PopupWaitDialog, which must have run first because waitDialog is used here;
            // this window is re-enabled in both cases, whichever one was disabled.
            if (parentDialog != null)
            {
                parentDialog.IsEnabled = true;
                parentDialog.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            IsEnabled = true;
            Cursor = System.Windows.Input.Cursors.Arrow;
            waitDialog.Cursor = System.Windows.Input.Cursors.Arrow;

            waitDialog.Close();
        }
        #endregion
        #endregion
    }
}
