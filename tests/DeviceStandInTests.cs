/*
 * Connects Class_FCComm straight to the device script, with no UI, and checks the identity read, a
 * refused IP setting, a buzzer write and the event log download. The script prints its port name
 * on stdout and keeps its state in a JSON file, which the test polls to see what reached the
 * device. USBConn_task runs on a thread of its own and is cancelled and awaited before the process
 * is killed.
 */
using System.Diagnostics;
using System.Text.Json;
using Microsoft.Extensions.Logging.Abstractions;
using Protect.DeviceCommunication;
using Protect.DeviceCommunication.Architecture.Models.Enums;
using Xunit;

namespace Protect.Tests;

public class DeviceStandInTests
{
    [Fact]
    public void ConnectsToDeviceStandInAndWritesBuzzerMode()
    {
        // A new temporary folder for each run keeps the state file apart from other runs.
        var state = Path.Combine(Directory.CreateTempSubdirectory("protect-device").FullName, "state.json");
        // The script is started with a known serial and firmware so that the reads can be checked;
        // stdout is redirected to read the port name.
        using var device = Process.Start(new ProcessStartInfo("python3", $"\"{GuideTests.Program.DeviceScript}\" --serial SN123456789 --firmware 1.2.3 --state \"{state}\"") { RedirectStandardOutput = true })!;
        var comm = new Class_FCComm(NullLogger<Class_FCComm>.Instance);
        bool announced = false;
        // The OR-assignment keeps the flag true once any connected event has arrived.
        comm.ConnectionStateChanged += (_, connected) => announced |= connected;
        using var cancel = new CancellationTokenSource();
        Task? loop = null;
        try
        {
            // The script's first stdout line is the port to open.
            comm.TryOpenComPort(device.StandardOutput.ReadLine()!);
            // LongRunning gives the connection loop a dedicated thread; the token ends it in the
            // finally block.
            loop = Task.Factory.StartNew(() => comm.USBConn_task(cancel.Token), TaskCreationOptions.LongRunning);

            // Allows up to 15 seconds for the connection and for the serial number to be read
            // back.
            Assert.True(SpinWait.SpinUntil(() => comm.ConnectionState == UsbConnectionState.CONNECTED && comm.GetMachineData().SerialNumber == "SN123456789", 15000));
            Assert.Equal("1.2.3", comm.GetMachineData().SoftwareVersion);
            Assert.True(SpinWait.SpinUntil(() => announced, 5000));

            // An address that does not parse sends nothing, neither the other settings nor a restart.
            Assert.Equal(FcCommRetVal.VALIDATE_ERROR, comm.SetIPConfig(1, 0, "10.0.0.300", "255.255.255.0", "10.0.0.1", "10.0.0.1", "8.8.8.8"));
            // The OK result only means the write was accepted, so the state file is polled until
            // the buzzer mode shows OFF.
            Assert.Equal(FcCommRetVal.OK, comm.SetBuzzer_mode(1, IndicatorModes.OFF));
            Assert.True(SpinWait.SpinUntil(() => JsonDocument.Parse(File.ReadAllText(state)).RootElement.GetProperty("buzzer_mode").GetInt32() == (int)IndicatorModes.OFF, 5000));
            JsonElement stored = JsonDocument.Parse(File.ReadAllText(state)).RootElement;
            // An IP mode of 1 and zero restarts show that the refused SetIPConfig changed nothing
            // on the device.
            Assert.Equal(1, stored.GetProperty("ip").GetProperty("mode").GetInt32());
            Assert.Equal(0, stored.GetProperty("restarts").GetInt32());

            // The stand-in's log holds eight events.
            Assert.Equal(FcCommRetVal.OK, comm.ReadLogComplete(1));
            // ReadLogComplete only starts the download; entries arrive later through the
            // connection loop.
            Assert.True(SpinWait.SpinUntil(() => comm.NumberOfEventLogs() > 0, 15000));
            Assert.Equal(8, comm.NumberOfEventLogs());
        }
        finally
        {
            // Cancel the loop first and wait up to 5 seconds, then kill the script so it does not
            // outlive the test.
            cancel.Cancel();
            loop?.Wait(5000);
            device.Kill();
        }
    }
}
