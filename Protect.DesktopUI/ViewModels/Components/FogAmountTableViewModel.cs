/*
 * Fills a grid with the fog volume and pulse time for each setting of DIP switches 2 to 4 on the
 * selected device. The eight rows are rebuilt when the device changes or is updated. They are also
 * built once in the constructor, so the table is filled before any event arrives. Volumes come
 * from FogAmountHelper.ResolveShotVolume using the selected device, and only the last two rows can
 * show a pulse time.
 */
using Avalonia.Threading;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.Infrastructure.Helpers;

using System.Collections.Generic;
using System.Collections.ObjectModel;

using AutoMapper;
using Protect.DesktopUI.Localization;
using DynamicData;

namespace Protect.DesktopUI.ViewModels.Components
{
    public class FogAmountTableViewModel : DeviceEventsViewModelBase, IFogAmountTableViewModel
    {
		public ObservableCollection<DipSwitchFogAmountDataGridTemplate> Items { get; } = new ObservableCollection<DipSwitchFogAmountDataGridTemplate>();
		private readonly IDeviceViewModel deviceViewModel;
		public FogAmountTableViewModel(IDeviceViewModel deviceViewModel) : base(typeof(FogAmountTableViewModel), deviceViewModel)
		{
			this.deviceViewModel = deviceViewModel;
			RefreshItems();
		}

		/// <summary>
		/// The table is rebuilt for the new device before the base class handles the event.
		/// </summary>
		protected override void OnDeviceChanged(object sender, DeviceEventArgs e)
		{
			RefreshItems();
			base.OnDeviceChanged(sender, e);
		}

		protected override void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			RefreshItems();
			base.OnDeviceUpdated(sender, e);
		}

		/// <summary>
		/// Clears and re-adds all rows instead of editing them in place. Rows run from all switches
		/// off to all on, with Dip2 changing fastest, like a three-bit count.
		/// </summary>
		private void RefreshItems()
		{
			Items.Clear();
			// PulseTime is "-" except in the last two rows, where Dip3 and Dip4 are both on. With
			// Dip2 off the row reads PulseTimeDip6, and with Dip2 on it reads PulseTimeDip7. The
			// value is followed by the localized MinutesShort text, or is empty when the device or
			// value is null.
			Items.AddRange(new DipSwitchFogAmountDataGridTemplate[]
			{
				new DipSwitchFogAmountDataGridTemplate()
				{
					// With all three switches off, no volume is resolved and both cells show "-".
					Dip2 = "OFF",
					Dip3 = "OFF",
					Dip4 = "OFF",
					Volume = "-",
					PulseTime = "-"
				},
				new DipSwitchFogAmountDataGridTemplate()
				{
					Dip2 = "ON",
					Dip3 = "OFF",
					Dip4 = "OFF",
					Volume = FogAmountHelper.ResolveShotVolume(true, false, false, deviceViewModel.SelectedDevice).ToString(),
					PulseTime = "-"
				},
				new DipSwitchFogAmountDataGridTemplate()
				{
					Dip2 = "OFF",
					Dip3 = "ON",
					Dip4 = "OFF",
					Volume = FogAmountHelper.ResolveShotVolume(false, true, false, deviceViewModel.SelectedDevice).ToString(),
					PulseTime = "-"
				},
				new DipSwitchFogAmountDataGridTemplate()
				{
					Dip2 = "ON",
					Dip3 = "ON",
					Dip4 = "OFF",
					Volume = FogAmountHelper.ResolveShotVolume(true, true, false, deviceViewModel.SelectedDevice).ToString(),
					PulseTime = "-"
				},
				new DipSwitchFogAmountDataGridTemplate()
				{
					Dip2 = "OFF",
					Dip3 = "OFF",
					Dip4 = "ON",
					Volume = FogAmountHelper.ResolveShotVolume(false, false, true, deviceViewModel.SelectedDevice).ToString(),
					PulseTime = "-"
				},
				new DipSwitchFogAmountDataGridTemplate()
				{
					Dip2 = "ON",
					Dip3 = "OFF",
					Dip4 = "ON",
					Volume = FogAmountHelper.ResolveShotVolume(true, false, true, deviceViewModel.SelectedDevice).ToString(),
					PulseTime = "-"
				},
				new DipSwitchFogAmountDataGridTemplate()
				{
					Dip2 = "OFF",
					Dip3 = "ON",
					Dip4 = "ON",
					Volume = FogAmountHelper.ResolveShotVolume(false, true, true, deviceViewModel.SelectedDevice).ToString(),
					PulseTime = deviceViewModel.SelectedDevice?.PulseTimeDip6 is not null ? $"{deviceViewModel.SelectedDevice.PulseTimeDip6} {Localizer.Instance["MinutesShort"]}" : string.Empty
				},
				new DipSwitchFogAmountDataGridTemplate()
				{
					Dip2 = "ON",
					Dip3 = "ON",
					Dip4 = "ON",
					Volume = FogAmountHelper.ResolveShotVolume(true, true, true, deviceViewModel.SelectedDevice).ToString(),
					PulseTime = deviceViewModel.SelectedDevice?.PulseTimeDip7 is not null ? $"{deviceViewModel.SelectedDevice.PulseTimeDip7} {Localizer.Instance["MinutesShort"]}" : string.Empty
				}
			});
		}
	}
}
