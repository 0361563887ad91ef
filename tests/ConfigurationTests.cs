/*
 * Tests of the shot settings, the configuration profiles and the DIP-switch overview. The PC-mode
 * and profiles-window tests run inside the shared GuideTests.Program. They work through the view
 * models of its container and check results in the JSON state file that the device script writes.
 * The other tests build view models by hand around RecordingDevice, which keeps commands instead
 * of sending them, and check what is sent or held back. Each DIP-switch case starts a program of
 * its own, with its switch value passed to the device script.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.VisualTree;
using Microsoft.Extensions.DependencyInjection;
using Protect.Architecture.Commands;
using Protect.Architecture.Configuration;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Microsoft.Extensions.Logging.Abstractions;
using Protect.DesktopUI.ViewModels;
using Protect.DesktopUI.ViewModels.Components;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceConfigurationTabsViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DipSwitchViewModels;
using Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode;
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

/// <summary>
/// The collection fixture gives this class the same program instance as the other classes in the
/// "Program" collection, so its tests run against one device.
/// </summary>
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
        // Each call parses the state file again, so the polls below see the device's latest
        // writes; shots[0] is the mandatory shot and the next entries are the optional shots.
        JsonElement Shot(int index) => program.State().GetProperty("shots")[index];
        // The body runs on the program's UI thread; if it does not finish within three minutes,
        // the returned task fails.
        await program.Run(async services =>
        {
            var tabBar = (TabBarViewModel)services.GetRequiredService<MainWindowViewModel>().TabBarViewModel;
            var pcMode = (ConfigurationPcModeViewModel)tabBar.ConfigurationPcModeViewModel;
            var mandatory = (MandatoryShotConfigViewModel)pcMode.MandatoryShotConfigViewModel;
            var optional = (OptionalShotConfigViewModel)pcMode.OptionalShotConfigViewModel1;
            var profiles = (ConfigurationProfilesTabViewModel)((DeviceConfigurationViewModel)pcMode.DeviceConfigurationViewModel).configurationProfilesTabViewModel;
            var deviceViewModel = services.GetRequiredService<IDeviceViewModel>();

            // Nothing is changed until both shot view models hold a configuration read from the
            // device.
            await Until(() => mandatory.Config != null && optional.Config != null);
            mandatory.SelectedShotType = mandatory.ShotTypes.Single(x => x.ShotType == ShotType.Turbo);
            mandatory.VolumeToCoverTick = 150;
            optional.ConfigEnabled = true;
            optional.VolumeToCoverTick = 30;
            // Enabling the optional shot sends it as a Panic shot, so slot 1 should read Panic
            // with 30, and the mandatory slot Turbo with 150.
            await Until(() => Shot(0).GetProperty("type").GetInt32() == (int)ShotType.Turbo && Shot(0).GetProperty("volume_m3").GetInt32() == 150
                              && Shot(1).GetProperty("type").GetInt32() == (int)ShotType.Panic && Shot(1).GetProperty("volume_m3").GetInt32() == 30);

            // The profile is saved from the program's record of the device, which follows the
            // device's state at its next poll.
            await Until(() => deviceViewModel.SelectedDevice!.DeviceConfiguration!.MandatoryShotConfiguration.ShotType == ShotType.Turbo
                              && deviceViewModel.SelectedDevice.DeviceConfiguration.MandatoryShotConfiguration.VolumeToCover == 150
                              && deviceViewModel.SelectedDevice.DeviceConfiguration.OptionalShotConfigurations[0].ShotType == ShotType.Panic);
            // Saving under "turbo" writes turbo.json into configProfileFolder, which is the file
            // read back below.
            profiles.configSaveName = "turbo";
            await profiles.SaveProfile();
            // Switching to Standard moves the device away from the saved profile, so the reload
            // has a visible effect.
            mandatory.SelectedShotType = mandatory.ShotTypes.Single(x => x.ShotType == ShotType.Standard);
            await Until(() => Shot(0).GetProperty("type").GetInt32() == (int)ShotType.Standard);

            // What LoadProfile does with the file once the file picker has returned it.
            var loaded = System.Text.Json.JsonSerializer.Deserialize<DeviceConfiguration>(await File.ReadAllTextAsync(Path.Combine(profiles.configProfileFolder, "turbo.json")))!;
            // The record is set first, and then the configuration is pushed to the device with
            // shouldRestart true.
            deviceViewModel.SelectedDevice!.DeviceConfiguration = loaded;
            deviceViewModel.UpdateDeviceConfiguration(loaded, true);
            // Turbo with 150 and the Panic slot come back from the file, replacing the Standard
            // shot set above.
            await Until(() => Shot(0).GetProperty("type").GetInt32() == (int)ShotType.Turbo && Shot(0).GetProperty("volume_m3").GetInt32() == 150
                              && Shot(1).GetProperty("type").GetInt32() == (int)ShotType.Panic);
        });
    }

    /// <summary>
    /// The profiles window of the burger menu: its save writes the device's configuration to a
    /// profile file, and its load sends a picked, edited profile to the device.
    /// </summary>
    [Fact]
    public async Task Configuration_profiles_window_saves_a_profile_and_loads_an_edited_one_into_the_device()
    {
        // Here the dialog window is driven through its buttons rather than through the tab's view
        // model.
        await program.Run(async services =>
        {
            var deviceViewModel = services.GetRequiredService<IDeviceViewModel>();
            var owner = new Window();
            // The dialogs need a shown window as their owner.
            owner.Show();
            // The window's buttons: save, load, export, cancel.
            async Task Press(int button, ConfigProfilesDialog dialog)
            {
                // The task from Show completes when the dialog closes. The button is found by its
                // position among the dialog's visual descendants, and the wait is capped at 30
                // seconds.
                Task shown = dialog.Show(owner);
                dialog.GetVisualDescendants().OfType<Button>().ElementAt(button).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                await shown.WaitAsync(TimeSpan.FromSeconds(30));
            }

            var saving = new ConfigProfilesDialog(deviceViewModel) { configSaveName = "site-a" };
            // configProfileFolder is private on the dialog, so reflection reads it to find where
            // "site-a.json" will be written.
            string profile = Path.Combine((string)typeof(ConfigProfilesDialog).GetField("configProfileFolder", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(saving)!, "site-a.json");
            // Removing an earlier file ensures that the read below sees this save.
            File.Delete(profile);
            // Button 0 is save, which writes the selected device's configuration under
            // configSaveName.
            await Press(0, saving);
            JsonNode saved = JsonNode.Parse(await File.ReadAllTextAsync(profile))!;
            int volume = saved["MandatoryShotConfiguration"]!["VolumeToCover"]!.GetValue<int>();
            // The saved mandatory volume must match the program's record of the device.
            Assert.Equal(deviceViewModel.SelectedDevice!.DeviceConfiguration!.MandatoryShotConfiguration.VolumeToCover, volume);

            // Adding 7 gives a value that only the edited file can have sent.
            saved["MandatoryShotConfiguration"]!["VolumeToCover"] = volume + 7;
            // The third optional shot, the last of the list, is sent too.
            saved["OptionalShotConfigurations"]![2]!["VolumeToCover"] = 25;
            await File.WriteAllTextAsync(profile, saved.ToJsonString());
            var loading = new ConfigProfilesDialog(deviceViewModel);
            // The proxy implements IStorageProvider with FilePicker, so the load button gets the
            // Picked file without a real dialog.
            var picker = DispatchProxy.Create<IStorageProvider, FilePicker>();
            ((FilePicker)(object)picker).Picked = profile;
            // The dialog's storage provider comes from TopLevel's private _storageProvider field,
            // so setting it gives this window the proxy.
            typeof(TopLevel).GetField("_storageProvider", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(loading, picker);
            // Button 1 is load, which opens the picker and sends the picked profile to the device.
            await Press(1, loading);
            await Until(() => program.State().GetProperty("shots")[0].GetProperty("volume_m3").GetInt32() == volume + 7);
            // shots[3] is the third optional shot, because index 0 is the mandatory shot.
            await Until(() => program.State().GetProperty("shots")[3].GetProperty("volume_m3").GetInt32() == 25);

            // A picked file that is not a profile changes nothing, and the window still closes.
            await File.WriteAllTextAsync(profile, "{ not a profile");
            var refusing = new ConfigProfilesDialog(deviceViewModel);
            typeof(TopLevel).GetField("_storageProvider", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(refusing, picker);
            // The same proxy now returns the broken file.
            await Press(1, refusing);
            // The mandatory volume keeps the value from the earlier load, so the unparsable file
            // sent nothing.
            Assert.Equal(volume + 7, deviceViewModel.SelectedDevice.DeviceConfiguration!.MandatoryShotConfiguration!.VolumeToCover);
            // Closing the owner after the dialogs have closed.
            owner.Close();
        });
    }

    /// <summary>
    /// The file picker, answering with one file as a user picking it would.
    /// </summary>
    public class FilePicker : DispatchProxy
    {
        /// <summary>
        /// Full path of the file that OpenFilePickerAsync returns; empty until a test sets it.
        /// </summary>
        public string Picked = "";

        /// <summary>
        /// Only OpenFilePickerAsync is answered, with a one-item list whose file is Avalonia's
        /// internal BclStorageFile, looked up by name and built from a FileInfo for Picked. Any
        /// other call throws NotSupportedException.
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name == nameof(IStorageProvider.OpenFilePickerAsync)
            ? Task.FromResult<IReadOnlyList<IStorageFile>>([(IStorageFile)Activator.CreateInstance(
                typeof(IStorageFile).Assembly.GetType("Avalonia.Platform.Storage.FileIO.BclStorageFile")!, new FileInfo(Picked))!])
            : throw new NotSupportedException(method.Name);
    }

    /// <summary>
    /// 200 tries at 100 ms each allow about 20 seconds before the condition is asserted.
    /// </summary>
    private static Task Until(Func<bool> done) => GuideTests.Until(done, 200);

    /// <summary>
    /// Runs without the program: the view models talk only to RecordingDevice and its mock device.
    /// </summary>
    [Fact]
    public void Optional_shots_wait_for_energy_saving_off_and_shot_volumes_are_capped()
    {
        var device = new RecordingDevice();
        var configuration = device.SelectedDevice.DeviceConfiguration!;
        // Domain settings built by hand for the mandatory shot view model; the mandatory shot is
        // capped by VolumeToCoverMax, set further down.
        var domainSettings = new DomainSettings(TimeSpan.FromDays(365), TimeSpan.FromDays(30), TimeSpan.FromDays(730),
            TimeSpan.FromDays(730), defaultFireAlarmDelay: 5, defaultMaintainFog: 5, minimumVisibility: 50);
        // ShotConfigNumber 1 works on OptionalShotConfigurations[0], as the trigger checks below
        // show.
        var optional = new OptionalShotConfigViewModel(device) { ShotConfigNumber = 1 };
        var mandatory = new MandatoryShotConfigViewModel(device, domainSettings);

        // With any energy saving mode set, the optional shot cannot be turned on; with None it
        // can.
        configuration.EnergySavingMode = EnergySavingMode.Low;
        Assert.False(optional.CanActivateOptionalShot);
        configuration.EnergySavingMode = EnergySavingMode.None;
        Assert.True(optional.CanActivateOptionalShot);

        // Turning the slot on sends an OptionalShotCommand of type Panic.
        optional.ConfigEnabled = true;
        var optionalCommand = Assert.IsType<OptionalShotCommand>(device.Commands.Last());
        Assert.Equal(ShotType.Panic, optionalCommand.ShotType);

        // A volume of 500 above the maximum of 100 is sent as 100.
        configuration.MandatoryShotConfiguration!.VolumeToCoverMax = 100;
        mandatory.VolumeToCoverTick = 500;
        Assert.Equal(100, Assert.IsType<MandatoryShotCommand>(device.Commands.Last()).VolumeToCover);

        // Another device whose slot has no trigger input shows none, and drops the input it lacks.
        configuration.OptionalShotConfigurations[0].TriggerInput = 2;
        configuration.OptionalShotConfigurations[0].AvailableTriggers = [2, 3];
        // ChangeDevice raises DeviceChanged, which makes the view model reload the slot; it then
        // selects trigger 2.
        device.ChangeDevice(device.SelectedDevice);
        Assert.Equal(2, optional.SelectedTriggerInput.TriggerInput);
        // A fresh mock device whose slot has no trigger and offers only trigger 3.
        Device other = MockDataFactory.CreateMockDevice();
        other.DeviceConfiguration!.OptionalShotConfigurations[0].TriggerInput = null;
        other.DeviceConfiguration.OptionalShotConfigurations[0].AvailableTriggers = [3];
        device.ChangeDevice(other);
        // The old selection of 2 is dropped rather than kept, and the trigger list is reduced to
        // the device's only trigger.
        Assert.Null(optional.SelectedTriggerInput);
        Assert.Equal([3], optional.TriggerInputs.Select(x => x.TriggerInput));
    }

    /// <summary>
    /// Checks what the view models withhold: nothing is sent without a network mode or a mandatory
    /// shot.
    /// </summary>
    [Fact]
    public void Delay_and_network_settings_send_nothing_without_a_mandatory_shot_or_a_network_mode()
    {
        var device = new RecordingDevice();
        var domainSettings = new DomainSettings(TimeSpan.FromDays(365), TimeSpan.FromDays(30), TimeSpan.FromDays(730),
            TimeSpan.FromDays(730), defaultFireAlarmDelay: 5, defaultMaintainFog: 5, minimumVisibility: 50);
        // The configuration tab is built with its own bottom bar and test shot button, backed by
        // the stubbed device manager; its last argument is left null.
        var configurationTab = new DeviceConfigurationViewModel(device, domainSettings,
            new BottomBarViewModel(device, new TestShotButtonViewModel(new Protect.Infrastructure.Stubs.DeviceManagerStub(), NullLogger<BottomBarViewModel>.Instance)), null!);
        var fireAlarmStep = new PcGuideFireAlarmViewModel(device, domainSettings);

        // The seeded device reports no network mode.
        configurationTab.Save();
        // Saved stays false because there is no network mode to save.
        Assert.False(configurationTab.Saved);

        // Without a mandatory shot, neither delay setting sends anything.
        device.SelectedDevice.DeviceConfiguration!.MandatoryShotConfiguration = null;
        fireAlarmStep.ShotDelay = 10;
        configurationTab.ShotDelay = 10;
        // The record keeps 6 instead of taking the 10 set by either view model, and no command was
        // recorded.
        Assert.Equal(6, device.SelectedDevice.DeviceConfiguration.ShotDelay);
        Assert.Empty(device.Commands);
    }

    /// <summary>
    /// The selected device of the debug seed; commands are recorded instead of sent.
    /// </summary>
    private class RecordingDevice : IDeviceViewModel
    {
        /// <summary>
        /// Every command passed to UpdateDevice or RelayTest, in order; tests inspect the last one.
        /// </summary>
        public List<ICommand> Commands { get; } = new();
        /// <summary>
        /// Starts as the debug mock device and is replaced by ChangeDevice.
        /// </summary>
        public Device SelectedDevice { get; private set; } = MockDataFactory.CreateMockDevice();
        public event EventHandler<DeviceEventArgs>? DeviceChanged;
        /// <summary>
        /// Adding or removing handlers does nothing, so these two events never fire; only
        /// DeviceChanged is raised.
        /// </summary>
        public event EventHandler<DeviceEventArgs>? DeviceUpdated { add { } remove { } }
        public event EventHandler<System.EventArgs>? DeviceDisconnected { add { } remove { } }
        /// <summary>
        /// Reports the latest firmware, so nothing here waits on an update.
        /// </summary>
        public bool isLatestFirmwearForSelectedDevice { get; set; } = true;
        /// <summary>
        /// Every serial number counts as connected.
        /// </summary>
        public bool IsConnected(string serialNumber) => true;
        public void ChangeDevice(Device device)
        {
            SelectedDevice = device;
            // Subscribed view models reload from the new device when this event fires.
            DeviceChanged?.Invoke(this, new DeviceEventArgs(device.SerialNumber));
        }
        public void UpdateDevice(ICommand command) => Commands.Add(command);
        public void RelayTest(ICommand command) => Commands.Add(command);
        /// <summary>
        /// Does nothing, so a loaded configuration neither reaches the record nor produces a
        /// command.
        /// </summary>
        public void UpdateDeviceConfiguration(DeviceConfiguration config, bool shouldRestart = true) { }
        public void RestartDevice() { }
        public Task CheckForFirmwareUpdate() => Task.CompletedTask;
    }
}

/// <summary>
/// DIP-switch mode: the configuration tab's overview shows what the device's switches set. Each
/// switch setting runs the program with its own device.
/// </summary>
public class DipSwitchConfigurationTests
{
    /// <summary>
    /// Each case starts a program of its own, whose device script gets the switch value through
    /// --dip.
    /// </summary>
    [Theory]
    [InlineData("0x213", "ENABLED", "100 m³", "12 V", "Open circuit", "ENABLED")]
    [InlineData("0x06c", "DISABLED", "350 m³", "Open circuit", "12 V", "DISABLED")]
    public void Overview_shows_the_settings_of_the_devices_switches(string switches, string energySaving, string fogAmount, string primary, string secondary, string buzzer)
    {
        // Disposing stops the program's device link and kills the device script after the case.
        using var program = new GuideTests.Program("--dip " + switches);
        // The test method is synchronous, so it blocks until the body has finished.
        program.Run(async services =>
        {
            var tabBar = (TabBarViewModel)services.GetRequiredService<MainWindowViewModel>().TabBarViewModel;
            var overview = (DipSwitchOverviewViewModel)((DeviceConfigSummaryViewModel)((ConfigurationDipSwitchViewModel)tabBar.ConfigurationDipSwitchViewModel)
                .DeviceConfigSummaryViewModel).DipSwitchOverviewViewModel;
            // The order matches the InlineData columns: energy saving, fog amount, primary
            // trigger, secondary trigger, buzzer.
            string?[] Shown() => [overview.EnergySavingStatus, overview.FogAmount, overview.PrimaryTriggerDescription, overview.SecondaryTriggerDescription, overview.BuzzerStatus];
            string[] expected = [energySaving, fogAmount, primary, secondary, buzzer];
            // The switches come with the device updates that follow the connection.
            for (int i = 0; i < 100 && !Shown().SequenceEqual(expected); i++) await Task.Delay(100);
            Assert.Equal(expected, Shown());
        }).GetAwaiter().GetResult();
    }
}
