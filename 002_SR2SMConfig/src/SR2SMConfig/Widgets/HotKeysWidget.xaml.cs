/*
 * Hotkeys tab control that passes its DataContext, cast to ApplicationInfo, to each of its seven
 * key editors whenever the DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;
using PellaRen.Common;

namespace PellaRen
{
	public partial class HotkeysSettingsControl : BaseTabControl
	{
        public HotkeysSettingsControl()
		{
			this.InitializeComponent();
            // Subscribed in the constructor, so every DataContext set by MainWindow.UpdateControls
            // reaches the editors.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(HotkeysSettingsControl_DataContextChanged);
        }

        void HotkeysSettingsControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext, which MainWindow sets before rebinding, passes null to each
            // editor.
            this.HideShowKey.ApplicationInfo = (ApplicationInfo)DataContext;
            this.SwitchEnhancerKey.ApplicationInfo = (ApplicationInfo)DataContext;
            this.ActivateAudiodFilteringKey.ApplicationInfo = (ApplicationInfo)DataContext;
            this.IncreaseOpacityKey.ApplicationInfo = (ApplicationInfo)DataContext;
            this.DecreaseOpacityKey.ApplicationInfo = (ApplicationInfo)DataContext;
            this.SwitchRadarPositionKey.ApplicationInfo = (ApplicationInfo)DataContext;
            this.SwitchRadarSizeKey.ApplicationInfo = (ApplicationInfo)DataContext;
        }
    }
}
