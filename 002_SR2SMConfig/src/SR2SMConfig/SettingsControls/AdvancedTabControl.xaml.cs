using System;

namespace PellaRen
{
    /// <summary>
    /// Chooses the application's enhancer, the one that the NextEnhancer and ToggleAudioEnhancer hotkeys act on.
    /// </summary>
    public partial class AdvancedTabControl : BaseTabControl
    {
        public AdvancedTabControl()
        {
            InitializeComponent();
            // Every EnhancerType value is offered, ordered by numeric value.
            this.EnhancerComboBox.ItemsSource = Enum.GetValues(typeof(EnhancerType));
        }
    }
}
