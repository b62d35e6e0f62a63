/*
 * Builds a modal message box. A mode value decides which buttons are visible, an optional owner
 * decides where it is placed, and the bordered style restyles its frame from application
 * resources. Callers read closedState after ShowDialog to learn which button closed it.
 */
using System.Windows;
using System.Windows.Controls;
using Toolbox;

namespace AppListener
{
    public partial class MsgBox : Dialog
    {
        public enum MSGBOX_MODE
        {
            IDOK,
            IDCANCEL,
            IDOKCANCEL,
        };

        public enum MSGBOX_STYLE
        {
            PLAIN,
            BORDERED
        };

        /// <summary>
        /// Starts as IDCANCEL, so closing the window any way other than OK reports cancel.
        /// </summary>
        public MSGBOX_MODE closedState = MSGBOX_MODE.IDCANCEL;

        public MsgBox(string sMessage, string sTitle, MSGBOX_MODE nMode, MSGBOX_STYLE nType, Window owner)
            : base()
        {
            InitializeComponent();

            lblMessageBoxText.Text = sMessage;
            // IDOK shows only OK, IDCANCEL only Cancel, and IDOKCANCEL leaves both.
            if (MSGBOX_MODE.IDOK == nMode)
            {
                btnCancel.Visibility = Visibility.Collapsed;
            }
            else if (MSGBOX_MODE.IDCANCEL == nMode)
            {
                btnOK.Visibility = Visibility.Collapsed;
            }

            if (!string.IsNullOrEmpty(sTitle))
            {
                Title = sTitle;
            }
            if(owner != null)
            {
                this.Owner = owner;
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            else
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }

            if (MSGBOX_STYLE.BORDERED == nType)
            {
                // Styling applies only if the template defines a border named bdrMessage.
                Border border = (Border)FindName("bdrMessage");
                if (border != null)
                {
                    border.BorderBrush = (System.Windows.Media.Brush)Application.Current.Resources["CommonBorderBrush"];
                    // The resource is checked first because unboxing a missing entry into the
                    // Thickness struct would throw; without it a 5-unit border is used.
                    if (Application.Current.TryFindResource("DialogMainPanelBorderThickness") != null)
                        border.BorderThickness = (Thickness)Application.Current.Resources["DialogMainPanelBorderThickness"];
                    else
                        border.BorderThickness = new Thickness(5, 5, 5, 5);
                    border.CornerRadius = new CornerRadius(8, 8, 8, 8);
                    border.Background = (System.Windows.Media.Brush)Application.Current.Resources["CommonContentBackgroundBrush"];
                }
            }
        }

        /// <summary>
        /// Labels can be replaced after construction and before ShowDialog, as UploadLog does for
        /// its completion box.
        /// </summary>
        public void SetOKText(string sText)
        {
            btnOK.Content = sText;
        }

        public void SetCancelText(string sText)
        {
            btnCancel.Content = sText;
        }

        private void btnOK_Click(object sender, RoutedEventArgs args)
        {
            closedState = MSGBOX_MODE.IDOK;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs args)
        {
            closedState = MSGBOX_MODE.IDCANCEL;
            Close();
        }
    }
}
