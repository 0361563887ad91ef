/*
 * Gathers the injected status, configuration and shot-config view models for binding. It also
 * holds four shot dialog view models, which it creates itself instead of receiving them by
 * injection.
 */
using System.Collections.Generic;
using System.Linq;
using Protect.DesktopUI.ViewModels.Dialogs;
using Protect.DesktopUI.ViewModels.DeviceViewModels;

namespace Protect.DesktopUI.ViewModels;

public class ConfigurationPcModeViewModel : ViewModelBase, IConfigurationPcModeViewModel
{
    public ConfigurationPcModeViewModel(
        IDeviceStatusViewModel deviceStatusViewModel,
        IDeviceConfigurationViewModel deviceConfigurationViewModel,
        IMandatoryShotConfigViewModel mandatoryShotConfigViewModel,
        IBottomBarViewModel bottomBarViewModel,
        IEnumerable<IOptionalShotConfigViewModel> optionalShotConfigViewModels)
    {
        DeviceStatusViewModel = deviceStatusViewModel;
        DeviceConfigurationViewModel = deviceConfigurationViewModel;
        MandatoryShotConfigViewModel = mandatoryShotConfigViewModel;

        // The sequence is materialized once so it is not enumerated twice. At least two entries
        // are required, since ElementAt throws ArgumentOutOfRangeException otherwise, and any
        // beyond the second are ignored.
        var optionalEnumerable = optionalShotConfigViewModels.ToList();
        OptionalShotConfigViewModel1 = optionalEnumerable.ElementAt(0);
        OptionalShotConfigViewModel2 = optionalEnumerable.ElementAt(1);
    }

    public IDeviceStatusViewModel DeviceStatusViewModel { get; }
    public IDeviceConfigurationViewModel DeviceConfigurationViewModel { get; }

    /// <summary>
    /// Each instance of this class gets its own new dialog view models.
    /// </summary>
    public MandatoryShotDialogViewModel MandatoryShotDialogViewModel { get; } = new();
    public OptionalShotOneDialogViewModel OptionalShotOneDialogViewModel { get; } = new();
    public OptionalShotTwoDialogViewModel OptionalShotTwoDialogViewModel { get; } = new();
    public OptionalShotThreeDialogViewModel OptionalShotThreeDialogViewModel { get; } = new();

    public IMandatoryShotConfigViewModel MandatoryShotConfigViewModel { get; }
    public IOptionalShotConfigViewModel OptionalShotConfigViewModel1 { get; }
    public IOptionalShotConfigViewModel OptionalShotConfigViewModel2 { get; }
}
