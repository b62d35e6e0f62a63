using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using ImportBridanexAddonLib;
using ImportBridanexDll;

namespace AddonHost
{
    /// <summary>
    /// An example of the main application's part: it gives each export tab what the application
    /// gives it at start, and makes the application's save, export and import calls. The tabs share
    /// no interface, so they are called through their public methods by name.
    /// </summary>
    public partial class MainWindow : Toolbox.Dialog
    {
        #region Member variable definition
        private const string PRODUCT_NAME = "Talmedor";
        // Seconds of the movie that is to be saved.
        private const float TOTAL_DURATION = 60.0f;
        #endregion

        public MainWindow()
        {
            InitializeComponent();

            foreach (dynamic tab in new object[] { tabIPod, tabHD, tabIPad, tabAdvanced })
            {
                tab.SetProductName(PRODUCT_NAME);
                tab.SetResourcesCulture(CultureInfo.CurrentUICulture);
                tab.SetTotalTalmedorInfo(TOTAL_DURATION, 1, new ArrayList());
            }
            string sSaveFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            tabHD.SetSaveFolder(sSaveFolder);
            tabAdvanced.SetSaveFolder(sSaveFolder);
        }

        #region Buttons
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            dynamic tab = ((TabItem)tabAddons.SelectedItem).Content;
            if (!tab.CheckBeforeStartSave())
            {
                uint uError;
                tab.GetErrorCode(out uError);
                if (uError != 0)
                {
                    MessageBox.Show(this, "Error code: " + uError, PRODUCT_NAME);
                }
                return;
            }

            string sSaveFolder, sExtension, sWriterCLSID, sSettingsFile;
            bool bArchive;
            tab.GetSaveFolder(out sSaveFolder, out bArchive);
            tab.GetSaveExtension(out sExtension);
            tab.GetWriterCLSID(out sWriterCLSID);
            tab.GetSaveSettingsFile(out sSettingsFile);
            MessageBox.Show(this, "Save folder: " + sSaveFolder + "\nExtension: " + sExtension
                + "\nWriter CLSID: " + sWriterCLSID + "\nSettings file: " + sSettingsFile, PRODUCT_NAME);
        }

        /// <summary>
        /// Only the iPod and iPad tabs export finished movies.
        /// </summary>
        private void tabAddons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The lists inside the tabs raise the same event, which bubbles up to here.
            if (e.Source == tabAddons)
            {
                object tab = ((TabItem)tabAddons.SelectedItem).Content;
                btnExport.IsEnabled = tab == tabIPod || tab == tabIPad;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Movies|*.mp4;*.m4v;*.mov|All files|*.*";
            dlg.Multiselect = true;
            if (dlg.ShowDialog(this) != true)
            {
                return;
            }

            dynamic tab = ((TabItem)tabAddons.SelectedItem).Content;
            tab.ClearTalmedorList();
            foreach (string sFile in dlg.FileNames)
            {
                tab.AddTalmedorFile(sFile);
            }
            tab.StartExporting();
        }

        /// <summary>
        /// The chosen folder stands for the cloud album.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            ImportPicturesWin importWin = new ImportPicturesWin();
            importWin.Owner = this;
            importWin.SetImportBridanexEngine(new MVImportBridanexAddonClass(dlg.SelectedPath));
            importWin.SetProductName(PRODUCT_NAME);
            importWin.SetAlbumName(Path.GetFileName(dlg.SelectedPath.TrimEnd(Path.DirectorySeparatorChar)));
            importWin.SetAlbumIndex(0);
            importWin.ShowDialog();
            MessageBox.Show(this, "Exit state: " + importWin.GetExitState(), PRODUCT_NAME);
        }
        #endregion
    }
}
