using System;
using System.Windows.Controls;

namespace PellaRen
{
    /// <summary>
    /// A settings tab of the main window: it works on the application that its DataContext holds.
    /// </summary>
    public class BaseTabControl : UserControl
    {
        protected ApplicationInfo _appInfo;

        protected IntPtr _pGfxClient;

        public BaseTabControl()
        {
            this.DataContextChanged += (sender, e) => _appInfo = e.NewValue as ApplicationInfo;
        }

        public void SetGfxClient(IntPtr pGfxClient)
        {
            _pGfxClient = pGfxClient;
        }
    }
}
