/*
 * Common ReactiveUI base for the view models, adding no members.
 */
using Avalonia.Controls;
using Avalonia.Platform;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels;

public class ViewModelBase : ReactiveObject
{
}
