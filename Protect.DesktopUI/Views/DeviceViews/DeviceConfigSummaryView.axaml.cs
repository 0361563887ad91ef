/*
 * Loads its XAML and passes tab selections on to the view model: the DataContext is cached
 * whenever it changes, and the selection handler reads that cached value.
 */
using System;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.Enums;

namespace Protect.DesktopUI.Views.DeviceViews;

public class DeviceConfigSummaryView : UserControl
{
    private DeviceConfigSummaryViewModel? viewModel;

    public DeviceConfigSummaryView()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// A DataContext of another type, or none, sets viewModel to null, so tab changes are then
    /// ignored.
    /// </summary>
    protected override void OnDataContextChanged(EventArgs e)
    {
        viewModel = DataContext as DeviceConfigSummaryViewModel;
        base.OnDataContextChanged(e);
    }

    private void SelectingItemsControl_OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Only a single newly added TabItem whose Tag holds a DipSwitchView is passed on;
        // deselections, multi-item changes and tabs with other tags are ignored.
        if (e.AddedItems.Count is 1 && e.AddedItems[0] is TabItem tabItem && tabItem.Tag is DipSwitchView view)
        {
            viewModel?.ViewChanged(view);
        }
    }

    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml is true)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
