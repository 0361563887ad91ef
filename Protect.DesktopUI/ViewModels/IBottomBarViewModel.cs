/*
 * Bottom bar contract that exposes the app version text and a settable visibility, raises four
 * events, and offers a method to request a diagnostics unlock.
 */
using System;

namespace Protect.DesktopUI.ViewModels;

public interface IBottomBarViewModel
{
    event EventHandler StartInstallationEvent;
    event EventHandler StartServiceEvent;
    event EventHandler ServiceModeEnabled;
    event EventHandler DiagnosticsUnlocked;

    string AppVersionText { get; }
    bool IsVisible { get; set; }

    void RequestDiagnosticsUnlock();
}
