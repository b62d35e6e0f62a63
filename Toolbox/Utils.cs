using System.Windows;
using System.Windows.Media;

namespace Toolbox
{
    public static class Utils
    {
        /// <summary>
        /// The device DPI of the visual, (96, 96) at 100 %. A visual that is not shown yet has no
        /// device, and gets (96, 96).
        /// </summary>
        public static Point GetDPI(Visual visual)
        {
            PresentationSource source = PresentationSource.FromVisual(visual);
            if (source != null && source.CompositionTarget != null)
            {
                Matrix toDevice = source.CompositionTarget.TransformToDevice;
                return new Point(96.0 * toDevice.M11, 96.0 * toDevice.M22);
            }
            return new Point(96.0, 96.0);
        }
    }
}
