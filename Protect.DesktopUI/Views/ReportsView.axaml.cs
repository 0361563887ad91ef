/*
 * Shows reports in an embedded web view, with a button that reloads it.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using WebViewControl;

namespace Protect.DesktopUI.Views
{
	public class ReportsView : UserControl
	{
		private readonly WebView webView;

		public ReportsView()
		{
			InitializeComponent();
			webView = this.FindControl<WebView>("WebView");
		}

		private void InitializeComponent()
		{
			AvaloniaXamlLoader.Load(this);
		}

		private void RefreshButton_OnClick(object? sender, RoutedEventArgs e)
		{
			// Reloads the current page but still lets cached resources be used.
			webView.Reload(ignoreCache: false);
		}
	}
}
