using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Protect.Architecture.Commands;
using Protect.Architecture.Configuration;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceConfigurationTabsViewModels;
using Protect.Infrastructure.Commands;
using Protect.Infrastructure.Configuration;
using Protect.Infrastructure.Factories;
using Xunit;

namespace Protect.Tests;

/// <summary>
/// The program's device link keeps its state in statics, so the test classes that run the program
/// with the device stand-in share one.
/// </summary>
[CollectionDefinition("Program")]
public class ProgramCollection : ICollectionFixture<GuideTests.Program>;

[Collection("Program")]
public class ConfigurationTests(GuideTests.Program program)
{
    /// <summary>
    /// PC mode, as the program joins it: the configuration tab's shot view models reach the device
    /// stand-in, and a saved configuration profile loaded again brings the same shots back.
    /// </summary>
    [Fact]
    public async Task Shot_changes_and_a_reloaded_profile_reach_the_device_stand_in()
    {
        JsonElement Shot(int index) => program.State().GetProperty("shots")[index];
        await program.Run(async services =>
        {
            var tabBar = (TabBarViewModel)services.GetRequiredService<MainWindowViewModel>().TabBarViewModel;
            var pcMode = (ConfigurationPcModeViewModel)tabBar.ConfigurationPcModeViewModel;
            var mandatory = (MandatoryShotConfigViewModel)pcMode.MandatoryShotConfigViewModel;
            var optional = (OptionalShotConfigViewModel)pcMode.OptionalShotConfigViewModel1;
            var profiles = (ConfigurationProfilesTabViewModel)((DeviceConfigurationViewModel)pcMode.DeviceConfigurationViewModel).configurationProfilesTabViewModel;
            var deviceViewModel = services.GetRequiredService<IDeviceViewModel>();

            await Until(() => mandatory.Config != null && optional.Config != null);
            mandatory.SelectedShotType = mandatory.ShotTypes.Single(x => x.ShotType == ShotType.Turbo);
            mandatory.VolumeToCoverTick = 150;
            optional.ConfigEnabled = true;
            optional.VolumeToCoverTick = 30;
            await Until(() => Shot(0).GetProperty("type").GetInt32() == (int)ShotType.Turbo && Shot(0).GetProperty("volume_m3").GetInt32() == 150
                              && Shot(1).GetProperty("type").GetInt32() == (int)ShotType.Panic && Shot(1).GetProperty("volume_m3").GetInt32() == 30);

            profiles.configSaveName = "turbo";
            await profiles.SaveProfile();
            mandatory.SelectedShotType = mandatory.ShotTypes.Single(x => x.ShotType == ShotType.Standard);
            await Until(() => Shot(0).GetProperty("type").GetInt32() == (int)ShotType.Standard);

            // What LoadProfile does with the file once the file picker has returned it.
            var loaded = System.Text.Json.JsonSerializer.Deserialize<DeviceConfiguration>(await File.ReadAllTextAsync(Path.Combine(profiles.configProfileFolder, "turbo.json")))!;
            deviceViewModel.SelectedDevice!.DeviceConfiguration = loaded;
            deviceViewModel.UpdateDeviceConfiguration(loaded, true);
            await Until(() => Shot(0).GetProperty("type").GetInt32() == (int)ShotType.Turbo && Shot(0).GetProperty("volume_m3").GetInt32() == 150
                              && Shot(1).GetProperty("type").GetInt32() == (int)ShotType.Panic);
        });
    }

    private static async Task Until(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++) await Task.Delay(100);
        Assert.True(done());
    }

    [Fact]
    public void Optional_shots_wait_for_energy_saving_off_and_shot_volumes_are_capped()
    {
        var device = new RecordingDevice();
        var configuration = device.SelectedDevice.DeviceConfiguration!;
        var domainSettings = new DomainSettings(TimeSpan.FromDays(365), TimeSpan.FromDays(30), TimeSpan.FromDays(730),
            TimeSpan.FromDays(730), defaultFireAlarmDelay: 5, defaultMaintainFog: 5, minimumVisibility: 50);
        var optional = new OptionalShotConfigViewModel(device) { ShotConfigNumber = 1 };
        var mandatory = new MandatoryShotConfigViewModel(device, domainSettings);

        configuration.EnergySavingMode = EnergySavingMode.Low;
        Assert.False(optional.CanActivateOptionalShot);
        configuration.EnergySavingMode = EnergySavingMode.None;
        Assert.True(optional.CanActivateOptionalShot);

        optional.ConfigEnabled = true;
        var optionalCommand = Assert.IsType<OptionalShotCommand>(device.Commands.Last());
        Assert.Equal(ShotType.Panic, optionalCommand.ShotType);

        configuration.MandatoryShotConfiguration!.VolumeToCoverMax = 100;
        mandatory.VolumeToCoverTick = 500;
        Assert.Equal(100, Assert.IsType<MandatoryShotCommand>(device.Commands.Last()).VolumeToCover);
    }

    /// <summary>
    /// The selected device of the debug seed; commands are recorded instead of sent.
    /// </summary>
    private class RecordingDevice : IDeviceViewModel
    {
        public List<ICommand> Commands { get; } = new();
        public Device SelectedDevice { get; } = MockDataFactory.CreateMockDevice();
        public event EventHandler<DeviceEventArgs>? DeviceChanged { add { } remove { } }
        public event EventHandler<DeviceEventArgs>? DeviceUpdated { add { } remove { } }
        public event EventHandler<System.EventArgs>? DeviceDisconnected { add { } remove { } }
        public bool isLatestFirmwearForSelectedDevice { get; set; } = true;
        public bool IsConnected(string serialNumber) => true;
        public void ChangeDevice(Device device) { }
        public void UpdateDevice(ICommand command) => Commands.Add(command);
        public void RelayTest(ICommand command) => Commands.Add(command);
        public void UpdateDeviceConfiguration(DeviceConfiguration config, bool shouldRestart = true) { }
        public void RestartDevice() { }
        public Task CheckForFirmwareUpdate() => Task.CompletedTask;
    }
}
