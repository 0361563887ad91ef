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
        var state = Path.Combine(Directory.CreateTempSubdirectory("protect-device").FullName, "state.json");
        using var device = Process.Start(new ProcessStartInfo("python3", $"\"{GuideTests.Program.DeviceScript}\" --serial SN123456789 --firmware 1.2.3 --state \"{state}\"") { RedirectStandardOutput = true })!;
        var comm = new Class_FCComm(NullLogger<Class_FCComm>.Instance);
        using var cancel = new CancellationTokenSource();
        Task? loop = null;
        try
        {
            comm.TryOpenComPort(device.StandardOutput.ReadLine()!);
            loop = Task.Factory.StartNew(() => comm.USBConn_task(cancel.Token), TaskCreationOptions.LongRunning);

            Assert.True(SpinWait.SpinUntil(() => comm.ConnectionState == UsbConnectionState.CONNECTED && comm.GetMachineData().SerialNumber == "SN123456789", 15000));
            Assert.Equal("1.2.3", comm.GetMachineData().SoftwareVersion);

            Assert.Equal(FcCommRetVal.OK, comm.SetBuzzer_mode(1, IndicatorModes.OFF));
            Assert.True(SpinWait.SpinUntil(() => JsonDocument.Parse(File.ReadAllText(state)).RootElement.GetProperty("buzzer_mode").GetInt32() == (int)IndicatorModes.OFF, 5000));
        }
        finally
        {
            cancel.Cancel();
            loop?.Wait(5000);
            device.Kill();
        }
    }
}
