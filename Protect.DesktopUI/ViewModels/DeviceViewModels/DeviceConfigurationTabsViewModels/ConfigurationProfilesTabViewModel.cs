/*
 * Loads, saves and exports the selected device's configuration as JSON files. Each action first
 * checks that the selected device has a serial number and is connected, and shows a message box if
 * not. Save writes into the ConfigProfiles folder using configSaveName as the file name. Load
 * picks a file, starting in that folder, and applies it to the device. Export lets the user choose
 * any path. The file pickers and the message box use the desktop main window, which is looked up
 * lazily.
 */
using Avalonia.Controls;
using KellermanSoftware.CompareNetObjects;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Microsoft.Extensions.Logging;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.Utility.Helpers;
using Protect.DesktopUI.ViewModels.CustomEventArgs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Protect.DesktopUI.Views;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceConfigurationTabsViewModels;

public class ConfigurationProfilesTabViewModel : DeviceEventsViewModelBase, IConfigurationProfilesTabViewModel

{
	private readonly IDeviceViewModel deviceViewModel;
	private string? _configSaveName;

	public readonly string configProfileFolder;

	/// <summary>
	/// Until a name is set, the first read copies the selected device's MachineName and keeps it,
	/// so reading then requires a selected device. Setting null brings this default back.
	/// </summary>
	public string configSaveName
	{
		get
		{
			if (_configSaveName == null)
			{
				_configSaveName = deviceViewModel.SelectedDevice!.MachineName;
			}
			return _configSaveName ?? "";
		}
		set
		{
			_configSaveName = value;
		}
	}

	private Window? _mainWindow;
	/// <summary>
	/// Resolved from the classic desktop lifetime on first use and cached once found; it stays null
	/// under other lifetimes.
	/// </summary>
	private Window? mainWindow
	{
		get
		{
			if (_mainWindow is null)
			{
				_mainWindow = (Avalonia.Application.Current!.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;
			}
			return _mainWindow;
		}
		set
		{
			_mainWindow = value;
		}
	}
	public ConfigurationProfilesTabViewModel(IDeviceViewModel deviceViewModel)
		: base(typeof(ConfigurationProfilesTabViewModel), deviceViewModel)
	{
		this.deviceViewModel = deviceViewModel;
		// Creates the profile folder up front so both Save and the Load picker's start location
		// can rely on it.
		configProfileFolder = ApplicationFolderHelper.GetConfigProfileFolder();
	}

	public async Task LoadProfile()
	{
		if (!IsFogCannonConnected())
		{
			await ShowConnectionRequiredMessage();
			return;
		}

		FilePickerOpenOptions dlg = new FilePickerOpenOptions();
		dlg.Title = "Load Configuration";
		dlg.FileTypeFilter = new List<FilePickerFileType>()
		{
			new FilePickerFileType("JSON files")
			{
				Patterns = new[] { "*.json" }
			}
		};
		dlg.AllowMultiple = false;
		dlg.SuggestedStartLocation = await mainWindow!.StorageProvider.TryGetFolderFromPathAsync(configProfileFolder);

		// Only the first chosen file is used. A cancelled picker gives an empty array, and nothing
		// happens.
		var result = (await mainWindow!.StorageProvider.OpenFilePickerAsync(dlg)).Select(file => file.TryGetLocalPath()).ToArray();
		if (result != null && result.Length > 0) {
			var jsonText = await File.ReadAllTextAsync(result[0]);
			var newDeviceConfig = JsonSerializer.Deserialize<DeviceConfiguration>(jsonText);

			if (newDeviceConfig != null)
			{
				// The configuration is assigned to the device model and then passed to
				// UpdateDeviceConfiguration with true. A file that deserializes to null changes
				// nothing.
				deviceViewModel.SelectedDevice!.DeviceConfiguration = newDeviceConfig;
				deviceViewModel.UpdateDeviceConfiguration(newDeviceConfig, true);
			}
		}
	}

	public async Task SaveProfile()
	{
		if (!IsFogCannonConnected())
		{
			await ShowConnectionRequiredMessage();
			return;
		}
		// A name of "Stage A" writes "Stage A.json" in the profile folder, replacing any existing
		// file with that name.
		var configPath = Path.Combine(configProfileFolder, configSaveName + ".json");
		if (configPath != null)
		{
			string jsonString = JsonSerializer.Serialize(deviceViewModel.SelectedDevice!.DeviceConfiguration);
			await File.WriteAllTextAsync(configPath, jsonString);
		}
	}

	public async Task ExportProfile()
	{
		if (!IsFogCannonConnected())
		{
			await ShowConnectionRequiredMessage();
			return;
		}
		var saveFileDialog = new FilePickerSaveOptions();
		saveFileDialog.Title = "Save Configuration";
		saveFileDialog.FileTypeChoices = new List<FilePickerFileType>()
		{
			new FilePickerFileType("JSON files")
			{
				Patterns = new[] { "*.json" }
			}
		};

		// A cancelled dialog gives null, and nothing is written.
		var itemPath = (await mainWindow!.StorageProvider.SaveFilePickerAsync(saveFileDialog))?.TryGetLocalPath();
		if (itemPath != null)
		{
			string jsonString = JsonSerializer.Serialize(deviceViewModel.SelectedDevice!.DeviceConfiguration);
			await File.WriteAllTextAsync(itemPath, jsonString);
		}
	}

	/// <summary>
	/// Returns false for a missing view model, device or serial number. Otherwise it asks the view
	/// model whether that serial number is connected.
	/// </summary>
	private bool IsFogCannonConnected()
	{
		if (deviceViewModel == null)
		{
			return false;
		}

		if (deviceViewModel.SelectedDevice == null)
		{
			return false;
		}

		if (deviceViewModel.SelectedDevice.SerialNumber == null)
		{
			return false;
		}

		return deviceViewModel.IsConnected(deviceViewModel.SelectedDevice.SerialNumber);
	}

	private async Task ShowConnectionRequiredMessage()
	{
		var connectionMessageBox = new SimpleMessageBox("Connection Required", "Please connect fog cannon.");
		await connectionMessageBox.ShowDialog(mainWindow);
	}
}
