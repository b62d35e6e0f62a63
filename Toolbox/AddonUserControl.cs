using System;
using System.Windows.Controls;

namespace Toolbox
{
    /// <summary>
    /// Base of the export tabs and of the add-on controls that they load. An add-on raises
    /// SettingsUpdated, with itself as sender, when the user changes one of its settings.
    /// </summary>
    public class AddonUserControl : UserControl
    {
        public event EventHandler SettingsUpdated;

        protected void OnSettingsUpdated()
        {
            EventHandler handler = SettingsUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
