/*
 * Collects an e-mail address and an optional note, then uploads a prepared log folder through the
 * log handler shared from App. Clicking Upload validates the address, writes the note into the
 * folder and covers the dialog with a borderless wait window. It then uploads synchronously on the
 * UI thread and reports the outcome in a MsgBox. PopupWaitDialog sets up the overlay and
 * disabling, and CloseWaitDialog undoes them, so the two are called as a pair.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Net.NetworkInformation;
using Toolbox;
using System.Text.RegularExpressions;
using System.IO;
namespace AppListener
{
    public partial class UploadLog : Dialog
    {
        string _sEmail = "";
        string _sFolder = "";
        string _sUploadURL = "";

        private Window waitDialog;

        public UploadLog(string sFolder, string sUploadURL, string sAppName)
            : base()
        {
            InitializeComponent();

            lblInstructions.Content = string.Format(Properties.Resources.UploadInstructions, sAppName);
            _sFolder = sFolder;
            _sUploadURL = sUploadURL;
        }

        private bool isEmail(string inputEmail)
        {
            string strRegEx = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" + @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" + @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            Regex re = new Regex(strRegEx);
            return re.IsMatch(inputEmail);
        }
        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            _sEmail = HintedTxtBoxEmail.Text;

            if (_sEmail == null || _sEmail == "")
            {
               MsgBox msgbox = new MsgBox(Properties.Resources.FillEmailMessage, Properties.Resources.Error,
                    MsgBox.MSGBOX_MODE.IDOK, MsgBox.MSGBOX_STYLE.PLAIN, this);

                msgbox.ShowDialog();

                return;
            }

            if (!isEmail(_sEmail))
            {
                MsgBox msgbox = new MsgBox(Properties.Resources.InvalidAddrMessage, Properties.Resources.Error,
                         MsgBox.MSGBOX_MODE.IDOK, MsgBox.MSGBOX_STYLE.PLAIN, this);

                msgbox.ShowDialog();

                return;
            }

            // The note goes into message.txt inside the folder so it is uploaded with the logs; a
            // write failure is ignored and the upload proceeds without it.
            try
            {
                File.WriteAllText(Path.Combine(_sFolder, "message.txt"), txtContent.Text);
            }
            catch (Exception)
            {
            }

            uint bSuccess = 0;

            // show the wait dialog
            PopupWaitDialog(Properties.Resources.UploadInProgress);

            // The address is appended with "&", so the configured URL must already carry a query
            // string. The call blocks and reports through bSuccess, where 0 means success.
            App._mvLogHandler.UploadFolder(_sFolder, _sUploadURL + @"&email=" + _sEmail, out bSuccess);

            // close the wait dialog
            CloseWaitDialog();

            if (bSuccess == 0)
            {
                // Hidden first so only the completion box is visible; the dialog is closed at the
                // end.
                this.Hide();
                MsgBox msgbox = new MsgBox(Properties.Resources.UploadComplete, Properties.Resources.UploadCompleteWndTitle,
                    MsgBox.MSGBOX_MODE.IDOK, MsgBox.MSGBOX_STYLE.BORDERED, this);

                msgbox.SetOKText(Properties.Resources.BtnClose);
                msgbox.ShowInTaskbar = true;
                msgbox.ShowDialog();
            }
            else if (!NetworkInterface.GetIsNetworkAvailable())
            {
                // With no network available the method returns without closing, so the user can
                // reconnect and press Upload again; any other failure is reported as no server
                // response and the dialog closes.
                MsgBox msgbox = new MsgBox(Properties.Resources.NoInternetConn, Properties.Resources.Error,
                    MsgBox.MSGBOX_MODE.IDOK, MsgBox.MSGBOX_STYLE.PLAIN, this);

                msgbox.ShowDialog();
                return;
            }
            else
            {
                MsgBox msgbox = new MsgBox(Properties.Resources.NoServerResponse, Properties.Resources.Error,
                   MsgBox.MSGBOX_MODE.IDOK, MsgBox.MSGBOX_STYLE.PLAIN, this);

                msgbox.ShowDialog();
            }
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The overlay is sized to gridMainLayout, laid over it at 80% opacity with the message in
        /// a centred rounded box, and shown modelessly so control returns for the upload.
        /// </summary>
        private void PopupWaitDialog(string waitMessage)
        {
            waitDialog = new Window();
            waitDialog.WindowStyle = WindowStyle.None;
            waitDialog.AllowsTransparency = true;

            waitDialog.Width = gridMainLayout.ActualWidth;
            waitDialog.Height = gridMainLayout.ActualHeight;

            waitDialog.Opacity = 0.8;

            Grid background = new Grid();
            Border border = new Border();
            border.Background = (Brush)Application.Current.Resources["CommonContentBackgroundBrush"];
            background.Children.Add(border);
            Border border2 = new Border();
            border2.CornerRadius = new CornerRadius(8);
            border2.Background = (Brush)Application.Current.Resources["CommonContentBackgroundBrush"];
            border2.BorderBrush = (Brush)Application.Current.Resources["CommonBorderBrush"];
            border2.VerticalAlignment = VerticalAlignment.Center;
            border2.HorizontalAlignment = HorizontalAlignment.Center;
            border2.Height = 100;

            TextBlock text = new TextBlock();
            text.Foreground = (Brush)Application.Current.Resources["CommonSelectionForegroundBrush"];
            if (Application.Current.Resources["CommonFontFamily"] != null)
                text.FontFamily = (FontFamily)Application.Current.Resources["CommonFontFamily"];                    
            text.FontSize += 5;
            text.TextWrapping = TextWrapping.Wrap;
            text.Text = waitMessage;
            text.Margin = new Thickness(20);
            border2.Child = text;
            background.Children.Add(border2);
            waitDialog.Content = background;

            // PointToScreen gives device pixels, while Left and Top use 96-per-inch units, so the
            // code divides by DPI/96: at 144 DPI a screen X of 300 becomes Left 200.
            System.Windows.Point screenCoords = gridMainLayout.PointToScreen(new Point(0, 0));
            System.Windows.Point DPIValue = Utils.GetDPI(this);
            double dpiScaleX = DPIValue.X / 96;
            double dpiScaleY = DPIValue.Y / 96;
            waitDialog.Left = (int)Math.Floor(screenCoords.X / dpiScaleX);
            waitDialog.Top = (int)Math.Floor(screenCoords.Y / dpiScaleY);

            // The enclosing Dialog is disabled with a wait cursor if one exists, otherwise this
            // dialog is, which blocks further clicks during the upload.
            Dialog parentDialog = VisualTreeWalker.FindVisualParent<Dialog>(this);
            if (parentDialog != null)
            {
                parentDialog.IsEnabled = false;
                parentDialog.Cursor = Cursors.Wait;
            }
            else
            {
                IsEnabled = false;
                Cursor = Cursors.Wait;
            }

            waitDialog.ShowInTaskbar = false;
            waitDialog.Cursor = Cursors.Wait;

            waitDialog.Show();
        }

        /// <summary>
        /// Re-enables the parent found the same way and, in every case, this dialog, restores arrow
        /// cursors and closes the overlay; waitDialog must already have been created by
        /// PopupWaitDialog.
        /// </summary>
        private void CloseWaitDialog()
        {
            Dialog parentDialog = VisualTreeWalker.FindVisualParent<Dialog>(this);
            if (parentDialog != null)
            {
                parentDialog.IsEnabled = true;
                parentDialog.Cursor = Cursors.Arrow;
            }

            IsEnabled = true;
            Cursor = Cursors.Arrow;
            waitDialog.Cursor = Cursors.Arrow;
            waitDialog.Close();
        }
    }
}
