/*
 * Carries a serial number and five optional trigger-input polarities. Any of them may be null, but
 * PolarityCommandHandler rejects the command unless all five are set, then packs them into one
 * byte with input 1 as the lowest bit.
 */
using Protect.Architecture.Commands;
using Protect.Architecture.Models.Enums;

namespace Protect.Infrastructure.Commands
{
    public class PolarityCommand : BaseCommand
    {
        public PolarityCommand(string serialNumber, Polarity? triggerInput1Polarity, Polarity? triggerInput2Polarity, Polarity? triggerInput3Polarity, Polarity? triggerInput4Polarity, Polarity? triggerInput5Polarity)
            : base(serialNumber)
        {
            TriggerInput1Polarity = triggerInput1Polarity;
            TriggerInput2Polarity = triggerInput2Polarity;
            TriggerInput3Polarity = triggerInput3Polarity;
            TriggerInput4Polarity = triggerInput4Polarity;
            TriggerInput5Polarity = triggerInput5Polarity;
        }

        /// <summary>
        /// A null value here makes the whole command fail in the handler. It is never treated as
        /// Low.
        /// </summary>
        public Polarity? TriggerInput1Polarity { get; }

        public Polarity? TriggerInput2Polarity { get; }

        public Polarity? TriggerInput3Polarity { get; }

        public Polarity? TriggerInput4Polarity { get; }

        public Polarity? TriggerInput5Polarity { get; }
    }
}
