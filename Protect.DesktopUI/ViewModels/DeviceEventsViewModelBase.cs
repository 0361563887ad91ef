/*
 * Base for view models that refresh whenever the device view model reports a device change, update
 * or disconnect. Each of the three virtual handlers calls RaiseAllProperties with the subscriber
 * type given at construction, and subclasses may override any of them.
 */
using Avalonia.Controls;
using Avalonia.Threading;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Protect.DesktopUI.ViewModels;

public abstract class DeviceEventsViewModelBase : ViewModelBase
{
    /// <summary>
    /// Passed unchanged to RaiseAllProperties by every handler below.
    /// </summary>
    private readonly Type subscriberType;

    protected DeviceEventsViewModelBase(Type subscriberType, IDeviceViewModel deviceViewModel)
    {
        this.subscriberType = subscriberType;
        // All three subscriptions are made here, so a subclass receives these events from
        // construction onward.
        deviceViewModel.DeviceChanged += OnDeviceChanged;
        deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        deviceViewModel.DeviceDisconnected += OnDeviceDisconnected;
    }

    protected virtual void OnDeviceChanged(object? sender, DeviceEventArgs e)
    {
        this.RaiseAllProperties(subscriberType);
    }

    protected virtual void OnDeviceUpdated(object? sender, DeviceEventArgs e)
    {
        this.RaiseAllProperties(subscriberType);
    }

    protected virtual void OnDeviceDisconnected(object? sender, System.EventArgs e)
    {
        this.RaiseAllProperties(subscriberType);
    }
}
