/*
 * Event data carrying a ConfigApproach value that is fixed at construction and read through
 * Approach.
 */
using Protect.DesktopUI.ViewModels.Enums;
using System;

namespace Protect.DesktopUI.ViewModels.CustomEventArgs
{
	public class ConfigApproachEventArgs : EventArgs
	{
		public ConfigApproachEventArgs(ConfigApproach approach)
		{
			Approach = approach;
		}

		public ConfigApproach Approach { get; }
	}
}
