/*
 * Builds the optional-shot step of the PC installation guide from injected
 * IOptionalShotConfigViewModel instances. The first two are kept as named properties, and each is
 * wrapped in an OptionalShotItemTemplate inside OptionalShots, the collection the view lists.
 */
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using System.Collections.Generic;
using System.Linq;
using ReactiveUI;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.Infrastructure.Commands;
using System.Collections.ObjectModel;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
    public class PcGuideOptionalShotViewModel : StepperViewModel, IPcGuideOptionalShotViewModel
    {

        #region Properties

        /// <summary>
        /// Filled once in the constructor in injection order, index 0 then index 1.
        /// </summary>
        public ObservableCollection<OptionalShotItemTemplate> OptionalShots { get; } = new();

        public IOptionalShotConfigViewModel OptionalShotConfigViewModel1 { get; }
        public IOptionalShotConfigViewModel OptionalShotConfigViewModel2 { get; }  
        public IOptionalShotConfigViewModel OptionalShotConfigViewModel3 { get; }

        #endregion

        #region constructor

        public PcGuideOptionalShotViewModel(IEnumerable<IOptionalShotConfigViewModel>  optionalShotConfigViewModels)
        {
            // Materialised so the sequence is enumerated once; ElementAt throws
            // ArgumentOutOfRangeException when fewer than two items are supplied, and items after
            // the second are ignored.
            var optionalShotConfigViewModelsList = optionalShotConfigViewModels.ToList();
            OptionalShotConfigViewModel1 = optionalShotConfigViewModelsList.ElementAt(0);
            OptionalShotConfigViewModel2 = optionalShotConfigViewModelsList.ElementAt(1);
            OptionalShots.Add(new OptionalShotItemTemplate(OptionalShotConfigViewModel1));
            OptionalShots.Add(new OptionalShotItemTemplate(OptionalShotConfigViewModel2));
        }
        #endregion
    }
}
