/*
 * Turns the five nullable trigger-input polarities of a PolarityCommand into one byte for the
 * communication service. Validate first logs every missing polarity and stops the send if any is
 * null. Handle then sets one bit per input in a BitArray and copies it into a single byte, which
 * is passed to SetInputLevel.
 */
using Microsoft.Extensions.Logging;
using Protect.Architecture.Commands;
using Protect.Architecture.Managers;
using Protect.Architecture.Models.Enums;
using System.Collections;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class PolarityCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;
        private readonly ILogger<PolarityCommandHandler> logger;

        public PolarityCommandHandler(ICommunicationService communicationService, ILogger<PolarityCommandHandler> logger)
        {
            this.communicationService = communicationService;
            this.logger = logger;
        }

        /// <summary>
        /// All five polarities must be set, or nothing is sent. Each input becomes one bit of a
        /// single byte, set when the polarity is High.
        /// </summary>
        public bool Handle(ICommand command)
        {
            if (command is PolarityCommand polarityCommand)
            {
                // This check has to come first. The comparisons below treat a null polarity like
                // Low, because null == Polarity.High is false, so a missing input would otherwise
                // silently clear its bit.
                if (!Validate(polarityCommand))
                {
                    return false;
                }

                // Eight bits let CopyTo fill exactly one byte. Bits 5 to 7 are never set, so the
                // value ranges from 0 to 31.
                var bitArray = new BitArray(8);
                bitArray.SetAll(false);

                var i = 0;
                // Input 1 maps to bit 0, the least significant bit, up to input 5 at bit 4. For
                // example inputs 1 and 3 High give 0b00101 = 5.
                bitArray.Set(i++, polarityCommand.TriggerInput1Polarity == Polarity.High);
                bitArray.Set(i++, polarityCommand.TriggerInput2Polarity == Polarity.High);
                bitArray.Set(i++, polarityCommand.TriggerInput3Polarity == Polarity.High);
                bitArray.Set(i++, polarityCommand.TriggerInput4Polarity == Polarity.High);
                bitArray.Set(i, polarityCommand.TriggerInput5Polarity == Polarity.High); // last value doesn't have to increment

                var bytes = new byte[1];
                // CopyTo packs bit 0 into the least significant bit of bytes[0], which is what
                // places input 1 lowest. For example, all five inputs High give 0b11111 = 31.
                bitArray.CopyTo(bytes, 0);
                var value = bytes[0];

                return communicationService.SetInputLevel(value);
            }

            return false;
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(PolarityCommand);
        }

        /// <summary>
        /// Checks all five inputs before returning and logs one error per null input. For example,
        /// inputs 2 and 4 missing produce two log entries and false.
        /// </summary>
        private bool Validate(PolarityCommand command)
        {
            var isValid = true;

            if (command.TriggerInput1Polarity == null)
            {
                logger.LogError($"{nameof(command.TriggerInput1Polarity)} was null. Failed to execute command {nameof(PolarityCommand)}");
                isValid = false;
            }
            if (command.TriggerInput2Polarity == null)
            {
                logger.LogError($"{nameof(command.TriggerInput2Polarity)} was null. Failed to execute command {nameof(PolarityCommand)}");
                isValid = false;
            }
            if (command.TriggerInput3Polarity == null)
            {
                logger.LogError($"{nameof(command.TriggerInput3Polarity)} was null. Failed to execute command {nameof(PolarityCommand)}");
                isValid = false;
            }
            if (command.TriggerInput4Polarity == null)
            {
                logger.LogError($"{nameof(command.TriggerInput4Polarity)} was null. Failed to execute command {nameof(PolarityCommand)}");
                isValid = false;
            }
            if (command.TriggerInput5Polarity == null)
            {
                logger.LogError($"{nameof(command.TriggerInput5Polarity)} was null. Failed to execute command {nameof(PolarityCommand)}");
                isValid = false;
            }

            return isValid;
        }
    }
}
