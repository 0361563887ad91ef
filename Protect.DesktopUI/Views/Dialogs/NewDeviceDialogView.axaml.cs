/*
 * Dialog view that shows one status message in its MessageText block and clears that message when
 * the bound view model raises its installation-start event. The constructor loads the XAML, hooks
 * data-context changes, and then looks up the text block. Each later data context that implements
 * the view-model interface gets the installation handler attached.
 */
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
		// The lookup must follow the XAML load, because the named control only exists after that.
		_textBlock = this.FindControl<TextBlock>("MessageText")!;
	}

	private TextBlock _textBlock;

	private void DataContextChangedHandler(object? sender, EventArgs e)
	{
		if (DataContext is not INewDeviceDialogViewModel viewModel)
			return;

		viewModel.StartInstallationEvent += StartInstallationEventHandler;
	}

	public void Init(object viewModel)
	{
		DataContext = viewModel;
	}

	public void Write(string? message, IBrush? color)
	{
		_textBlock.Foreground = color;
		_textBlock.Text = message;
	}

	public void OnTextChanged(object? sender, EventArgs e)
	{
		// Does nothing if the text block has no ScrollViewer ancestor.
		_textBlock.FindAncestorOfType<ScrollViewer>()?.ScrollToEnd();
	}

	/// <summary>
	/// The view model raises this with itself as sender, so a Button is disabled only when one is given.
	/// </summary>
	private void StartInstallationEventHandler(object? sender, EventArgs args)
	{
		if (sender is Button button) button.IsEnabled = false;
		_textBlock.Text = "";
	}

	public void InitializeComponent(bool loadXaml = true)
	{
		if (loadXaml)
		{
			AvaloniaXamlLoader.Load(this);
		}
	}
}
