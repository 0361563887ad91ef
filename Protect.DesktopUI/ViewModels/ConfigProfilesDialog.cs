/*
 * Modal window for storing and restoring the selected device's configuration as JSON files. Every
 * action first checks that the selected device is connected; if it is not, a message box is shown
 * and this window stays open. Loading picks a file, deserializes it, assigns it to the device and
 * pushes it through UpdateDeviceConfiguration. Saving serializes the current configuration either
 * into the profile folder under configSaveName or to a path chosen in a save picker. After every
 * other outcome the window closes.
 */
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Platform.Storage;
using Material.Styles;
using Protect.Architecture.Models;
using Protect.DesktopUI.Utility.Helpers;


namespace Protect.DesktopUI.ViewModels;

public partial class ConfigProfilesDialog : Window
{
    private readonly IDeviceViewModel deviceViewModel;
    private readonly string configProfileFolder;
    /// <summary>
    /// Names the file that SaveNewConfigButton_Click writes inside the profile folder; the .json
    /// extension is added there.
    /// </summary>
    public string? configSaveName { get; set; }

    public ConfigProfilesDialog(IDeviceViewModel deviceViewModel)
    {
        AvaloniaXamlLoader.Load(this);
        this.deviceViewModel = deviceViewModel;
        configProfileFolder = ApplicationFolderHelper.GetConfigProfileFolder();
    }

    private async void LoadButton_Click(object? sender, RoutedEventArgs e)
    {
        if (!IsFogCannonConnected())
        {
            await ShowConnectionRequiredMessage();
            return;
        }

        var loadProfileDialog = new FilePickerOpenOptions
        {
            Title = "Load Configuration",
            FileTypeFilter = new[]
            {
                new FilePickerFileType("JSON files")
                {
                    Patterns = new[] { "*.json" }
                }
            },
            AllowMultiple = false
        };

        // Only one file can be picked; cancelling gives an empty array, so nothing is loaded but
        // the window still closes.
        var result = (await StorageProvider.OpenFilePickerAsync(loadProfileDialog)).Select(file => file.TryGetLocalPath()).ToArray();

        if (result is { Length: > 0 })
        {
            DeviceConfiguration? loadedDeviceConfigGeneric = null;
            try
            {
                var deviceConfigLoadFromFile = await File.ReadAllTextAsync(result[0]);
                loadedDeviceConfigGeneric = JsonSerializer.Deserialize<DeviceConfiguration>(deviceConfigLoadFromFile);
            }
            catch (Exception exception) when (exception is IOException or JsonException or UnauthorizedAccessException)
            {
                // An unreadable or malformed file is reported, and nothing is applied.
                SnackbarHost.Post("Could not load the configuration profile: " + exception.Message);
            }
            // Stays null after a read or parse error, and also when the file holds the JSON
            // literal null, so neither case touches the device.
            if (loadedDeviceConfigGeneric != null)
            {
                // The non-null assertion relies on the connection check at the top, which fails
                // when no device is selected.
                deviceViewModel.SelectedDevice!.DeviceConfiguration = loadedDeviceConfigGeneric;
                deviceViewModel.UpdateDeviceConfiguration(loadedDeviceConfigGeneric, true);
            }
        }

        this.Close();
    }

    private async void SaveNewConfigButton_Click(object? sender, RoutedEventArgs e)
    {
        if (!IsFogCannonConnected())
        {
            await ShowConnectionRequiredMessage();
            return;
        }

        var path = Path.Combine(configProfileFolder, $"{configSaveName}.json");

        if (path != null)
        {
            // Writes the configuration as the view model currently holds it, replacing any profile
            // of the same name.
            var deviceConfigSaveToFile = JsonSerializer.Serialize(deviceViewModel.SelectedDevice!.DeviceConfiguration);
            await File.WriteAllTextAsync(path, deviceConfigSaveToFile);
        }

        this.Close();
    }

    private async void SaveExistingConfigButton_Click(object? sender, RoutedEventArgs e)
    {
        if (!IsFogCannonConnected())
        {
            await ShowConnectionRequiredMessage();
            return;
        }

        var saveProfileDialog = new FilePickerSaveOptions
        {
            Title = "Save Configuration",
            FileTypeChoices = new[]
            {
                new FilePickerFileType("JSON files")
                {
                    Patterns = new[] { "*.json" }
                }
            }
        };

        // Cancelling the picker yields null, as does a location without a local path; in either
        // case nothing is written.
        var result = (await StorageProvider.SaveFilePickerAsync(saveProfileDialog))?.TryGetLocalPath();

        if (result != null)
        {
            var deviceConfigSaveToFile = JsonSerializer.Serialize(deviceViewModel.SelectedDevice!.DeviceConfiguration);
            await File.WriteAllTextAsync(result, deviceConfigSaveToFile);
        }

        this.Close();
    }

    private void CancelButton_Click(object? sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private bool IsFogCannonConnected()
    {
        // Any missing link in the chain counts as not connected.
        if (deviceViewModel == null) return false;
        if (deviceViewModel.SelectedDevice == null) return false;
        if (deviceViewModel.SelectedDevice.SerialNumber == null) return false;
        return deviceViewModel.IsConnected(deviceViewModel.SelectedDevice.SerialNumber);
    }

    private async Task ShowConnectionRequiredMessage()
    {
        // The message box is owned by the main window, not this dialog. With no classic desktop
        // lifetime or no main window nothing is shown and the handler simply returns.
        switch (Avalonia.Application.Current.ApplicationLifetime)
        {
            case IClassicDesktopStyleApplicationLifetime desktop:
                var main = desktop.MainWindow;
                if (main != null)
                {
                    SimpleMessageBox messageBox = new SimpleMessageBox("Connection Required", "Please connect fog cannon.");
                    await messageBox.ShowDialog(main);
                }
                break;
        }
    }

    /// <summary>
    /// Completes only when the dialog is closed, so callers awaiting it resume after the user has
    /// finished.
    /// </summary>
    public async Task Show(Window owner)
    {
        await ShowDialog(owner);
    }
}
