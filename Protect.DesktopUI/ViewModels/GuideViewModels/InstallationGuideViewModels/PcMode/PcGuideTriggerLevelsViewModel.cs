/*
 * Presents the five trigger-input polarities of the selected device (primary, secondary, fire,
 * tamper, aux) for the PC installation guide. Each input has a Polarity? property that reads the
 * device configuration and a bool? toggle that maps High to true and Low to false. A write never
 * targets one input alone: the setter builds a PolarityCommand carrying all five values, the new
 * one plus the other four read from the current configuration, and hands it to UpdateDevice.
 * Nothing is stored here; DeviceChanged and DeviceUpdated re-raise notifications so both
 * properties of every pair are re-read.
 */
using Protect.DesktopUI.ViewModels.StepperViewModels;
using Protect.DesktopUI.ViewModels.DeviceViewModels;
using System.Reactive.Linq;
using ReactiveUI;
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.ViewModels.Templates;
using Protect.DesktopUI.ViewModels.Interfaces;
using Protect.Architecture.Models;
using Protect.Architecture.EventArgs;
using Protect.DesktopUI.Localization;
using Protect.DesktopUI.Extensions;
using Protect.Infrastructure.Commands;

namespace Protect.DesktopUI.ViewModels.GuideViewModels.InstallationGuideViewModels.PcMode
{
    public class PcGuideTriggerLevelsViewModel : StepperViewModel, IPcGuideTriggerLevelsViewModel
    {
        #region private fields

        /// <summary>
        /// Supplies the selected device whose configuration backs every property, and receives the
        /// polarity commands.
        /// </summary>
        private readonly IDeviceViewModel deviceViewModel;

        #endregion

        #region constructor

        public PcGuideTriggerLevelsViewModel(IDeviceViewModel deviceViewModel)
        {
            this.deviceViewModel= deviceViewModel;
            // Both events lead to the same refresh, whether another device is selected or the
            // current one is updated.
            this.deviceViewModel.DeviceChanged += OnDeviceChanged;
            this.deviceViewModel.DeviceUpdated += OnDeviceUpdated;
        }

        #endregion

        #region event handlers

        private void OnDeviceChanged(object sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            this.RaiseAllProperties(GetType());
        }

        #endregion

        #region properties

        /// <summary>
        /// Bound toggle for input 1, where true means High.
        /// </summary>
        public bool? PrimaryPolarityToggle
        {
            // Returns false, not null, when PrimaryPolarity is Low or null. For example, with no
            // device selected, null == High is false, so the toggle shows off.
            get => PrimaryPolarity == Polarity.High;
            set
            {
                // A null toggle value is ignored; true sends High and false sends Low through
                // PrimaryPolarity's setter.
                if (value.HasValue)
                {
                    PrimaryPolarity = value.Value ? Polarity.High : Polarity.Low;
                }
            }
        }

        public Polarity? PrimaryPolarity
        {
            // Null when no device is selected or it has no configuration.
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityPrimary;
            set
            {
                // Null is ignored, so this property cannot clear an input.
                if (value.HasValue)
                {
                
                    // Without a selected device and configuration there is no serial number to
                    // address and no current values for the other inputs, so nothing is sent.
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration is not null)
                    {
                        // The other four values come from the getters at the moment of the call,
                        // so the command carries the device's whole current polarity set with only
                        // input 1 replaced.
                        deviceViewModel.UpdateDevice(new PolarityCommand(
                            serialNumber: deviceViewModel.SelectedDevice.SerialNumber,
                            triggerInput1Polarity: value,
                            triggerInput2Polarity: SecondaryPolarity,
                            triggerInput3Polarity: FirePolarity,
                            triggerInput4Polarity: TamperPolarity,
                            triggerInput5Polarity: AuxPolarity));
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as PrimaryPolarityToggle, for input 2.
        /// </summary>
        public bool? SecondaryPolarityToggle 
        {
            get => SecondaryPolarity == Polarity.High;
            set
            {
                if (value.HasValue)
                {
                    SecondaryPolarity = value.Value ? Polarity.High : Polarity.Low;
                }
            }
        } 

        /// <summary>
        /// Backs input 2; its setter places the new value in triggerInput2Polarity and copies the
        /// other four from the configuration.
        /// </summary>
        public Polarity? SecondaryPolarity
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolaritySecondary;
            set
            {
                if (value.HasValue)
                {
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration is not null)
                    {
                        deviceViewModel.UpdateDevice(new PolarityCommand(
                            serialNumber: deviceViewModel.SelectedDevice.SerialNumber,
                            triggerInput1Polarity: PrimaryPolarity,
                            triggerInput2Polarity: value,
                            triggerInput3Polarity: FirePolarity,
                            triggerInput4Polarity: TamperPolarity,
                            triggerInput5Polarity: AuxPolarity));
                    }
                }
            }
        }

        /// <summary>
        /// Toggle for the fire input (input 3), false when FirePolarity is Low or null.
        /// </summary>
        public bool? FirePolarityToggle
        {
            get => FirePolarity == Polarity.High;
            set
            {
                if (value.HasValue)
                {
                    FirePolarity = value.Value ? Polarity.High : Polarity.Low;
                }
            }
        }

        /// <summary>
        /// Backs input 3; the setter replaces triggerInput3Polarity only.
        /// </summary>
        public Polarity? FirePolarity
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityFire;
            set
            {
                if (value.HasValue)
                {
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration is not null)
                    {
                        deviceViewModel.UpdateDevice(new PolarityCommand(
                            serialNumber: deviceViewModel.SelectedDevice.SerialNumber,
                            triggerInput1Polarity: PrimaryPolarity,
                            triggerInput2Polarity: SecondaryPolarity,
                            triggerInput3Polarity: value,
                            triggerInput4Polarity: TamperPolarity,
                            triggerInput5Polarity: AuxPolarity));
                    }
                }
            }
        }

        /// <summary>
        /// Toggle for the tamper input (input 4), mapped the same way.
        /// </summary>
        public bool? TamperPolarityToggle
        {
            get => TamperPolarity == Polarity.High;
            set
            {
                if (value.HasValue)
                {
                    TamperPolarity = value.Value ? Polarity.High : Polarity.Low;
                }
            }
        }

        /// <summary>
        /// Backs input 4; the setter replaces triggerInput4Polarity only.
        /// </summary>
        public Polarity? TamperPolarity
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityTamper;
            set
            {
                if (value.HasValue)
                {
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration is not null)
                    {
                        deviceViewModel.UpdateDevice(new PolarityCommand(
                            serialNumber: deviceViewModel.SelectedDevice.SerialNumber,
                            triggerInput1Polarity: PrimaryPolarity,
                            triggerInput2Polarity: SecondaryPolarity,
                            triggerInput3Polarity: FirePolarity,
                            triggerInput4Polarity: value,
                            triggerInput5Polarity: AuxPolarity));
                    }
                }
            }
        }

        /// <summary>
        /// Toggle for the aux input (input 5), mapped the same way.
        /// </summary>
        public bool? AuxPolarityToggle
        {
            get => AuxPolarity == Polarity.High;
            set
            {
                if (value.HasValue)
                {
                    AuxPolarity = value.Value ? Polarity.High : Polarity.Low;
                }
            }
        }

        /// <summary>
        /// Backs input 5; the setter replaces triggerInput5Polarity only.
        /// </summary>
        public Polarity? AuxPolarity
        {
            get => deviceViewModel.SelectedDevice?.DeviceConfiguration?.TriggerInputPolarityAux;
            set
            {
                if (value.HasValue)
                {
                    if (deviceViewModel.SelectedDevice?.DeviceConfiguration is not null)
                    {
                        deviceViewModel.UpdateDevice(new PolarityCommand(
                            serialNumber: deviceViewModel.SelectedDevice.SerialNumber,
                            triggerInput1Polarity: PrimaryPolarity,
                            triggerInput2Polarity: SecondaryPolarity,
                            triggerInput3Polarity: FirePolarity,
                            triggerInput4Polarity: TamperPolarity,
                            triggerInput5Polarity: value));
                    }
                }
            }
        }

        #endregion

    }
}
