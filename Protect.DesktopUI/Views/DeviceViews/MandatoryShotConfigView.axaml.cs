using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.DeviceViews
{
    /// <summary>
    /// Interaction logic for MandatoryShotConfigView.axaml
    /// </summary>
    public class MandatoryShotConfigView : UserControl
    {
        public MandatoryShotConfigView()
        {
            InitializeComponent();
        }
        #pragma warning disable IDE1006, CS0108, CS0114 // IDE1006 suppressed to allow hiding.
        /// <summary>
        /// The constructor's parameterless call binds to this overload rather than the
        /// optional-parameter one, so it hands on to that one, which also finds the named controls.
        /// </summary>
        void InitializeComponent()
        {
            InitializeComponent(loadXaml: true);
        }

        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }
            TriggerInputItemsRepeater = this.FindControl<ItemsControl>("TriggerInputItemsRepeater");
        }

        #nullable disable
        internal ItemsControl TriggerInputItemsRepeater;

        #pragma warning restore IDE1006, CS0108, CS0114
    }
}
