/*
 * Editable customer identity step for the selected device. It copies the device's identity fields
 * into editable properties and enables saving only when the edits differ from the device. It sends
 * the edits back as an identity command. Device change and update events reload the fields and
 * re-raise all properties, but the fields are not reloaded while this step is selected, so edits
 * in progress survive device updates.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Platform;
using Avalonia.Media.Imaging;
using Protect.Architecture.Configuration;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Services;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.Infrastructure.Commands;
using Avalonia.Metadata;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.SharedGuideViewModels
{
    public class IdentityGuideViewModel : StepperViewModel, IIdentityGuideViewModel
    {
        private readonly IDeviceViewModel deviceViewModel;
        private string location;
        private string customerName;
        private string street;
        private string city;
        /// <summary>
        /// Holds the last result of CanSave, so the view can bind to it as a property.
        /// </summary>
        private bool canSaveProperty;

        public IdentityGuideViewModel(IDeviceViewModel deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            deviceViewModel.DeviceChanged += OnDeviceChanged;
            deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }

        private void OnDeviceChanged(object sender, DeviceEventArgs e)
        {
            SetProperties();
            this.RaiseAllProperties(GetType());
        }

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            SetProperties();
            this.RaiseAllProperties(GetType());
        }

        public string CustomerName
        {
            get => customerName;
            set => this.RaiseAndSetIfChanged(ref customerName, value);
        }

        public string Location
        {
            get => location;
            set => this.RaiseAndSetIfChanged(ref location, value);
        }

        public string Street
        {
            get => street;
            set => this.RaiseAndSetIfChanged(ref street, value);
        }

        public string City
        {
            get => city;
            set => this.RaiseAndSetIfChanged(ref city, value);
        }

        public bool CanSaveProperty
        {
            get => canSaveProperty;
            set => this.RaiseAndSetIfChanged(ref canSaveProperty, value);
        }

        /// <summary>
        /// These attributes make Avalonia re-evaluate CanSave for command binding whenever one of
        /// the four edited properties changes.
        /// </summary>
        [DependsOn(nameof(CustomerName))]
        [DependsOn(nameof(Street))]
        [DependsOn(nameof(City))]
        [DependsOn(nameof(Location))]
        public bool CanSave(object parameter)
        {
            // True when any field differs from the device's stored identity. With no device or no
            // identity, every stored value is null, so any non-null field gives true. For example,
            // the stored City "Oslo" and an edited City "Bergen" enable saving.
            var canSave = (deviceViewModel.SelectedDevice?.Identity?.CustomerName != CustomerName ||
                           deviceViewModel.SelectedDevice?.Identity?.Street != Street ||
                           deviceViewModel.SelectedDevice?.Identity?.City != City ||
                           deviceViewModel.SelectedDevice?.Identity?.MachineLocation != Location);

            CanSaveProperty = canSave;
            return CanSaveProperty;
        }

        /// <summary>
        /// Does nothing unless the selected device has identity data. Otherwise it sends all four
        /// fields, in customer, location, street, city order, through UpdateDevice.
        /// </summary>
        public void Save()
        {
            if (deviceViewModel.SelectedDevice?.Identity is not null)
            {
                deviceViewModel.UpdateDevice(
                    new IdentityCommand(deviceViewModel.SelectedDevice.SerialNumber, CustomerName, Location, Street, City));

                this.RaiseAllProperties(GetType());
            }
        }

        private void SetProperties()
        {
            // Skipped while this step is shown, so device events do not overwrite what the user is
            // typing.
            if (!IsSelected)
            {
                CustomerName = deviceViewModel.SelectedDevice?.Identity?.CustomerName;
                Street = deviceViewModel.SelectedDevice?.Identity?.Street;
                City = deviceViewModel.SelectedDevice?.Identity?.City;
                Location = deviceViewModel.SelectedDevice?.Identity?.MachineLocation;
            }
        }
    }
}
