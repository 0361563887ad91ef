/*
 * Hosts the mandatory-shot configuration step of the PC installation guide by exposing an injected
 * IMandatoryShotConfigViewModel for the view to bind to. It holds no device state or event
 * handlers of its own.
 */
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using System.Reactive.Linq;
using ReactiveUI;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.Architecture.Models;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.Extensions;
using Protect.Infrastructure.Commands;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
    public class PcGuideMandatoryShotViewModel : StepperViewModel, IPcGuideMandatoryShotViewModel
    {
        #region Properties

        /// <summary>
        /// Set once in the constructor and never replaced, so bindings to it stay valid for this
        /// instance's lifetime.
        /// </summary>
        public IMandatoryShotConfigViewModel MandatoryShotConfigViewModel { get; }

        #endregion

        #region constructor

        public PcGuideMandatoryShotViewModel(IMandatoryShotConfigViewModel mandatoryShotConfigViewModel)
        {
            MandatoryShotConfigViewModel = mandatoryShotConfigViewModel;
        }

        #endregion
    }
}
