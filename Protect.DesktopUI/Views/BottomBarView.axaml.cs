/*
 * Unlocks diagnostics through a hidden gesture: five presses on one button while holding Ctrl and
 * Alt, within four seconds, call the bound view model's unlock request. Two fields track the
 * current run of presses, and any press without both modifiers clears them.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Protect.DesktopUI.ViewModels;
using System;

namespace Protect.DesktopUI.Views
{
	public class BottomBarView : UserControl
	{
		private int diagnosticsUnlockClickCount;
		private DateTime diagnosticsUnlockStartedAt = DateTime.MinValue;

		public BottomBarView()
		{
			InitializeComponent();

			// Passing true lets the handler run even after the button has marked the press as
			// handled.
			this.FindControl<Button>("DiagnosticsUnlockButton")?.AddHandler(
				PointerPressedEvent,
				DiagnosticsUnlockButtonPressed,
				RoutingStrategies.Bubble,
				true);
		}

		private void DiagnosticsUnlockButtonPressed(object? sender, PointerPressedEventArgs e)
		{
			bool hasRequiredModifiers = e.KeyModifiers.HasFlag(KeyModifiers.Control)
				&& e.KeyModifiers.HasFlag(KeyModifiers.Alt);

			if(!hasRequiredModifiers)
			{
				diagnosticsUnlockClickCount = 0;
				diagnosticsUnlockStartedAt = DateTime.MinValue;

				return;
			}

			var now = DateTime.UtcNow;

			// Starting from MinValue, the first press always opens a new window; presses at 0, 1,
			// 2 and then 5 seconds restart the count at 1.
			if((now - diagnosticsUnlockStartedAt).TotalSeconds > 4)
			{
				diagnosticsUnlockStartedAt = now;
				diagnosticsUnlockClickCount = 0;
			}

			diagnosticsUnlockClickCount++;

			if(diagnosticsUnlockClickCount < 5)
			{
				return;
			}

			// Resetting before the request means a further unlock needs five fresh presses.
			diagnosticsUnlockClickCount = 0;
			diagnosticsUnlockStartedAt = DateTime.MinValue;

			(DataContext as IBottomBarViewModel)?.RequestDiagnosticsUnlock();
		}

		private void InitializeComponent()
		{
			AvaloniaXamlLoader.Load(this);
		}
	}
}
