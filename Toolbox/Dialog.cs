using System;
using System.Windows;
using Microsoft.Win32;

namespace Toolbox
{
    /// <summary>
    /// Base window of the parts' dialogs. While the dialog is open it raises SystemSuspending and
    /// SystemResuming on its own dispatcher when the system suspends and resumes.
    /// </summary>
    public class Dialog : Window
    {
        #region Routed events

        public static readonly RoutedEvent SystemSuspendingEvent = EventManager.RegisterRoutedEvent(
            "SystemSuspending", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Dialog));

        public static readonly RoutedEvent SystemResumingEvent = EventManager.RegisterRoutedEvent(
            "SystemResuming", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Dialog));

        public event RoutedEventHandler SystemSuspending
        {
            add { AddHandler(SystemSuspendingEvent, value); }
            remove { RemoveHandler(SystemSuspendingEvent, value); }
        }

        public event RoutedEventHandler SystemResuming
        {
            add { AddHandler(SystemResumingEvent, value); }
            remove { RemoveHandler(SystemResumingEvent, value); }
        }

        #endregion

        #region Power Management

        /// <summary>
        /// Hooked once the window has a handle, so a dialog that is never shown holds no
        /// reference in the static SystemEvents.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        protected override void OnClosed(EventArgs e)
        {
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            base.OnClosed(e);
        }

        /// <summary>
        /// SystemEvents may raise this on its own thread. Invoke waits for the handlers, so they
        /// have run before the system goes to sleep.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            RoutedEvent routedEvent;
            if (e.Mode == PowerModes.Suspend)
            {
                routedEvent = SystemSuspendingEvent;
            }
            else if (e.Mode == PowerModes.Resume)
            {
                routedEvent = SystemResumingEvent;
            }
            else
            {
                return;
            }

            Dispatcher.Invoke(new Action(delegate()
            {
                RaiseEvent(new RoutedEventArgs(routedEvent, this));
            }));
        }

        #endregion
    }
}
