/*
 * Guide instruction view that only loads its XAML layout when constructed, with all content
 * defined in that markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.GuideViews.GuideInstructions;

public class CeilingMountInstructionsView : UserControl
{
	public CeilingMountInstructionsView()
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
