/*
 * Backs the instructions screen by listing instruction files from the instructions service as
 * templates sorted by name and then type. A chosen file opens either in an embedded browser view
 * or through the operating system shell. Location and Address build display strings from the
 * selected device's identity. Each template gets OpenFile as its callback, so opening flows from a
 * template back into this view model. BrowserGoBack only hides the browser view and leaves
 * CurrentBrowserPath as last set.
 */
using Microsoft.Extensions.Logging;
using Protect.Architecture.Services;
using Protect.DesktopUI.ViewModels.Templates;
using ReactiveUI;
using System.Text;
using System.Collections.ObjectModel;
using DynamicData;
using System.Linq;

namespace Protect.DesktopUI.ViewModels {
  public class InstructionsViewModel : DeviceEventsViewModelBase, IInstructionsViewModel {
    private readonly IDeviceViewModel deviceViewModel;
    private readonly IInstructionsService instructionsService;
    private readonly ILogger<InstructionsViewModel> logger;

    private bool browserViewVisible;
    /// <summary>
    /// Filled by LoadInstructionFiles, which the constructor calls once and which replaces the
    /// contents on each later call.
    /// </summary>
    public ObservableCollection<InstructionTemplate> Items { get; } = new ObservableCollection<InstructionTemplate>();

    public InstructionsViewModel(IDeviceViewModel deviceViewModel, IInstructionsService instructionsService, ILogger<InstructionsViewModel> logger) : base(typeof(InstructionsViewModel), deviceViewModel) {
      this.deviceViewModel = deviceViewModel;
      this.instructionsService = instructionsService;
      this.logger = logger;
      LoadInstructionFiles();
    }

    /// <summary>
    /// Null when no device is selected; otherwise joins the non-blank customer name and machine
    /// location with ", ". For example, "North" and "Hall 2" give "North, Hall 2", only "Hall 2"
    /// gives "Hall 2", and neither gives an empty string.
    /// </summary>
    public string Location {
      get {
        if (deviceViewModel.SelectedDevice != null) {
          string customerName = deviceViewModel.SelectedDevice?.Identity?.CustomerName;
          string machineLocation = deviceViewModel.SelectedDevice?.Identity?.MachineLocation;
          var locationString = new StringBuilder();

          if (!string.IsNullOrWhiteSpace(customerName))
            locationString.Append(customerName);

          if (!string.IsNullOrWhiteSpace(machineLocation)) {
            if (locationString.Length > 0)
              locationString.Append(", ");
            locationString.Append(machineLocation);
          }

          return locationString.ToString();
        }

        return null;
      }
    }

    /// <summary>
    /// Same rule as Location, applied to street and city.
    /// </summary>
    public string Address {
      get {
        if (deviceViewModel.SelectedDevice != null) {
          string street = deviceViewModel.SelectedDevice?.Identity?.Street;
          string city = deviceViewModel.SelectedDevice?.Identity?.City;
          var locationString = new StringBuilder();

          if (!string.IsNullOrWhiteSpace(street))
            locationString.Append(street);

          if (!string.IsNullOrWhiteSpace(city)) {
            if (locationString.Length > 0)
              locationString.Append(", ");
            locationString.Append(city);
          }

          return locationString.ToString();
        }

        return null;
      }
    }

    private string currentBrowserPath;
    public string CurrentBrowserPath { get => currentBrowserPath; set => this.RaiseAndSetIfChanged(ref currentBrowserPath, value); }

    public bool BrowserViewVisible { get => browserViewVisible; set => this.RaiseAndSetIfChanged(ref browserViewVisible, value); }

    public void OpenFile(InstructionTemplate instructionTemplate) {
      // Only a type exactly equal to "pdf" (case-sensitive) goes to the embedded browser; the path
      // is set before the view is made visible.
      if(instructionTemplate.Type == "pdf") {
        CurrentBrowserPath = instructionTemplate.FilePath;
        BrowserViewVisible = true;
        return;
      }

      // Other types go to the shell through UseShellExecute, so the operating system picks the
      // associated application; start failures are logged and not rethrown.
      try {
        var process = new System.Diagnostics.Process() {
          StartInfo = new System.Diagnostics.ProcessStartInfo(instructionTemplate.FilePath) {
            UseShellExecute = true
          }
        };
        process.Start();
      } catch(System.Exception ex) {
        logger.LogError(ex, $"Error happened while trying to open file: {instructionTemplate.FilePath}");
      }
    }

    public void BrowserGoBack() {
      BrowserViewVisible = false;
    }

    public void OpenInstructionsDirectory() {
      string instructionsDirPath = instructionsService.InstructionsDirPath;
      // Explorer is launched only for an existing directory; otherwise the path is logged as an
      // error and nothing else happens.
      if(System.IO.Directory.Exists(instructionsDirPath)) {
        System.Diagnostics.Process.Start("explorer.exe", instructionsDirPath);
        return;
      }

      logger.LogError($"Directory do not exist: {instructionsDirPath}");
    }

    public void LoadInstructionFiles() {
      var instructionFiles = instructionsService.GetInstructionFiles();
      // Clearing first lets repeated calls refresh the list without duplicates; equal names are
      // ordered by type.
      Items.Clear();
      Items.AddRange(instructionFiles.Select(x => {
        return new InstructionTemplate(x, OpenFile);
      }).OrderBy(x =>  x.Name).ThenBy(x=> x.Type));
    }
  }
}
