/*
 * Implements a press-and-hold test shot button. Pressing starts a one-shot delay timer and
 * releasing stops it, so only a hold of TestShotTimeDelay seconds reaches StartTestShot. A second
 * one-shot timer then calls StopTestShot TestShotTimeInterval seconds later, whether or not the
 * button is still held. Both timers raise Elapsed on thread-pool threads, and device errors are
 * logged rather than thrown.
 */
using Avalonia.Input;
using Microsoft.Extensions.Logging;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.Infrastructure.Helpers;
using ReactiveUI;
using System;
using System.Reactive;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Protect.DesktopUI.ViewModels.Components
{
    public class TestShotButtonViewModel : ViewModelBase, ITestShotButtonViewModel
    {
        private readonly IDeviceManager deviceManager;
        private readonly ILogger<BottomBarViewModel> logger;

        private const int TestShotTimeInterval = 10;

        private readonly Timer delayTimer = new Timer();
        private readonly Timer stopTestShotTimer = new Timer();
        public TestShotButtonViewModel(IDeviceManager deviceManager, ILogger<BottomBarViewModel> logger)
        {
            this.deviceManager = deviceManager;
            this.logger = logger;

            Initialize();
        }

        private void Initialize()
        {
            // Ten seconds gives an interval of 10000 ms, and AutoReset false makes the timer fire
            // once per Start.
            stopTestShotTimer.Interval = TimeSpan.FromSeconds(TestShotTimeInterval).TotalMilliseconds;
            stopTestShotTimer.AutoReset = false;
            stopTestShotTimer.Elapsed += (_, _) =>
            {
                try
                {
                    deviceManager.StopTestShot();
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Error happened while stopping test shot.");
                }
            };

            delayTimer.AutoReset = false;
            delayTimer.Interval = TimeSpan.FromSeconds(TestShotTimeDelay).TotalMilliseconds;
            delayTimer.Elapsed += (_, _) =>
            {
                try
                {
                    deviceManager.StartTestShot();
                    Fired = true;
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Error happened while starting test shot.");
                }

                // This runs even when StartTestShot threw, so a stop is still sent ten seconds
                // later.
                stopTestShotTimer.Start();
            };
        }

        public bool Fired { get; set; }

        public int TestShotTimeDelay => 1;

        public void TestShotButtonPressed()
        {
            delayTimer.Start();
        }

        /// <summary>
        /// The localized text receives the run time as {0} and the hold delay as {1}, here 10 and
        /// 1.
        /// </summary>
        public string TestButtonToolTip => string.Format(Localizer.Instance["TestButtonToolTip"], TestShotTimeInterval, TestShotTimeDelay);

        public void TestShotButtonReleased()
        {
            // Releasing before the delay elapses cancels the shot. After the shot has started,
            // this has no effect on it.
            delayTimer.Stop();
        }
    }
}
