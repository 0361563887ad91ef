/*
 * Exposes the selected device's heater readings as display text. The temperature text and both
 * error flags are derived from the device's error codes. The status text chooses between energy
 * saving, a disabled state and the fog status, based on device status, disarm and configuration.
 */
using Avalonia.Threading;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using Protect.DesktopUI.Localization;
using System.Linq;
using System.Reactive.Linq;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceReadingViewModels;

public class RadiatorReadingViewModel : DeviceEventsViewModelBase, IRadiatorReadingViewModel
{
	private readonly IDeviceViewModel deviceViewModel;

	public RadiatorReadingViewModel(IDeviceViewModel deviceViewModel)
		: base(typeof(RadiatorReadingViewModel), deviceViewModel)
	{
		this.deviceViewModel = deviceViewModel;
	}

	public string? HeaterTemperature => getHeaterTemperature();

	public string? HeaterStatus => GetHeaterStatus();

	/// <summary>
	/// This is a range check on enum order, so any code from E5 through E7 counts, while the sensor
	/// flag below counts only E5 and E7. Both flags are null when there is no device.
	/// </summary>
	public bool? TemperatureOutOfRange => deviceViewModel.SelectedDevice?.Errors.Any((x) => x is >= ErrorCode.E5 and <= ErrorCode.E7);
	public bool? TemperatureSensorError => deviceViewModel.SelectedDevice?.Errors.Any(x => x is ErrorCode.E5 or ErrorCode.E7);
	
	private string? getHeaterTemperature()
	{
		// "!" remains whenever the sensor flag is not false, so an E5 or E7 hides the number. A
		// reading of 72.8 shows as "72 °C" because the cast truncates.
		string? temperatureReading = "!";
		if (deviceViewModel.SelectedDevice?.HeaterTemperature == null) temperatureReading = null;
		else if (TemperatureSensorError == false) 
			temperatureReading = $"{(int)deviceViewModel.SelectedDevice.HeaterTemperature} °C";
		return temperatureReading;
	}

	private string? GetHeaterStatus()
	{
		var selectedDevice = deviceViewModel.SelectedDevice;
		// The energy saving text applies only to a disabled device with energy saving active;
		// otherwise the code falls through.
		if (IsDisabled(selectedDevice))
		{
			if (IsEnergySavingActive(selectedDevice?.DeviceConfiguration))
			{
				return Localizer.Instance["EnergySaving"];
			}
		}
		if (selectedDevice?.Status == DeviceStatus.Error)
		{
			// An error with disarm triggered reads as Disabled, and other errors show the fog
			// status.
			return selectedDevice.DisarmTriggered ?
				DeviceStatus.Disabled.Translate() :
				selectedDevice.FogStatus?.Translate();
		}
		return selectedDevice?.FogStatus?.Translate();
	}

	private static bool IsDisabled(Device? device)
	{
		return device?.Status == DeviceStatus.Disabled || (device?.Status == DeviceStatus.Error && device.DisarmTriggered);
	}

	private static bool IsEnergySavingActive(DeviceConfiguration? configuration)
	{
		if (configuration == null)
		{
			return false;
		}
		// When PcMode is false, DIP switch 1 decides, with null treated as off. Otherwise only the
		// Low or Lowest energy saving mode counts.
		if (configuration.PcMode == false)
		{
			return configuration.DipSwitch1 ?? false;
		}
		else
		{
			return configuration.EnergySavingMode is EnergySavingMode.Low or EnergySavingMode.Lowest;
		}
	}
}
