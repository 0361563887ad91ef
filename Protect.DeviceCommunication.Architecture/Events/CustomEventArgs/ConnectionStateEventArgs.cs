/*
 * Carries a UsbConnectionState through an event; State has only a getter, so it is fixed at
 * construction.
 */
using Protect.DeviceCommunication.Architecture.Models.Enums;
using System;

namespace Protect.DeviceCommunication.Architecture.Events.CustomEventArgs
{
    public class ConnectionStateEventArgs : EventArgs
    {
        public ConnectionStateEventArgs(UsbConnectionState state)
        {
            State = state;
        }

        public UsbConnectionState State { get; }
    }
}
