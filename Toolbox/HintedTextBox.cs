using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Toolbox
{
    /// <summary>
    /// A TextBox that shows Hint in grey while it is empty. The hint is painted as the
    /// background, so Text stays empty until the user types.
    /// </summary>
    public class HintedTextBox : TextBox
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.Register(
            "Hint", typeof(string), typeof(HintedTextBox), new PropertyMetadata(string.Empty, OnHintChanged));

        private TextBlock m_hintBlock = new TextBlock();
        private VisualBrush m_hintBrush;

        public HintedTextBox()
        {
            m_hintBlock.Foreground = Brushes.Gray;
            m_hintBlock.Margin = new Thickness(3, 0, 0, 0);
            m_hintBrush = new VisualBrush(m_hintBlock);
            m_hintBrush.Stretch = Stretch.None;
            m_hintBrush.AlignmentX = AlignmentX.Left;
            m_hintBrush.AlignmentY = AlignmentY.Center;
            UpdateHint();
        }

        public string Hint
        {
            get { return (string)GetValue(HintProperty); }
            set { SetValue(HintProperty, value); }
        }

        private static void OnHintChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HintedTextBox textBox = (HintedTextBox)d;
            textBox.m_hintBlock.Text = (string)e.NewValue;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            UpdateHint();
        }

        /// <summary>
        /// While empty the box is painted with the hint; otherwise it gets its styled background
        /// back.
        /// </summary>
        private void UpdateHint()
        {
            if (string.IsNullOrEmpty(Text))
            {
                Background = m_hintBrush;
            }
            else
            {
                ClearValue(BackgroundProperty);
            }
        }
    }
}
