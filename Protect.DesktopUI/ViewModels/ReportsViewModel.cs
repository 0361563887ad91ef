/*
 * Backs the reports page for the selected device. It lists that device's reports, builds its
 * location and address lines, shows one report in a browser view and opens its report folder in
 * Explorer. Items is rebuilt by Refresh, which runs on each device change and when the tab bar
 * jumps to reports. Each ReportTemplate gets ShowBrowserView as its callback, so choosing a report
 * sets CurrentBrowserPath and then shows the view. BrowserGoBack only hides the view and leaves
 * the last path in place.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using DynamicData;
using Protect.Architecture.EventArgs;
using Protect.Architecture.Services;
using Protect.DesktopUI.ViewModels.Templates;
using Microsoft.Extensions.Logging;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels;

public class ReportsViewModel : DeviceEventsViewModelBase, IReportsViewModel
{
    public ReportsViewModel(IDeviceViewModel deviceViewModel,
                            IReportService reportService,
                            ILogger<ReportsViewModel> logger)
        : base(typeof(ReportsViewModel), deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
        this.reportService = reportService;
        this.logger = logger;
    }

    private readonly IDeviceViewModel deviceViewModel;
    private readonly IReportService reportService;
    private readonly ILogger<ReportsViewModel> logger;

    public ObservableCollection<ReportTemplate> Items { get; } = new();

    /// <summary>
    /// The base handler runs before the list is reloaded for the new device.
    /// </summary>
    protected override void OnDeviceChanged(object sender, DeviceEventArgs e)
    {
        base.OnDeviceChanged(sender, e);
        Refresh();
    }

    /// <summary>
    /// Joins customer name and machine location with ", " and skips blank parts: ("A", "B") gives
    /// "A, B", ("", "B") gives "B", and both blank gives an empty string. Null is returned only
    /// when no device is selected.
    /// </summary>
    public string Location
    {
        get
        {
            if (deviceViewModel.SelectedDevice != null)
            {
                var customerName = deviceViewModel.SelectedDevice?.Identity?.CustomerName;
                var machineLocation = deviceViewModel.SelectedDevice?.Identity?.MachineLocation;
                var result = new StringBuilder();
                if (!string.IsNullOrWhiteSpace(customerName))
                {
                    result.Append(customerName);
                }
                if (!string.IsNullOrWhiteSpace(machineLocation))
                {
                    if (result.Length > 0)
                    {
                        result.Append(", ");
                    }
                    result.Append(machineLocation);
                }
                return result.ToString();
            }
            return null;
        }
    }

    /// <summary>
    /// Same joining rule as Location, applied to street and city. A selected device without
    /// Identity yields an empty string, not null.
    /// </summary>
    public string Address
    {
        get
        {
            if (deviceViewModel.SelectedDevice != null)
            {
                var street = deviceViewModel.SelectedDevice?.Identity?.Street;
                var city = deviceViewModel.SelectedDevice?.Identity?.City;
                var result = new StringBuilder();
                if (!string.IsNullOrWhiteSpace(street))
                {
                    result.Append(street);
                }
                if (!string.IsNullOrWhiteSpace(city))
                {
                    if (result.Length > 0)
                    {
                        result.Append(", ");
                    }
                    result.Append(city);
                }
                return result.ToString();
            }
            return null;
        }
    }
    
    private string currentBrowserPath;
    public string CurrentBrowserPath
    {
        get => currentBrowserPath;
        set => this.RaiseAndSetIfChanged(ref currentBrowserPath, value);
    }
    
    private bool browserViewVisible;
    public bool BrowserViewVisible
    {
        get => browserViewVisible;
        set => this.RaiseAndSetIfChanged(ref browserViewVisible, value);
    }

    public void ShowBrowserView(ReportTemplate reportTemplate)
    {
        // The path is updated before the view is made visible.
        CurrentBrowserPath = reportTemplate.ReportPath;
        BrowserViewVisible = true;
    }
    
    public void BrowserGoBack()
    {
        BrowserViewVisible = false;
    }
    
    public void OpenReportsDirectory()
    {
        var serialNumber = deviceViewModel.SelectedDevice?.SerialNumber;
        // With a selected serial number the folder is ReportsDirPath combined with that serial.
        // With no device the reports root itself is opened.
        var path = serialNumber != null ? System.IO.Path.Combine(reportService.ReportsDirPath, serialNumber) : reportService.ReportsDirPath;
        // A missing folder only produces a logged warning, and no Explorer window opens.
        if (System.IO.Directory.Exists(path))
        {
            System.Diagnostics.Process.Start("explorer.exe", path);
            return;
        }
        logger.LogWarning($"Directory do not exist: {path}");
    }
    
    /// <summary>
    /// When no device or serial number is selected, nothing happens and the previous list stays.
    /// Otherwise the list is cleared and refilled from GetReports, newest date first, with equal
    /// dates ordered by title.
    /// </summary>
    public void Refresh()
    {
        var serialNumber = deviceViewModel.SelectedDevice?.SerialNumber;
        if (serialNumber != null)
        {
            Items.Clear();
            var reports = reportService.GetReports(serialNumber);    
            Items.AddRange(reports.Select(x => new ReportTemplate(x, ShowBrowserView)).OrderByDescending(x => x.Date).ThenBy(x => x.Title));        
        }
    }
}
