/*
 * View whose constructor loads XAML through the private parameterless overload, while the public
 * overload loads it only when its flag is true.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.Dialogs;

public class DiagnosticsUnlockDialogView : UserControl
{
	public DiagnosticsUnlockDialogView()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		AvaloniaXamlLoader.Load(this);
	}

	public void InitializeComponent(bool loadXaml = true)
	{
		if (loadXaml)
		{
			AvaloniaXamlLoader.Load(this);
		}
	}
}
