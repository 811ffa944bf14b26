// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the handset's soft keyboard. The desktop
// has its own keyboard, so this only keeps Enabled and tells of its changes.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        private bool enabled;

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value)
                    return;
                enabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }
    }
}
