using System.Timers;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Protect.DesktopUI.ViewModels.Components;

namespace Protect.DesktopUI.Views.Components;

public partial class TestShotButtonView : UserControl
{
    private ProgressBar _pbTimer;

    /// <summary>
    /// System.Timers fires on a pool thread, so each tick is posted to the UI thread.
    /// </summary>
    private Timer _timer;
    public TestShotButtonView()
    {
        InitializeComponent();
        _pbTimer = this.FindControl<ProgressBar>("PbTimer");
        _pbTimer.Value = 0.0;

        _timer = new Timer { Interval = 80, AutoReset = true, Enabled = false };
        _timer.Elapsed += TimerOnElapsed;
    }
    
    public void Init(ITestShotButtonViewModel viewModel)
    {
        DataContext = viewModel;
    }

    public void ButtonDown(object sender, RoutedEventArgs routedEventArgs)
    {
        _pbTimer.IsVisible = true;

        // At 80 ms per step, 100 steps take about 8 seconds of holding.
        _timer.Interval = 80;
        _timer.Start();
    }

    public void ButtonUp(object? sender, RoutedEventArgs routedEventArgs)
    {
        _timer.Stop();
        // This only matters while stopped, since ButtonDown sets 80 before every start.
        _timer.Interval = 1;
    }

    private void TimerOnElapsed(object? sender, ElapsedEventArgs elapsedEventArgs)
    {
        Dispatcher.UIThread.Post(() =>
        {
            // At 100 the shot counts as fired and the bar resets and hides.
            if (_pbTimer.Value >= 100)
            {
                _timer.Stop();

                if (DataContext is ITestShotButtonViewModel viewModel)
                {
                    viewModel.Fired = true;
                }

                _pbTimer.Value = 0;
                _pbTimer.IsVisible = false;
            }
            else
            {
                _pbTimer.Value = ++_pbTimer.Value;
            }
        });
    }
}
