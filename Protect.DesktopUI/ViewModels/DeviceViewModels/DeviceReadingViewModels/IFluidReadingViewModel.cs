/*
 * Contract that exposes a read-only ShotsLeft count, which is nullable so it can hold no value.
 */
namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;

public interface IFluidReadingViewModel
{
    int? ShotsLeft { get; }
}
