/*
 * Holds an outer inspection step with one nullable yes/no answer about a blocked nozzle and a
 * comment. Reset clears both to null and raises notifications for the properties of the runtime
 * type.
 */
using System;
using Material.Icons;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.ServiceGuideViewModels
{
    public class ServiceGuideOuterInspectionViewModel : StepperViewModel, IServiceGuideOuterInspectionViewModel
    {
        private YesNoOption? nozzleBlocked;
        
        public YesNoOption? NozzleBlocked
        {
            get => nozzleBlocked;
            set => this.RaiseAndSetIfChanged(ref nozzleBlocked, value);
        }
        
        public string Comment { get; set; }
        
        /// <summary>
        /// Generated once per instance from a new GUID, so separate instances never get equal
        /// values.
        /// </summary>
        public string NozzleBlockedGroupName { get; } = Guid.NewGuid().ToString();
        
        public void Reset()
        {
            NozzleBlocked = null;
            Comment = null;
            this.RaiseAllProperties(GetType());
        }
    }
}
