/*
 * Builds the shared CompareLogic instance used to compare model objects for differences.
 */
using KellermanSoftware.CompareNetObjects;
using Protect.Architecture.Models;

namespace Protect.DesktopUI.Configuration
{
    public static class CompareLogicSetup
    {
        public static CompareLogic CreateCompareLogic()
        {
            var compareLogic = new CompareLogic();

            // Both difference caps are raised to int.MaxValue so a comparison reports every
            // difference. Device clock values never count as a change.
            compareLogic.Config.MaxDifferences = int.MaxValue;
            compareLogic.Config.MaxByteArrayDifferences = int.MaxValue;
            compareLogic.Config.IgnoreProperty<Device>(x => x.DeviceClock);

            return compareLogic;
        }
    }
}
