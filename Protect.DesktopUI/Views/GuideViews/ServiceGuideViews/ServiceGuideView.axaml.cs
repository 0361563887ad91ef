/*
 * Guide view that loads its XAML and moves its scroll viewer whenever the vertical extent change
 * differs from the one in the previous scroll event.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Protect.DesktopUI.Views.GuideViews.ServiceGuideViews;

public class ServiceGuideView : UserControl
{
	private Vector? previousExtentDelta;

	public ServiceGuideView()
	{
		InitializeComponent();
	}

	private void ScrollViewer_OnScrollChanged(object? sender, ScrollChangedEventArgs e)
	{
		if (sender is not ScrollViewer sv)
		{
			return;
		}

		// The first event only records the delta. For example, deltas of 0 and then 40 with a
		// Bounds.Center.Y of 300 set the offset's Y to 200 and keep its X.
		if (previousExtentDelta.HasValue && e.ExtentDelta.Y != previousExtentDelta.Value.Y)
		{
			sv.Offset = new Vector(sv.Offset.X, sv.Bounds.Center.Y - 100);
		}

		previousExtentDelta = e.ExtentDelta;
	}

	public void InitializeComponent(bool loadXaml = true)
	{
		if (loadXaml)
		{
			AvaloniaXamlLoader.Load(this);
		}
	}
}
