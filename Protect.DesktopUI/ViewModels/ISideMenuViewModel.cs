/*
 * Side menu contract with visibility, an item-selected event, and Initialize, which SideMenuView
 * calls on pointer press.
 */
using System;

namespace Protect.DesktopUI.ViewModels;

public interface ISideMenuViewModel
{
    event EventHandler ItemSelectedEvent;

    bool IsVisible { get; set; }

    void Initialize();
}
