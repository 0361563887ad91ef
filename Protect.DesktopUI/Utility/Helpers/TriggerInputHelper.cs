/*
 * Maps a nullable trigger input number to the translated name of its TriggerType. It returns null
 * for null or for numbers the enum does not define.
 */
using Protect.Architecture.Models.Enums;
using Protect.DesktopUI.Extensions;
using System;

namespace Protect.DesktopUI.Utility.Helpers;
public static class TriggerInputHelper
{
	public static string? ToReadableString(this int? triggerInput)
	{
		if (triggerInput == null)
		{
			return null;
		}
		var isDefined = Enum.IsDefined(typeof(TriggerType), triggerInput.Value);
		if (!isDefined)
		{
			return null;
		}
		return ((TriggerType)triggerInput.Value).Translate();
	}
}
