/*
 * Turns a press-and-hold on the test shot button into view-model calls, with visual feedback. The
 * pointer press and release handlers swap the button background, animate it back over the view
 * model's delay, and then notify the view model. They are registered so they run even for events
 * the button has already handled. A separate timer path, started by ButtonDown and stopped by
 * ButtonUp, steps a progress bar on the UI thread and sets the view model's Fired flag once the
 * bar reaches 100. Init supplies the view model as DataContext, and the pointer handlers return
 * early while it is null.
 */
using System;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Input;
using Avalonia.Threading;
using Protect.DesktopUI.ViewModels.Components;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;

namespace Protect.DesktopUI.Views.Components
{
    public partial class TestShotButtonView : UserControl
    {
        #pragma warning disable IDE1006, CS0108, CS0114 // IDE1006 is suppressed to allow hiding.
        #nullable disable warnings
        private IBrush originalTestShotButtonBackground;
        private readonly SolidColorBrush buttonHoldColor;

        public TestShotButtonView()
        {
            InitializeComponent();

            Button button = this.FindControl<Button>("TestShotButton");
            // The final true makes this handler run even when the event is already marked handled,
            // as a Button's own press handling can do.
            button.AddHandler(PointerPressedEvent, TestButtonPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble, true);
            button.AddHandler(PointerReleasedEvent, TestButtonReleased, RoutingStrategies.Direct | RoutingStrategies.Bubble, true);
            buttonHoldColor = new SolidColorBrush(Color.FromRgb(0,0,0), 1.0);

            _pbTimer = this.FindControl<ProgressBar>("PbTimer");
            _pbTimer.Value = 0.0;

            // The timer starts disabled. At one progress step per 80 ms tick, filling from 0 to
            // 100 and then firing takes 101 ticks, roughly 8 seconds.
            _timer = new Timer { Interval = 80, AutoReset = true, Enabled = false };
            _timer.Elapsed += TimerOnElapsed;
        }

        private ProgressBar _pbTimer;

        private Timer _timer;

        public void Init(ITestShotButtonViewModel viewModel)
        {
            DataContext = viewModel;
        }

        public void ButtonDown(object sender, RoutedEventArgs routedEventArgs)
        {
            _pbTimer.IsVisible = true;

            // The interval is set back to 80 because ButtonUp leaves it at 1.
            _timer.Interval = 80;
            _timer.Start();
        }

        public void ButtonUp(object? sender, RoutedEventArgs routedEventArgs)
        {
            _timer.Stop();
            _timer.Interval = 1;
            // A later hold starts the progress from the beginning.
            _pbTimer.Value = 0;
        }

        private void TimerOnElapsed(object? sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Elapsed is raised on a thread-pool thread, so access to the progress bar and
            // DataContext is posted to the UI thread.
            Dispatcher.UIThread.Post(() =>
            {
                // The tick after the bar reaches 100 stops the timer, sets Fired, and resets and
                // hides the bar for the next hold.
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

        private void TestButtonPressed(object sender, PointerPressedEventArgs e)
        {
            if (DataContext == null)
            {
                return;
            }

            // This casts to the concrete class, so a DataContext that implements only the
            // interface throws here.
            TestShotButtonViewModel viewModel = (TestShotButtonViewModel) DataContext;

            Button testButton = this.FindControl<Button>("TestShotButton");

            // Maintain the default button background and the retain it at the end of the animation
            originalTestShotButtonBackground = testButton.Background;

            // Apply customized background for holding it where the gradient is clickable
            if (buttonHoldColor != null)
            {
                testButton.Background = buttonHoldColor;
            }

            // Apply animation to portray the gradient starting from Left to Right. 
            testButton.Transitions ??= new Transitions();
            // A new transition is added on every press, and release clears them so they do not
            // pile up.
            testButton.Transitions?.Add(new BrushTransition
            {
                Easing = new LinearEasing(),
                Property = Button.BackgroundProperty,
                Duration = TimeSpan.FromSeconds(viewModel.TestShotTimeDelay)
            });

            // Restoring the saved brush while the transition is attached animates from the hold
            // colour back to the original over TestShotTimeDelay seconds.
            testButton.Background = originalTestShotButtonBackground;

            viewModel.TestShotButtonPressed();
        }

        private void TestButtonReleased(object sender, PointerReleasedEventArgs e)
        {
            if (DataContext == null)
            {
                return;
            }

            Button btn = this.FindControl<Button>("TestShotButton");
            // Remover support for animation and remove customized background set for button hold operation
            btn.Transitions?.Clear();
            // Because the transitions are cleared first, this restore is instant and cuts short
            // any unfinished fade.
            btn.Background = originalTestShotButtonBackground;

            TestShotButtonViewModel viewModel = (TestShotButtonViewModel) DataContext;

            // Call the TestShotButtonReleased
            viewModel.TestShotButtonReleased();
        }
        #pragma warning restore IDE1006, CS0108, CS0114
        #nullable restore warnings

        /// <summary>
        /// Passing false skips loading the XAML but still looks up TestShotButton by name.
        /// </summary>
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }
            TestShotButton = this.FindControl<Button>("TestShotButton");
        }

        #nullable disable
        internal Button TestShotButton;

        #pragma warning restore IDE1006, CS0108, CS0114
    }
}
