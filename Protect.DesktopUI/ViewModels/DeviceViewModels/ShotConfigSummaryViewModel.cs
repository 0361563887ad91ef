/*
 * Builds two fixed lists of templates for a shot configuration summary, and each template receives
 * the shared device view model. Both lists are filled once in the constructor and are not changed
 * afterwards in this class.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels.Templates;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels;

public class ShotConfigSummaryViewModel : DeviceEventsViewModelBase, IShotConfigSummaryViewModel
{
    private readonly IDeviceViewModel deviceViewModel;

    public ObservableCollection<ShotTriggerTemplate> ShotTriggerTemplates { get; } =
        new ObservableCollection<ShotTriggerTemplate>();

    public ObservableCollection<ShotTypeTemplate> ShotTypeTemplates { get; } =
        new ObservableCollection<ShotTypeTemplate>();

    public ShotConfigSummaryViewModel(IDeviceViewModel deviceViewModel) : base(typeof(ShotConfigSummaryViewModel),
        deviceViewModel)
    {
        this.deviceViewModel = deviceViewModel;
        Initialize();
    }

    private void Initialize()
    {
        InitializeShotTriggerTemplates();
        InitializeShotTypeTemplates();
    }

    private void InitializeShotTriggerTemplates()
    {
        // Primary is moved to the front. The other trigger types keep their enum order.
        var triggerTypes = Enum.GetValues<TriggerType>().ToList();
        // Primary is a member of the enum, so First finds it and does not throw.
        var firstEntry = triggerTypes.First(x => x == TriggerType.Primary);
        triggerTypes.Remove(firstEntry);
        triggerTypes.Insert(0, firstEntry);

        foreach (var triggerType in triggerTypes)
            ShotTriggerTemplates.Add(new ShotTriggerTemplate(deviceViewModel, triggerType));
    }

    private void InitializeShotTypeTemplates()
    {
        // Adds four shot type templates with the indices 0 through 3, in ascending order.
        ShotTypeTemplates.Add(new ShotTypeTemplate(deviceViewModel, 0));
        ShotTypeTemplates.Add(new ShotTypeTemplate(deviceViewModel, 1));
        ShotTypeTemplates.Add(new ShotTypeTemplate(deviceViewModel, 2));
        ShotTypeTemplates.Add(new ShotTypeTemplate(deviceViewModel, 3));
    }
}
