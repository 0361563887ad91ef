/*
 * Keeps the side menu's device entries in step with the device manager and the selected device.
 * Initialize adds devices not yet listed, matched by serial number. A device change adds or
 * updates the matching entry and selects it. Updates re-raise every entry's properties. Changes
 * and disconnects recompute each entry's connection flag. DeviceSelected asks the shared device
 * view model to switch devices, then raises ItemSelectedEvent.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Protect.Architecture.Configuration;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Managers;
using Protect.Architecture.Models;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.Infrastructure.Extensions;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels;

public class SideMenuViewModel : DeviceEventsViewModelBase, ISideMenuViewModel
{
    public SideMenuViewModel(IDeviceViewModel deviceViewModel,
                             IDeviceManager deviceManager,
                             IDomainSettings domainSettings)
        :base(typeof(SideMenuViewModel), deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
        this.deviceManager = deviceManager;
        this.domainSettings = domainSettings;
    }

    private readonly IDeviceManager deviceManager;
    private readonly IDomainSettings domainSettings;
    public ObservableCollection<DeviceListItemTemplate> DeviceItemTemplates { get; } = new();
    private readonly IDeviceViewModel deviceViewModel;

    public event EventHandler ItemSelectedEvent;

    private bool isVisible;
    public bool IsVisible
    {
        get => isVisible;
        set => this.RaiseAndSetIfChanged(ref isVisible, value);
    }

    private DeviceListItemTemplate selectedItem;
    public DeviceListItemTemplate SelectedItem
    {
        get => selectedItem;
        set => this.RaiseAndSetIfChanged(ref selectedItem, value);
    }

    public void Initialize()
    {
        // Called on every press in the side menu: devices already listed are not added again.
        foreach (var (_,device) in deviceManager.Devices.Where(x => DeviceItemTemplates.All(t => t.Device.SerialNumber != x.Key)))
        {
            // Dictionary keys are compared with each template's serial number, so the device
            // manager's map is keyed by serial number, as GetValueOrDefault below also relies on.
            DeviceItemTemplates.Add(new DeviceListItemTemplate(device, domainSettings));
        }
    }

    protected override void OnDeviceChanged(object sender, DeviceEventArgs e)
    {
        // A serial number the device manager does not know skips the list update. Connection flags
        // are still refreshed and the base handler is still called.
        var device = deviceManager.Devices.GetValueOrDefault(e.SerialNumber);
        if (device != null)
        {
            var template = DeviceItemTemplates.FirstOrDefault(x => x.Device.SerialNumber == e.SerialNumber);
            if (template == null)
            {
                var newTemplate = new DeviceListItemTemplate(device, domainSettings);
                DeviceItemTemplates.Add(newTemplate);
                SelectedItem = newTemplate;
            }
            else
            {
                // An existing entry receives the new Device object instead of being replaced, so
                // the same list item is selected.
                template.Device = device;
                SelectedItem = template;
            }
            // Needed because the Device setter raises no change notification for the properties
            // derived from it.
            SelectedItem.RaiseAllProperties(SelectedItem.GetType());
        }
        SetConnectionStatus();
        base.OnDeviceChanged(sender, e);
    }

    protected override void OnDeviceUpdated(object sender, DeviceEventArgs e)
    {
        foreach (var item in DeviceItemTemplates)
        {
            item.RaiseAllProperties(item.GetType());
        }
        base.OnDeviceUpdated(sender, e);
    }
    
    /// <summary>
    /// Only the connection flags are refreshed here; the base handler is not called.
    /// </summary>
    protected override void OnDeviceDisconnected(object sender, System.EventArgs e)
    {
        SetConnectionStatus();
    }
    
    /// <summary>
    /// The device switch happens before ItemSelectedEvent, so listeners already see the new
    /// selected device.
    /// </summary>
    public void DeviceSelected(Device device)
    {
        deviceViewModel.ChangeDevice(device);
        ItemSelectedEvent?.Invoke(this, System.EventArgs.Empty);
    }

    private void SetConnectionStatus()
    {
        foreach (var deviceItemTemplate in DeviceItemTemplates)
        {
            deviceItemTemplate.IsConnected = deviceViewModel.IsConnected(deviceItemTemplate.Device.SerialNumber);
        }
    }
}
