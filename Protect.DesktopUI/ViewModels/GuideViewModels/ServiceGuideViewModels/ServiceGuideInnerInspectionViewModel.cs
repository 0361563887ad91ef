/*
 * Records the answers of an inner inspection step as five yes/no questions, each with a nullable
 * answer that raises change notification, a free-text comment and a group name for the instance.
 * Reset clears every answer and comment back to null, so the step can be reused from an empty
 * state. It then calls RaiseAllProperties with the runtime type. The group names are not touched
 * by Reset and keep their values.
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
    public class ServiceGuideInnerInspectionViewModel : StepperViewModel, IServiceGuideInnerInspectionViewModel
    {
        /// <summary>
        /// Null in any of these five fields means the question has not been answered yet, and Reset
        /// returns all of them to null.
        /// </summary>
        private YesNoOption? overallOk;
        private YesNoOption? wiresConnected;
        private YesNoOption? cablesOk;
        private YesNoOption? connectorsOk;
        private YesNoOption? clean;
        public YesNoOption? OverallOk
        {
            get => overallOk;
            set => this.RaiseAndSetIfChanged(ref overallOk, value);
        }
        
        /// <summary>
        /// The comment strings are plain auto-properties, so setting one raises no change
        /// notification by itself.
        /// </summary>
        public string OverallFunctionalityComment { get; set; }
        
        /// <summary>
        /// Each instance builds a new GUID string once, when it is constructed, and keeps it, so no
        /// two instances share a group name value.
        /// </summary>
        public string OverallFunctionalityGroupName { get; } = Guid.NewGuid().ToString();
        
        public YesNoOption? WiresConnected
        {
            get => wiresConnected;
            set => this.RaiseAndSetIfChanged(ref wiresConnected, value);
        }
        
        public string WiresComment { get; set; }
        
        public string PumpWiresGroupName { get; } = Guid.NewGuid().ToString();
        
        public YesNoOption? CablesOk
        {
            get => cablesOk;
            set => this.RaiseAndSetIfChanged(ref cablesOk, value);
        }
        
        public string CablesComment { get; set; }

        public string CableDamageGroupName { get; } = Guid.NewGuid().ToString();
        
        public YesNoOption? ConnectorsOk
        {
            get => connectorsOk;
            set => this.RaiseAndSetIfChanged(ref connectorsOk, value);
        }
        
        public string ConnectorsComment { get; set; }
        
        public string ConnectorsGroupName { get; } = Guid.NewGuid().ToString();
        
        public YesNoOption? Clean
        {
            get => clean;
            set => this.RaiseAndSetIfChanged(ref clean, value);
        }
        
        public string CannonDirtyComment { get; set; }
        
        public string CannonDirtyGroupName { get; } = Guid.NewGuid().ToString();
        
        public void Reset()
        {
            OverallOk = null;
            OverallFunctionalityComment = null;
            WiresConnected = null;
            WiresComment = null;
            CablesOk = null;
            CablesComment = null;
            ConnectorsOk = null;
            ConnectorsComment = null;
            Clean = null;
            CannonDirtyComment = null;
            // Runs last, after the comment strings have been set to null, because their setters do
            // not notify.
            this.RaiseAllProperties(GetType());
        }
    }
}
