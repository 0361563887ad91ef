/*
 * Dialog view that loads its XAML layout when constructed and, through Init, takes an error view
 * model as its data context.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels.Dialogs;

namespace Protect.DesktopUI.Views.Dialogs;

public partial class DeviceErrorDialogView : UserControl
{
	public DeviceErrorDialogView()
	{
		InitializeComponent(true);
	}

	public void Init(IDeviceErrorDialogViewModel viewModel)
	{
		DataContext = viewModel;
	}

	public void InitializeComponent(bool loadXaml = true)
	{
		if (loadXaml)
		{
			AvaloniaXamlLoader.Load(this);
		}
	}
}
