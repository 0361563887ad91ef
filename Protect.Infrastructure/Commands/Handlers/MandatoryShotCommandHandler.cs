/*
 * Checks a MandatoryShotCommand against null fields and the configured minimum visibility, logging
 * each problem. Only when every check passes does it convert the delay and shot type to bytes and
 * send the full shot configuration to the communication service. A failed check returns false, and
 * nothing is sent.
 */
using Microsoft.Extensions.Logging;
using Protect.Architecture.Commands;
using Protect.Architecture.Configuration;
using Protect.Architecture.Managers;

namespace Protect.Infrastructure.Commands.Handlers
{
    public class MandatoryShotCommandHandler : ICommandHandler
    {
        private readonly ICommunicationService communicationService;
        private readonly IDomainSettings domainSettings;
        private readonly ILogger<MandatoryShotCommandHandler> logger;

        public MandatoryShotCommandHandler(ICommunicationService communicationService, IDomainSettings domainSettings, ILogger<MandatoryShotCommandHandler> logger)
        {
            this.communicationService = communicationService;
            this.domainSettings = domainSettings;
            this.logger = logger;
        }

        public bool Handle(ICommand command)
        {
            if (command is MandatoryShotCommand mandatoryShotCommand)
            {
                // Validation must come before the conversions below, because they read the
                // nullable fields with ! and .Value.
                if (!Validate(mandatoryShotCommand))
                {
                    return false;
                }

                // Validate has already rejected a null ShotDelay, so this cast never meets a null.
                var delay = (byte)mandatoryShotCommand.ShotDelay!;
                byte shotType = (byte)mandatoryShotCommand.ShotType;
                // PulseDuration, Visibility and VolumeToCover are read with .Value, which is sound
                // only after Validate. TriggerInputs is passed as is.
                return communicationService.SetMandatoryShotConfig(shotType, mandatoryShotCommand.TriggerInputs, mandatoryShotCommand.PulseDuration!.Value, mandatoryShotCommand.Visibility!.Value, mandatoryShotCommand.VolumeToCover!.Value, delay);
            }

            return false;
        }

        public bool CanHandle(ICommand command)
        {
            return command.GetType() == typeof(MandatoryShotCommand);
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so one call logs every bad
        /// field. For example, a command with both ShotDelay and PulseDuration null logs two errors
        /// and returns false.
        /// </summary>
        private bool Validate(MandatoryShotCommand command)
        {
            var isValid = true;

            if (command.ShotDelay == null)
            {
                logger.LogError($"ShotDelay was null. Failed to execute command {nameof(MandatoryShotCommand)}");
                isValid = false;
            }
            if (command.Visibility == null)
            {
                logger.LogError($"Visibility was null. Failed to execute command {nameof(MandatoryShotCommand)}");
                isValid = false;
            }
            else if (command.Visibility < domainSettings.MinimumVisibility)
            {
                // This branch is reached only when Visibility is not null. A value equal to
                // MinimumVisibility passes; only strictly lower values fail.
                logger.LogError($"{nameof(command.Visibility)} was {command.Visibility} which is below {domainSettings.MinimumVisibility}. Failed to execute command {nameof(MandatoryShotCommand)}");
                isValid = false;
            }
            if (command.PulseDuration == null)
            {
                logger.LogError($"PulseDuration was null. Failed to execute command {nameof(MandatoryShotCommand)}");
                isValid = false;
            }
            if (command.VolumeToCover == null)
            {
                logger.LogError($"VolumeToCover was null. Failed to execute command {nameof(MandatoryShotCommand)}");
                isValid = false;
            }

            return isValid;
        }
    }
}
