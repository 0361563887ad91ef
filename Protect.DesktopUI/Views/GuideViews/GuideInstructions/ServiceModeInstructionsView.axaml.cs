/*
 * Guide instruction view that only loads its XAML layout when constructed, so everything it shows,
 * including any images, is defined in that markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace Protect.DesktopUI.Views.GuideViews.GuideInstructions;

public class ServiceModeInstructionsView : UserControl
{
	public ServiceModeInstructionsView()
	{
		InitializeComponent(true);
	}

	public void InitializeComponent(bool loadXaml = true)
	{
		if (loadXaml)
		{
			AvaloniaXamlLoader.Load(this);
		}
	}
}
