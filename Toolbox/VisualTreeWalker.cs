using System.Windows;
using System.Windows.Media;

namespace Toolbox
{
    public static class VisualTreeWalker
    {
        /// <summary>
        /// The nearest visual ancestor of type T, starting above the element itself, or null.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
