using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.VisualTree;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.Dialogs;

namespace Protect.DesktopUI.Views.Dialogs;

public partial class NewDeviceDialogView : UserControl
{
	public NewDeviceDialogView()
	{
		InitializeComponent(true);
		DataContextChanged += DataContextChangedHandler;
		// The markup's root content must be a TextBlock, or this cast throws.
		_textBlock = (TextBlock)Content;
	}

	private TextBlock _textBlock;

	private void DataContextChangedHandler(object? sender, EventArgs e)
	{
		if (DataContext is not INewDeviceDialogViewModel viewModel)
			return;

		viewModel.StartInstallationEvent += StartInstallationEventHandler;
	}

	/// <summary>
	/// Any object is accepted, but only an INewDeviceDialogViewModel gets the event hookup.
	/// </summary>
	public void Init(object viewModel)
	{
		DataContext = viewModel;
	}

	/// <summary>
	/// Replaces the whole text and colour rather than appending.
	/// </summary>
	public void Write(string? message, IBrush? color)
	{
		_textBlock.Foreground = color;
		_textBlock.Text = message;
	}

	public void OnTextChanged(object? sender, EventArgs e)
	{
		// With no ScrollViewer ancestor nothing scrolls, and no error is raised.
		_textBlock.FindAncestorOfType<ScrollViewer>()?.ScrollToEnd();
	}

	/// <summary>
	/// The sender must be the Button, because the cast throws on anything else.
	/// </summary>
	private void StartInstallationEventHandler(object? sender, EventArgs args)
	{
		((Button)sender)!.IsEnabled = false;
		_textBlock.Text = "";
	}

	/// <summary>
	/// False skips the XAML load, leaving no markup content.
	/// </summary>
	public void InitializeComponent(bool loadXaml = true)
	{
		if (loadXaml)
		{
			AvaloniaXamlLoader.Load(this);
		}
	}
}
