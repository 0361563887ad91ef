/*
 * Lists configuration profiles, taken from files on disk or picked by the user, and applies the
 * chosen one to the selected device when the guide moves on. Each ProfileItemTemplate holds the
 * view model's private select handler. Setting its Selected to true records the choice, allows the
 * next step and clears every other profile. GoNextEvent then runs LoadSelectedConfig, which reads
 * and deserializes the file and pushes it to the device view model. HasLoadedConfig prevents a
 * second load until another profile is chosen.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;
using Material.Styles;
using Protect.Architecture.Models;
using Protect.DesktopUI.Utility.Helpers;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.IO;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
  public class PcGuideConfigProfileViewModel : StepperViewModel, IPcGuideConfigProfileViewModel
  {
    private ProfileItemTemplate? selectedProfile;
    private IDeviceViewModel deviceViewModel;
    public bool HasLoadedConfig;

    private event EventHandler<ProfileItemTemplate> selectConfigEventHandler;

    public ObservableCollection<ProfileItemTemplate> Profiles { get; } = new ObservableCollection<ProfileItemTemplate>();

    public PcGuideConfigProfileViewModel(IDeviceViewModel deviceViewModel)
    {
      this.deviceViewModel = deviceViewModel;

      // Runs only when a profile's Selected becomes true. Resetting HasLoadedConfig makes the next
      // step load the newly chosen file even if an earlier one was already applied.
      selectConfigEventHandler += (o, chosenProfile) =>
      {
        HasLoadedConfig = false;
        selectedProfile = chosenProfile;

        CanGoNextProperty = true;

        foreach (var profile in Profiles)
        {
          if (profile == chosenProfile)
          {
            continue;
          }

          // Setting false through the property does not re-enter this handler. The change is
          // raised by hand because the setter raises nothing.
          profile.Selected = false;
          profile.RaisePropertyChanged(nameof(profile.Selected));
        }
      };

      // Loading waits for the step change, so clicking through profiles does not touch the device.
      GoNextEvent += LoadSelectedConfig;
    }

    public async void ImportConfig()
    {
      var openFileDialog = new FilePickerOpenOptions()
      {
        Title = "Open configuration file",
        FileTypeFilter = new List<FilePickerFileType>() { new("JSON files") { Patterns = new[] { "*.json" } } },
        AllowMultiple = false
      };

      var mainWindow = (Application.Current.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
      // Without a desktop main window no picker opens and the result stays null. Only the first
      // picked path is used.
      var result = mainWindow is not null ? (await mainWindow.StorageProvider.OpenFilePickerAsync(openFileDialog)).Select(file => file.TryGetLocalPath()).ToArray() : null;

      if (result is { Length: > 0 })
      {
        Profiles.Add(newConfigTemplate(result[0]));
      }
    }

    public void ImportSavedConfigs()
    {
      Profiles.Clear();
      // Every file in the profile folder becomes an entry, whatever its extension. Clearing first
      // keeps repeated calls from duplicating entries.
      foreach (var file in Directory.GetFiles(ApplicationFolderHelper.GetConfigProfileFolder()))
      {
        Profiles.Add(newConfigTemplate(file));
      }
    }

    public async void LoadSelectedConfig(object? o, EventArgs e)
    {
      // Expects a profile to have been selected first, because selectedProfile stays null until
      // the select handler has run.
      if (!HasLoadedConfig && selectedProfile!.Path is not null)
      {
        DeviceConfiguration? config = null;
        try
        {
          config = System.Text.Json.JsonSerializer.Deserialize<DeviceConfiguration>(await File.ReadAllTextAsync(selectedProfile.Path));
        }
        catch (Exception exception) when (exception is IOException or System.Text.Json.JsonException or UnauthorizedAccessException)
        {
          // An unreadable or malformed profile is reported, and nothing is applied.
          SnackbarHost.Post("Could not load the configuration profile: " + exception.Message);
        }
        if (config is not null)
        {
          // The configuration is stored on the device before it is sent. HasLoadedConfig is set
          // only on success, so a failed read is tried again on the next step change.
          deviceViewModel.SelectedDevice!.DeviceConfiguration = config;

          deviceViewModel.UpdateDeviceConfiguration(config, false);
          HasLoadedConfig = true;
        }
      }
    }

    private ProfileItemTemplate newConfigTemplate(string path)
    {
      var name = Path.GetFileNameWithoutExtension(path);
      var dateCreated = File.GetCreationTime(path).ToLocalTime();

      // Every template shares the same handler, which is how a selection reaches this view model.
      return new ProfileItemTemplate(selectConfigEventHandler)
      {
        Title = name,
        Date = dateCreated.ToString(),
        Path = path,
      };
    }
  }

  public class ProfileItemTemplate : ViewModelBase
  {
    private event EventHandler<ProfileItemTemplate> selectConfigEventHandler;

    /// <summary>
    /// A new GUID per item gives each profile its own group name.
    /// </summary>
    public string ProfileItemGroupName { get; } = Guid.NewGuid().ToString();

    public ProfileItemTemplate(EventHandler<ProfileItemTemplate> selectConfigEventHandler)
    {
      this.selectConfigEventHandler = selectConfigEventHandler;
    }

    public string Title { get; set; }
    public string Description { get; set; }
    public string? Path { get; set; }
    public string? Date { get; set; }
    public bool EditTitleEnabled { get; set; }

    private bool _selected { get; set; }
    public bool Selected
    {
      get
      {
        return _selected;
      }
      set
      {
        _selected = value;
        if (value)
        {
          // Only selection is reported; the handler then deselects the others.
          selectConfigEventHandler.Invoke(this, this);
        }
      }
    }

    public void EditTitle()
    {
    }
  }
}
