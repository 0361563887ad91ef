/*
 * Wraps one optional shot configuration view model so a list item can bind to it through
 * ShotConfig.
 */
using Protect.DesktopUI.ViewModels.DeviceViewModels;

namespace Protect.DesktopUI.ViewModels.Templates
{
    public class OptionalShotItemTemplate
    {
        public OptionalShotItemTemplate(IOptionalShotConfigViewModel shotConfig)
        {
            ShotConfig = shotConfig;
        }

        public IOptionalShotConfigViewModel ShotConfig { get; }
    }
}
