/*
 * Dialog view that loads its XAML layout when constructed and, through Init, takes a view model as
 * its data context for bindings.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels.Dialogs;

namespace Protect.DesktopUI.Views.Dialogs;

public partial class DefaultInformationDialogView : UserControl
{
	public DefaultInformationDialogView()
	{
		InitializeComponent(true);
	}

	public void Init(IDefaultInformationDialogViewModel viewModel)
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
