/*
 * Holds the answers from the DIP-switch visibility test step: two checkbox flags, a yes/no choice
 * and a free comment. Device change and update events re-raise all properties. Reset clears every
 * answer and then does the same.
 */
using System;
using Protect.Architecture.Models;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.ViewModels.Enums;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.DesktopUI.ViewModels.StepperViewModels;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.DipSwitchMode;

public class DipGuideVisibilityTestViewModel : StepperViewModel, IDipGuideVisibilityTestViewModel, IResetModel
{
    private YesNoOption? testPerformed;

    public DipGuideVisibilityTestViewModel(
        IDeviceViewModel deviceViewModel)
    {
        // The device view model is not stored, but its events keep this instance referenced
        // through the handler delegates.
        deviceViewModel.DeviceChanged += OnDeviceChanged;
        deviceViewModel.DeviceUpdated += OnDeviceUpdated;
    }

    /// <summary>
    /// A new GUID per instance gives its radio buttons a group name that no other instance shares.
    /// </summary>
    public string TestPerformedGroupName { get; } = Guid.NewGuid().ToString();

    public bool ShotTriggerOk { get; set; }

    public bool FogWasSufficient { get; set; }

    public YesNoOption? TestPerformed
    {
        get => testPerformed;
        // This is the only answer that raises its own notification, and only when the value
        // actually changes.
        set => this.RaiseAndSetIfChanged(ref testPerformed, value);
    }

    public string? Comment { get; set; }

    private void OnDeviceUpdated(object? sender, Architecture.EventArgs.DeviceEventArgs e)
    {
        this.RaiseAllProperties(GetType());
    }

    private void OnDeviceChanged(object? sender, Architecture.EventArgs.DeviceEventArgs e)
    {
        this.RaiseAllProperties(GetType());
    }

    public void Reset()
    {
        ShotTriggerOk = false;
        FogWasSufficient = false;
        TestPerformed = null;
        Comment = null;

        // Required because the checkbox and comment properties raise no notification in their
        // setters.
        this.RaiseAllProperties(GetType());
    }
}
