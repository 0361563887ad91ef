/*
 * Mirrors the selected device's error and warning codes into two observable collections of message
 * templates. It rebuilds them on every device change or update reported through the base class.
 * After rebuilding, it raises notifications for all properties so that `AnyErrors` and
 * `ErrorCountStatus`, which have no notifications of their own, are read again. `ShowDetails`
 * builds a separate error list for the dialog view model and shows it through `DialogHost`.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Metadata;
using DialogHost = DialogHostAvalonia;
using DynamicData;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.DesktopUI.ViewModels.Templates;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels
{
    public class DeviceErrorsViewModel : DeviceEventsViewModelBase, IDeviceErrorsViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;
        private readonly IDeviceErrorDialogViewModel deviceErrorDialogViewModel;

        /// <summary>
        /// Both collections are get-only and are cleared and refilled in place, so bindings keep
        /// pointing at the same instances.
        /// </summary>
        public ObservableCollection<DeviceErrorMessageTemplate> Errors { get; } = new();
        public ObservableCollection<DeviceWarningMessageTemplate> Warnings { get; } = new();

        public DeviceErrorsViewModel(IDeviceViewModel deviceViewModel, IDeviceErrorDialogViewModel deviceErrorDialogViewModel) : base(typeof(DeviceErrorsViewModel), deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            this.deviceErrorDialogViewModel = deviceErrorDialogViewModel;
        }

        protected override void OnDeviceChanged(object sender, DeviceEventArgs e)
        {
            // The base handler runs before the lists are rebuilt.
            base.OnDeviceChanged(sender, e);
            FetchErrors();
        }

        protected override void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            base.OnDeviceUpdated(sender, e);
            FetchErrors();
        }

        private void FetchErrors()
        {
            // Clearing first means that with no selected device both lists stay empty, so
            // `AnyErrors` becomes false.
            Errors.Clear();
            Warnings.Clear();

            if (deviceViewModel.SelectedDevice != null)
            {
                Errors.AddRange(deviceViewModel.SelectedDevice.Errors.Select(x => new DeviceErrorMessageTemplate(x)));
                Warnings.AddRange(deviceViewModel.SelectedDevice.Warnings.Select(x => new DeviceWarningMessageTemplate(x)));
            }

            // Raises change notifications for the properties of the runtime type, including
            // computed ones that depend on the collections.
            this.RaiseAllProperties(GetType());
        }

        #region GUI Support functions
        /// <summary>
        /// If no errors, no details and vice versa
        /// </summary>
        public bool AnyErrors
        {
            get
            {
                var res = false;
                if (Errors.Any())
                {
                    res = true;
                }
                return res;
            }
        }

        /// <summary>
        /// Return the number of errors in string format
        /// </summary>
        public string ErrorCountStatus
        {
            get
            {
                // The singular text is used only for exactly one error, so 0 errors reads as "0"
                // plus the plural text, and 3 as "3" plus the plural text.
                var errorCountText = Errors.Count == 1 ? Localization.Localizer.Instance["ErrorMessage"] :
                    Localization.Localizer.Instance["ErrorMessagePlural"];

                errorCountText = Errors.Count.ToString() + " " + errorCountText;

                return errorCountText;
            }
        }
        #endregion

        #region Dialog Functions and Properties

        /// <summary>
        /// Can the device show errors
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        [DependsOn(nameof(AnyErrors))]
        protected bool CanShowDetails(object parameter)
        {
            // Because of the `DependsOn` on `AnyErrors`, the command's availability is checked
            // again whenever `AnyErrors` is notified, which `FetchErrors` does through
            // `RaiseAllProperties`.
            return AnyErrors;
        }
        /// <summary>
        /// Show the Device Error Dialog
        /// </summary>
        public async Task ShowDetails()
        {
            if (deviceViewModel.SelectedDevice != null)
            {
                // Builds new templates from the device's current errors rather than sharing the
                // `Errors` collection. Warnings are not passed to the dialog.
                var devErr = deviceViewModel.SelectedDevice.Errors.Select(x => new DeviceErrorMessageTemplate(x));
                deviceErrorDialogViewModel.Errors = new ObservableCollection<DeviceErrorMessageTemplate>(devErr);
                // Awaits the task returned by `DialogHost.Show`.
                await DialogHost.DialogHost.Show(deviceErrorDialogViewModel);
            }
        }
        #endregion
    }
}
