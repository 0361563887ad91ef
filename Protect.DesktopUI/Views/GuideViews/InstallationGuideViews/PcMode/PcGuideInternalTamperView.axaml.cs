/*
 * Installation guide step view that only loads its XAML layout when constructed, with all content
 * defined in markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.GuideViews.InstallationGuideViews.PcMode;

public class PcGuideInternalTamperView : UserControl
{
	public PcGuideInternalTamperView()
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
