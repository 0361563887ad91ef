/*
 * Presents the configuration of the device selected in deviceViewModel as bindable properties for
 * a settings view and turns user edits into device commands. Almost every getter reads through
 * SelectedDevice.DeviceConfiguration on each call, and almost every setter builds a command for
 * UpdateDevice or RelayTest instead of changing local state, so displayed values follow the
 * configuration rather than the setter. ShotDelay is the exception: it writes the local
 * configuration before sending. The IP network settings are held in edit buffers and only sent
 * when Save is called. An event from the bottom bar switches editing on and off, and two reactive
 * subscriptions re-announce derived texts when their source properties change.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DynamicData.Binding;
using Protect.Architecture.Configuration;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.ViewModels.DeviceViewModels.DeviceConfigurationTabsViewModels;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.Infrastructure.Commands;
using ReactiveUI;

namespace Protect.DesktopUI.ViewModels.DeviceViewModels
{
    /// <summary>
    /// Before a device or its configuration is loaded, getters return null, false or a placeholder
    /// text, and setters return without sending anything. Every command carries the selected
    /// device's serial number, read at the moment the setter runs.
    /// </summary>
    public class DeviceConfigurationViewModel : DeviceEventsViewModelBase, IDeviceConfigurationViewModel
    {
        /// <summary>
        /// Source of the selected device and the channel for all outgoing commands; nothing here
        /// caches device values.
        /// </summary>
        private readonly IDeviceViewModel deviceViewModel;
        /// <summary>
        /// Only used to supply DefaultFireAlarmDelay when the shot delay is switched on from zero
        /// or no value.
        /// </summary>
        private readonly IDomainSettings domainSettings;
        /// <summary>
        /// Kept for its ServiceModeEnabled event, which the constructor subscribes to.
        /// </summary>
        private readonly IBottomBarViewModel bottomBarViewModel;

        public IConfigurationProfilesTabViewModel configurationProfilesTabViewModel { get; }

        /// <summary>
        /// While one of these flags is true, the matching IP getter shows the typed buffer instead
        /// of the device value. Save clears the five address flags; the network mode flag is never
        /// reset in this class, so a chosen mode stays pending after saving.
        /// </summary>
        bool bIP_Address_IsEdited = false;
        bool bIP_SubnetMask_IsEdited = false;
        bool bIP_Gateway_IsEdited = false;
        bool bIP_DNS1_IsEdited = false;
        bool bIP_DNS2_IsEdited = false;
        bool bIP_NetworkMode_IsEdited = false;

        /// <summary>
        /// Starts true, so the view is editable until the bottom bar reports otherwise.
        /// </summary>
        private bool deviceConfigurationEnabled = true;

        /// <summary>
        /// Filled once in the constructor with one template per enum value; the getters below look
        /// up these instances rather than creating new ones, so a picker bound to the collection
        /// can match the selection by reference.
        /// </summary>
        public ObservableCollection<EnergySavingModeTemplate> EnergySavingModes { get; } = new ObservableCollection<EnergySavingModeTemplate>();
        public ObservableCollection<IPNetworkModeTemplate> IPNetworkModes { get; } = new ObservableCollection<IPNetworkModeTemplate>();

        /// <summary>
        /// Typed IP text; it stays stored after its flag is cleared but is only returned while the
        /// flag is set.
        /// </summary>
        private string strIP_Address_Edit = "";
        private string strIP_SubnetMask_Edit = "";
        private string strIP_Gateway_Edit = "";
        private string strIP_DNS1_Edit = "";
        private string strIP_DNS2_Edit = "";

        public DeviceConfigurationViewModel(IDeviceViewModel deviceViewModel, IDomainSettings domainSettings, IBottomBarViewModel bottomBarViewModel, IConfigurationProfilesTabViewModel configurationProfilesTabViewModel) : base(typeof(DeviceConfigurationViewModel), deviceViewModel)
        {
            this.deviceViewModel = deviceViewModel;
            this.domainSettings = domainSettings;
            this.bottomBarViewModel = bottomBarViewModel;
            this.configurationProfilesTabViewModel = configurationProfilesTabViewModel;
            // The template order follows the numeric order of the enum values returned by
            // Enum.GetValues.
            foreach (EnergySavingMode energySavingMode in Enum.GetValues<EnergySavingMode>())
            {
                EnergySavingModes.Add(new EnergySavingModeTemplate(energySavingMode, deviceViewModel));
            }
            foreach (IPNetworkMode enum_mode in Enum.GetValues<IPNetworkMode>())
            {
                IPNetworkModes.Add(new IPNetworkModeTemplate(enum_mode, deviceViewModel));
            }
            // Set up here so the initial values of ShotDelayText, ShotDelayEnabled and HeatupTime
            // are announced as soon as the object exists.
            InitializePropertyChangedSpies();
            bottomBarViewModel.ServiceModeEnabled += BottomBarViewModel_ServiceModeEnabled;
        }

        private void BottomBarViewModel_ServiceModeEnabled(object sender, EventArgs e)
        {
            // The new state arrives as the sender object, not in the EventArgs; a sender that is
            // not a boxed bool is ignored and leaves the current state.
            if (sender is bool DeviceConfigureGeaendert)
            {
                DeviceConfigurationEnabled = DeviceConfigureGeaendert;
            }
        }
        public bool DeviceConfigurationEnabled
        {
            get => deviceConfigurationEnabled;
            // RaiseAndSetIfChanged only notifies when the value differs, so repeated events with
            // the same state cause no rebinding.
            set => this.RaiseAndSetIfChanged(ref deviceConfigurationEnabled, value, nameof(DeviceConfigurationEnabled));
        }
        private void InitializePropertyChangedSpies()
        {
            // Passing true also emits the current value at subscription, so both dependent
            // properties are raised once immediately and then whenever ShotDelay is raised, as the
            // ShotDelay setter does after writing the configuration.
            this.WhenPropertyChanged(model => model.ShotDelay, true).Subscribe(_ =>
            {
                this.RaisePropertyChanged(nameof(ShotDelayText));
                this.RaisePropertyChanged(nameof(ShotDelayEnabled));
            });
            // HeatupTime depends on the selected mode, so its text is refreshed whenever a change
            // of SelectedEnergySavingMode is announced.
            this.WhenPropertyChanged(model => model.SelectedEnergySavingMode, true).Subscribe(_ =>
            {
                this.RaisePropertyChanged(nameof(HeatupTime));

            });
        }


        public EnergySavingModeTemplate? SelectedEnergySavingMode
        {
            // Maps the configuration's mode to the matching template; any other value, or no
            // configuration, gives null, so the picker shows no selection.
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.EnergySavingMode switch
            {
                EnergySavingMode.None => EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.None),
                EnergySavingMode.Low => EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.Low),
                EnergySavingMode.Lowest => EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.Lowest),
                _ => null
            };

            set
            {
                // A null value or a missing configuration sends nothing.
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration is null || value is null)
                    return;
                // Switching to None is always allowed; switching to Low or Lowest is silently
                // refused while CanActivateEnergySavingMode is false, for example when any
                // optional shot has type Warning.
                if (value.EnergySavingMode != EnergySavingMode.None && !CanActivateEnergySavingMode)
                    return;
                // The setter changes nothing locally; since the getter reads the configuration,
                // the shown selection changes only when the configuration's EnergySavingMode does.
                deviceViewModel.UpdateDevice(new EnergyModeCommand(deviceViewModel.SelectedDevice.SerialNumber, value.EnergySavingMode));
            }
        }
        /// <summary>
        /// Checked by the SelectedEnergySavingMode setter before any mode other than None is sent.
        /// </summary>
        public bool CanActivateEnergySavingMode
        {
            get
            {
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration is null)
                    return false;
                // Any optional shot that is Panic or Warning forbids energy
                // saving. No loaded configuration also gives false.
                return !deviceViewModel.SelectedDevice.DeviceConfiguration.OptionalShotConfigurations.Any(x => x.ShotType == ShotType.Panic || x.ShotType == ShotType.Warning);
            }
        }

        public bool EnergySavingModeEnabled
        {
            // A null mode is not equal to None, so with no configuration this reports true.
            get => SelectedEnergySavingMode?.EnergySavingMode != EnergySavingMode.None;
            set
            {
                // The && binds tighter than ||, so this branch runs when value is true and the
                // mode is None, or whenever no mode can be read; both cases request Low, which the
                // mode setter drops when no configuration exists. Example: mode Lowest with value
                // true matches neither part, and the value check below is false too, so Lowest
                // stays.
                if (value == true && SelectedEnergySavingMode?.EnergySavingMode == EnergySavingMode.None || SelectedEnergySavingMode?.EnergySavingMode is null)
                {
                    SelectedEnergySavingMode = EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.Low);
                    return;
                }
                // Turning off from any readable mode requests None, which
                // CanActivateEnergySavingMode never blocks.
                if (value == false)
                {
                    SelectedEnergySavingMode = EnergySavingModes.FirstOrDefault(x => x.EnergySavingMode == EnergySavingMode.None);
                }
            }
        }

        public string HeatupTime
        {
            // Returns a single space for None or no mode; for Low and Lowest the localized
            // HeatupTime pattern is filled with the device's heat-up time for that level.
            get => SelectedEnergySavingMode?.EnergySavingMode switch
            {
                EnergySavingMode.None => " ",
                EnergySavingMode.Low => string.Format(Localizer.Instance["HeatupTime"], deviceViewModel.SelectedDevice?.LowEnergyModeHeatupTime),
                EnergySavingMode.Lowest => string.Format(Localizer.Instance["HeatupTime"], deviceViewModel.SelectedDevice?.LowestEnergyModeHeatupTime),
                null => " ",
            };
        }


        /// <summary>
        /// Any optional shot other than Inactive bound to trigger input 2 counts as occupying it. The
        /// result is null when no configuration is loaded.
        /// </summary>
        public bool? FireAlarmInputOccupied => deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations.Any(x => x.ShotType != ShotType.Inactive && x.TriggerInput == (int)TriggerType.Fire);

        /// <summary>
        /// A null delay is not equal to 0, so the switch reads as on when no configuration is
        /// loaded.
        /// </summary>
        public bool ShotDelayEnabled
        {
            get => ShotDelay != 0;
            set
            {
                // Turning on only fills in the domain default when there is no delay yet or it is
                // 0; an existing delay is kept. Example: delay 0 and value true sets
                // DefaultFireAlarmDelay; delay 5 and value true sends nothing.
                if (value == true && (ShotDelay == null || ShotDelay == 0))
                {
                    ShotDelay = domainSettings.DefaultFireAlarmDelay;
                    return;
                }
                if (value == false)
                {
                    // Off is written as 0 rather than null, because the ShotDelay setter ignores
                    // null.
                    ShotDelay = 0;
                }
            }
        }

        /// <summary>
        /// Writes the delay into the local configuration first so the text and enabled spies update
        /// at once, then resends the whole mandatory shot with every other field copied from the
        /// current configuration. Without a mandatory shot configuration nothing is written or sent.
        /// </summary>
        public int? ShotDelay
        {
            get
            {
                return deviceViewModel.SelectedDevice?.DeviceConfiguration?.ShotDelay;
            }
            set
            {
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration is not null && value is not null)
                {
                    // Written before the command, so the getter, which reads this field, returns
                    // the new value right away and the raise below lets the spies refresh the text
                    // and switch.
                    deviceViewModel.SelectedDevice.DeviceConfiguration.ShotDelay = value;
                    this.RaisePropertyChanged(nameof(ShotDelay));
                    var shotType = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.ShotType;
                    // ToList builds a new list of the current trigger inputs for the command; the
                    // empty list is only used if the chain yields null.
                    var triggerInputs = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.TriggerInputs.ToList()
                        ?? new System.Collections.Generic.List<int>();
                    var shotDelay = value;
                    var volumeToCover = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.VolumeToCover;
                    var pulseDuration = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.PulseDuration;
                    var visibility = deviceViewModel.SelectedDevice?.DeviceConfiguration?.MandatoryShotConfiguration?.Visibility;
                    // Every field except the delay is copied from the current mandatory shot, so
                    // the command changes only the delay; shotType!.Value relies on the mandatory
                    // shot having a type once the check above has passed.
                    deviceViewModel.UpdateDevice(new MandatoryShotCommand(deviceViewModel.SelectedDevice.SerialNumber,
                        shotType!.Value, triggerInputs, visibility, shotDelay, volumeToCover, pulseDuration));
                }
            }
        }

        /// <summary>
        /// Example: a delay of 10 with a SecondsShort entry of "s" gives "10 S"; with no
        /// configuration the number part is empty and the text starts with a space.
        /// </summary>
        public string ShotDelayText => $"{ShotDelay} {Localizer.Instance["SecondsShort"].ToUpperInvariant()}";

        /// <summary>
        /// Unlike the tamper and buzzer toggles below, this setter also requires a loaded
        /// configuration.
        /// </summary>
        public bool? BlockShotOnFireAlarm
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.BlockShotOnFireAlarm;
            set
            {
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration is not null && value is not null)
                {
                    deviceViewModel.UpdateDevice(new FireAlarmBlockShotCommand(deviceViewModel.SelectedDevice.SerialNumber, value.Value));
                }
            }
        }

        /// <summary>
        /// A missing polarity reads as false, since null equals High is false. Setting maps true to
        /// High and false to Low and goes through PrimaryPolarity, so the same checks apply.
        /// </summary>
        public bool? PrimaryPolarityToggle
        {
            get => PrimaryPolarity == Polarity.High;
            set
            {
                if (value is not null)
                    PrimaryPolarity = value.Value ? Polarity.High : Polarity.Low;
            }
        }
        /// <summary>
        /// The command takes all five input polarities at once, so the new primary value is sent
        /// with the other four read back from the configuration, which the check below guarantees
        /// is loaded.
        /// </summary>
        public Polarity? PrimaryPolarity
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityPrimary;

            set
            {
                if (value is not null)
                {
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration != null)
                    {
                        deviceViewModel.UpdateDevice(new PolarityCommand(deviceViewModel.SelectedDevice.SerialNumber, value, SecondaryPolarity, FirePolarity, TamperPolarity, AuxPolarity));
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as the primary toggle, for the secondary input.
        /// </summary>
        public bool? SecondaryPolarityToggle
        {
            get => SecondaryPolarity == Polarity.High;
            set
            {
                if (value is not null)
                    SecondaryPolarity = value.Value ? Polarity.High : Polarity.Low;
            }
        }
        /// <summary>
        /// Replaces only the second of the five values in PolarityCommand; the rest come from the
        /// current configuration.
        /// </summary>
        public Polarity? SecondaryPolarity
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolaritySecondary;

            set
            {
                if (value is not null)
                {
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration != null)
                    {
                        deviceViewModel.UpdateDevice(new PolarityCommand(deviceViewModel.SelectedDevice.SerialNumber, PrimaryPolarity, value, FirePolarity, TamperPolarity, AuxPolarity));
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as the primary toggle, for the fire input.
        /// </summary>
        public bool? FirePolarityToggle
        {
            get => FirePolarity == Polarity.High;
            set
            {
                if (value is not null)
                    FirePolarity = value.Value ? Polarity.High : Polarity.Low;
            }
        }
        /// <summary>
        /// Replaces only the third of the five values in PolarityCommand.
        /// </summary>
        public Polarity? FirePolarity
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityFire;

            set
            {
                if (value is not null)
                {
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration != null)
                    {
                        deviceViewModel.UpdateDevice(new PolarityCommand(deviceViewModel.SelectedDevice.SerialNumber, PrimaryPolarity, SecondaryPolarity, value, TamperPolarity, AuxPolarity));
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as the primary toggle, for the tamper input.
        /// </summary>
        public bool? TamperPolarityToggle
        {
            get => TamperPolarity == Polarity.High;
            set
            {
                if (value is not null)
                    TamperPolarity = value.Value ? Polarity.High : Polarity.Low;
            }
        }
        /// <summary>
        /// Replaces only the fourth of the five values in PolarityCommand.
        /// </summary>
        public Polarity? TamperPolarity
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityTamper;

            set
            {
                if (value is not null)
                {
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration != null)
                    {
                        deviceViewModel.UpdateDevice(new PolarityCommand(deviceViewModel.SelectedDevice.SerialNumber, PrimaryPolarity, SecondaryPolarity, FirePolarity, value, AuxPolarity));
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as the primary toggle, for the auxiliary input.
        /// </summary>
        public bool? AuxPolarityToggle
        {
            get => AuxPolarity == Polarity.High;
            set
            {
                if (value is not null)
                    AuxPolarity = value.Value ? Polarity.High : Polarity.Low;
            }
        }
        /// <summary>
        /// Replaces only the fifth of the five values in PolarityCommand.
        /// </summary>
        public Polarity? AuxPolarity
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityAux;

            set
            {
                if (value is not null)
                {
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration != null)
                    {
                        deviceViewModel.UpdateDevice(new PolarityCommand(deviceViewModel.SelectedDevice.SerialNumber, PrimaryPolarity, SecondaryPolarity, FirePolarity, TamperPolarity, value));
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as FireAlarmInputOccupied, applied to the tamper trigger input; null when no
        /// configuration is loaded.
        /// </summary>
        public bool? TamperInputOccupied =>
            deviceViewModel.SelectedDevice?.DeviceConfiguration?.OptionalShotConfigurations.Any(x => x.ShotType != ShotType.Inactive && x.TriggerInput == (int)TriggerType.Tamper);

        /// <summary>
        /// Only a selected device is required here, not a loaded configuration, so the command can
        /// be sent while the getter still returns null.
        /// </summary>
        public bool? TamperToggle
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.ExternalTamper;
            set
            {
                if (value is not null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.UpdateDevice(new TamperCommand(deviceViewModel.SelectedDevice.SerialNumber, value.Value));
                }
            }
        }

        /// <summary>
        /// Same checks as TamperToggle, sending an IRTamperCommand built from the internal tamper
        /// setting.
        /// </summary>
        public bool? IRTamperToggle
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.InternalTamperConfig;
            set
            {
                if (value is not null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.UpdateDevice(new IRTamperCommand(deviceViewModel.SelectedDevice.SerialNumber, value.Value));
                }
            }
        }

        /// <summary>
        /// Same checks as TamperToggle, sending a BuzzerCommand.
        /// </summary>
        public bool? BuzzerToggle
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.Buzzer;
            set
            {
                if (value is not null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.UpdateDevice(new BuzzerCommand(deviceViewModel.SelectedDevice.SerialNumber, value.Value));
                }
            }
        }

        /// <summary>
        /// The getter can change state: when the device is in DHCP and the pending mode is not
        /// Static_IP, the edit flag is dropped and the device value is shown. Example: device in
        /// DHCP, user picks Static_IP and types an address, so the typed text shows; switching the
        /// pending mode back to DHCP clears the flag, and the text stays hidden even if Static_IP
        /// is picked again until it is retyped.
        /// </summary>
        public String? IP_Address
        {
            get
            {
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.IPNetworkMode == IPNetworkMode.DHCP &&
                    !(bIP_NetworkMode_IsEdited && ipNetworkMode_Edit == IPNetworkMode.Static_IP))
                    bIP_Address_IsEdited = false;
                if (!bIP_Address_IsEdited)
                    return deviceViewModel.SelectedDevice?.DeviceConfiguration?.IP_Address;
                else
                    return strIP_Address_Edit;
            }
            // Only buffers the text; nothing reaches the device until Save.
            set
            {
                strIP_Address_Edit = value;
                bIP_Address_IsEdited = true;
            }
        }

        /// <summary>
        /// Same buffering and DHCP rule as IP_Address, for the subnet mask.
        /// </summary>
        public String? IP_SubnetMask
        {
            get
            {
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.IPNetworkMode == IPNetworkMode.DHCP &&
                    !(bIP_NetworkMode_IsEdited && ipNetworkMode_Edit == IPNetworkMode.Static_IP))
                    bIP_SubnetMask_IsEdited = false;
                if (!bIP_SubnetMask_IsEdited)
                    return deviceViewModel.SelectedDevice?.DeviceConfiguration?.IP_SubnetMask;
                else
                    return strIP_SubnetMask_Edit;
            }
            set
            {
                strIP_SubnetMask_Edit = value;
                bIP_SubnetMask_IsEdited = true;
            }
        }

        /// <summary>
        /// Same buffering and DHCP rule as IP_Address, for the gateway.
        /// </summary>
        public String? IP_Gateway
        {
            get
            {
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.IPNetworkMode == IPNetworkMode.DHCP &&
                    !(bIP_NetworkMode_IsEdited && ipNetworkMode_Edit == IPNetworkMode.Static_IP))
                    bIP_Gateway_IsEdited = false;
                if (!bIP_Gateway_IsEdited)
                    return deviceViewModel.SelectedDevice?.DeviceConfiguration?.IP_Gateway;
                else
                    return strIP_Gateway_Edit;
            }
            set
            {
                strIP_Gateway_Edit = value;
                bIP_Gateway_IsEdited = true;
            }
        }

        /// <summary>
        /// Same buffering and DHCP rule as IP_Address, for the first DNS server.
        /// </summary>
        public String? IP_DNS1
        {
            get
            {
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.IPNetworkMode == IPNetworkMode.DHCP &&
                    !(bIP_NetworkMode_IsEdited && ipNetworkMode_Edit == IPNetworkMode.Static_IP))
                    bIP_DNS1_IsEdited = false;
                if (!bIP_DNS1_IsEdited)
                    return deviceViewModel.SelectedDevice?.DeviceConfiguration?.IP_DNS1;
                else
                    return strIP_DNS1_Edit;
            }
            set
            {
                strIP_DNS1_Edit = value;
                bIP_DNS1_IsEdited = true;
            }
        }

        /// <summary>
        /// Same buffering and DHCP rule as IP_Address, for the second DNS server.
        /// </summary>
        public String? IP_DNS2
        {
            get
            {
                if (deviceViewModel.SelectedDevice?.DeviceConfiguration?.IPNetworkMode == IPNetworkMode.DHCP &&
                    !(bIP_NetworkMode_IsEdited && ipNetworkMode_Edit == IPNetworkMode.Static_IP))
                    bIP_DNS2_IsEdited = false;
                if (!bIP_DNS2_IsEdited)
                    return deviceViewModel.SelectedDevice?.DeviceConfiguration?.IP_DNS2;
                else
                    return strIP_DNS2_Edit;
            }
            set
            {
                strIP_DNS2_Edit = value;
                bIP_DNS2_IsEdited = true;
            }
        }

        /// <summary>
        /// Shows "?" when no device is selected or the status byte matches neither No nor Yes.
        /// </summary>
        public String? IP_ConnectionStatus_Text
        {
            get
            {
                String tempVarIP_ConnectionStatus_Text = "?";
                if (deviceViewModel.SelectedDevice?.DeviceIP.IP_ConnectionStatus == (byte)DeviceIP_ConnectionStatus.No)
                {
                    tempVarIP_ConnectionStatus_Text = Localizer.Instance["IPInternetConnection_No"];
                }
                else if (deviceViewModel.SelectedDevice?.DeviceIP.IP_ConnectionStatus == (byte)DeviceIP_ConnectionStatus.Yes)
                {
                    tempVarIP_ConnectionStatus_Text = Localizer.Instance["IPInternetConnection_OK"];
                }
                return tempVarIP_ConnectionStatus_Text;
            }
        }

        /// <summary>
        /// Once the mode has been edited, the pending value is shown instead of the device's. Both
        /// switches only map DHCP and Static_IP; anything else gives null, which makes Save return
        /// without sending.
        /// </summary>
        public IPNetworkModeTemplate? SelectedIPNetworkMode
        {
            get
            {
                if (!bIP_NetworkMode_IsEdited)
                    switch (deviceViewModel.SelectedDevice?.DeviceConfiguration?.IPNetworkMode)
                    {
                        case (IPNetworkMode.DHCP):
                            return IPNetworkModes.FirstOrDefault(x => x.IPNetworkMode == IPNetworkMode.DHCP);
                        case (IPNetworkMode.Static_IP):
                            return IPNetworkModes.FirstOrDefault(x => x.IPNetworkMode == IPNetworkMode.Static_IP);
                        default:
                            return null;
                    }
                else
                    switch (ipNetworkMode_Edit)
                    {
                        case (IPNetworkMode.DHCP):
                            return IPNetworkModes.FirstOrDefault(x => x.IPNetworkMode == IPNetworkMode.DHCP);
                        case (IPNetworkMode.Static_IP):
                            return IPNetworkModes.FirstOrDefault(x => x.IPNetworkMode == IPNetworkMode.Static_IP);
                        default:
                            return null;
                    }
            }
            set
            {
                // Needs a non-null template; the choice only takes effect on the device through
                // Save.
                ipNetworkMode_Edit = value!.IPNetworkMode;
                bIP_NetworkMode_IsEdited = true;
            }
        }

        /// <summary>
        /// Pending mode from the picker; read only while bIP_NetworkMode_IsEdited is true.
        /// </summary>
        IPNetworkMode? ipNetworkMode_Edit;

        /// <summary>
        /// Set to true by Save after a command has been sent; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool Saved
        {
            get;
            private set;
        }

        /// <summary>
        /// Needs a selected device and a mode that SelectedIPNetworkMode can resolve; otherwise it
        /// returns with Saved unchanged.
        /// </summary>
        public void Save()
        {
            if (deviceViewModel.SelectedDevice is not null && SelectedIPNetworkMode is not null)
            {
                // The address values come from the getters, so each one is either the buffered
                // text or the device's current value, and the DHCP rule in those getters may
                // already have dropped typed text.
                deviceViewModel.UpdateDevice(new IPNetworkModeCommand(deviceViewModel.SelectedDevice.SerialNumber, SelectedIPNetworkMode.IPNetworkMode,
                    IP_Address, IP_SubnetMask, IP_Gateway, IP_DNS1, IP_DNS2));
                Saved = true;
                // Clearing the flags makes the getters show the device values again; the network
                // mode flag stays set, so the chosen mode remains shown.
                bIP_Address_IsEdited = false;
                bIP_SubnetMask_IsEdited = false;
                bIP_Gateway_IsEdited = false;
                bIP_DNS1_IsEdited = false;
                bIP_DNS2_IsEdited = false;
            }
        }

        /// <summary>
        /// Shows the inverted relay state, or null without a device. Any non-null value starts a
        /// test of relay number 0; whether true or false is set makes no difference.
        /// </summary>
        public bool? RelayTest_Fog_Toggle
        {
            get
            {
                return !deviceViewModel.SelectedDevice?.Relay_Fog;
            }
            set
            {
                if (value != null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 0));
                }
            }
        }

        /// <summary>
        /// Same as the fog test toggle, with relay number 1.
        /// </summary>
        public bool? RelayTest_Fluid_Toggle
        {
            get
            {
                return !deviceViewModel.SelectedDevice?.Relay_Fluid;
            }
            set
            {
                if (value != null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 1));
                }
            }
        }

        /// <summary>
        /// Same as the fog test toggle, with relay number 2.
        /// </summary>
        public bool? RelayTest_Fault_Toggle
        {
            get
            {
                return !deviceViewModel.SelectedDevice?.Relay_Fault;
            }
            set
            {
                if (value != null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 2));
                }
            }
        }

        /// <summary>
        /// Same as the fog test toggle, with relay number 3.
        /// </summary>
        public bool? RelayTest_Tamper_Toggle
        {
            get
            {
                return !deviceViewModel.SelectedDevice?.Relay_Tamper;
            }
            set
            {
                if (value != null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 3));
                }
            }
        }

        /// <summary>
        /// Same as the fog test toggle, with relay number 4.
        /// </summary>
        public bool? RelayTest_AUX_Toggle
        {
            get
            {
                return !deviceViewModel.SelectedDevice?.Relay_AUX;
            }
            set
            {
                if (value != null && deviceViewModel.SelectedDevice is not null)
                {
                    deviceViewModel.RelayTest(new RelayTestCommand(deviceViewModel.SelectedDevice.SerialNumber, 4));
                }
            }
        }

    }
}
