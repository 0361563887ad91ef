/*
 * Turns a stored IP network mode into localized text, looked up by key from the shared Localizer
 * each time Text is read.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Localization;

namespace Protect.DesktopUI.ViewModels.Templates;

/// <summary>
/// Display item for one IP network mode.
/// </summary>
public class IPNetworkModeTemplate : ViewModelBase
{
    private readonly IDeviceViewModel deviceViewModel;
    
    /// <summary>
    /// The mode is fixed once set here; Text is recomputed on every read rather than cached.
    /// </summary>
    public IPNetworkModeTemplate(IPNetworkMode ipNetworkMode, IDeviceViewModel deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
        IPNetworkMode = ipNetworkMode;
    }

    public string Text
    {
        // Each known mode uses a Localizer key spelled like its enum member; for example
        // IPNetworkMode.Static_IP looks up "Static_IP".
        get
        {
            // Any mode other than DHCP or StaticIP shows the "NA" text.
            return IPNetworkMode switch
            {
                IPNetworkMode.DHCP => Localizer.Instance["DHCP"],
                IPNetworkMode.Static_IP => Localizer.Instance["Static_IP"],
                _ => Localizer.Instance["NA"]
            };
        }
    }

    public IPNetworkMode IPNetworkMode { get; }
    
    public string strIP_address { get; }
    public string strSubnetMask { get; }
    public string strGateway { get; }
    public string strDNS1 { get; }
    public string strDNS2 { get; }
}
