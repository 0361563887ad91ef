/*
 * Presents one device in the side menu list: customer, location, address, connection flag and
 * service status. Service values come from LastService plus the configured NextServiceSpan,
 * compared with the current time on every read. They therefore change as time passes without
 * raising any notification. Device can be replaced in place, and the owner then re-raises all
 * properties.
 */
using System;
using Protect.Architecture.Configuration;
using Protect.Architecture.Models;
using System.Text;
using ReactiveUI;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.Templates;

public class DeviceListItemTemplate : ViewModelBase
{
    private readonly IDomainSettings domainSettings;
    
    public DeviceListItemTemplate(Device device, IDomainSettings domainSettings)
    {
        this.domainSettings = domainSettings;
        Device = device;
    }
    
    public Device Device { get; set; }

    public string MachineLocation => Device.Identity?.MachineLocation;
    
    /// <summary>
    /// Null when the device has no recorded service. For example, a last service 300 days ago with
    /// a 365-day span leaves about 65 days. Once the due date has passed, the value is negative.
    /// </summary>
    private TimeSpan? TimeUntilService
    {
        get
        {
            if (Device.LastService == null)
            {
                return null;
            }

            return Device.LastService.Value.Add(domainSettings.NextServiceSpan) - DateTime.Now;
        }
    }

    public string ServiceStatus
    {
        get
        {
            // Days drops the fraction, so 65.9 remaining days shows as 65. Overdue devices get a
            // negative count.
            if (ServiceIsUpcoming == true && TimeUntilService != null)
            {
                return string.Format(Localizer.Instance["ServiceStatus"], TimeUntilService.Value.Days);
            }
            return Localizer.Instance["Service"];
        }
    }

    /// <summary>
    /// Null without a service record. Otherwise true when the remaining time is below
    /// NextServiceAlertSpan, which includes overdue devices. With a 30-day alert span, 65 days
    /// gives false and 10 days gives true.
    /// </summary>
    public bool? ServiceIsUpcoming => TimeUntilService == null ? null : TimeUntilService < domainSettings.NextServiceAlertSpan;
    
    public bool ServiceNotAvailable => TimeUntilService == null;
    
    public string CustomerName => Device.Identity?.CustomerName;
    
    public string Address
    {
        get
        {
            var result = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Device.Identity?.Street))
            {
                result.Append(Device.Identity?.Street);
            }
            if (!string.IsNullOrWhiteSpace(Device.Identity?.City))
            {
                if (result.Length > 0)
                {
                    result.Append(", ");
                }
                result.Append(Device.Identity?.City);
            }
            return result.ToString();
        }
    }
    
    private bool isConnected;
    public bool IsConnected
    {
        get => isConnected;
        set => this.RaiseAndSetIfChanged(ref isConnected, value);
    }
}
