/*
 * Lays out a progress dialog's content in code, stacking a wrapping label, a 0-to-1 bar and a
 * Cancel button. The owner updates the label and bar as work advances and polls IsCancelled; the
 * button itself stops nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Toolbox
{
    /// <summary>
    /// Content of a progress dialog: a label, a progress bar from 0 to 1 and a Cancel button. The
    /// button only sets IsCancelled; the owner polls it and closes the dialog itself.
    /// </summary>
    public class BlockingProgressBar : UserControl
    {
        private TextBlock m_label = new TextBlock();
        private ProgressBar m_progressBar = new ProgressBar();
        private Button m_btnCancel = new Button();
        /// <summary>
        /// Set only by the Cancel button and never cleared, so an instance stays cancelled once
        /// pressed.
        /// </summary>
        private bool m_bCancelled;

        public BlockingProgressBar()
        {
            m_label.Margin = new Thickness(0, 0, 0, 8);
            m_label.TextWrapping = TextWrapping.Wrap;
            // Equal to the bar's width, so a long label wraps instead of widening the dialog.
            m_label.MaxWidth = 360;

            m_progressBar.Minimum = 0;
            // Callers pass a fraction, not a percent: 0.25 fills a quarter of the bar, and
            // ProgressBar clamps values outside 0 to 1.
            m_progressBar.Maximum = 1;
            m_progressBar.Width = 360;
            m_progressBar.Height = 18;

            m_btnCancel.Content = "Cancel";
            m_btnCancel.MinWidth = 75;
            m_btnCancel.Margin = new Thickness(0, 10, 0, 0);
            m_btnCancel.HorizontalAlignment = HorizontalAlignment.Right;
            m_btnCancel.Click += new RoutedEventHandler(btnCancel_Click);

            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(12);
            panel.Children.Add(m_label);
            panel.Children.Add(m_progressBar);
            panel.Children.Add(m_btnCancel);
            Content = panel;
        }

        public bool IsCancelled
        {
            get { return m_bCancelled; }
        }

        public void SetProgressLabel(string sLabel)
        {
            m_label.Text = sLabel;
        }

        public void SetProgressBarValue(double value)
        {
            m_progressBar.Value = value;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            m_bCancelled = true;
        }
    }
}
