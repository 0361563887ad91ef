/*
 * Integration tests that build infrastructure objects directly and run them against real backends.
 * A LiteDB file in a temporary folder backs the device store. A report writer fills an HTML
 * template and renders a PDF, which is read back with iTextSharp. A command is routed by the
 * handler locator into the communication service, and the device mapper turns raw device
 * structures into a Device. The command test uses a subclass of the communication stub that
 * captures the service-date write, so the handler's arguments can be compared as one string.
 */
using System.Text;
using iTextSharp.text.pdf;
using LiteDB;
using LiteDB.Async;
using Microsoft.Extensions.Logging.Abstractions;
using Protect.Architecture.Commands;
using Protect.Architecture.Commands.Enums;
using Protect.Architecture.Models;
using Protect.Architecture.Models.Enums;
using Protect.Architecture.Models.Reports;
using Protect.DeviceCommunication;
using Protect.DeviceCommunication.Architecture.Models;
using Protect.DeviceCommunication.Architecture.Models.Enums;
using Protect.Infrastructure.Commands;
using Protect.Infrastructure.Commands.Handlers;
using Protect.Infrastructure.Configuration;
using Protect.Infrastructure.DataAccess.Repositories;
using Protect.Infrastructure.Managers;
using Protect.Infrastructure.Mappers;
using Protect.Infrastructure.Services;
using Protect.Infrastructure.Stubs;
using Xunit;

namespace Protect.Tests;

public class InfrastructureTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own folder for the
    /// database file and the Reports subfolder.
    /// </summary>
    private readonly string tempDir = Directory.CreateTempSubdirectory("protect-tests").FullName;

    [Fact]
    public async Task DeviceServiceStoresFindsAndRemovesDeviceBySerialNumber()
    {
        // These settings go on the global mapper, so they hold for every LiteDB use in the test
        // process. Logs is left out of the stored document, and SerialNumber becomes the document
        // id.
        BsonMapper.Global.Entity<Device>().Ignore(x => x.Logs);
        BsonMapper.Global.Entity<Device>().Id(x => x.SerialNumber, autoId: true);
        // The database file is password-protected and opened in LiteDB's shared connection mode.
        var db = new LiteDatabaseAsync($"Filename={Path.Combine(tempDir, "protect.db")};Password=x;connection=shared");
        using var repository = new DeviceRepository(db);
        var service = new DeviceService(repository);

        await service.StoreDevice(new Device("SN-100") { MachineName = "NGFC0" });

        Assert.Equal("NGFC0", (await service.GetDevice("SN-100")).MachineName);
        // Removal is given a new Device that holds only the serial, so the test expects removal to
        // work by serial number alone.
        await service.RemoveDevice(new Device("SN-100"));
        // After removal, the single lookup must give null and the full list must be empty.
        Assert.Null(await service.GetDevice("SN-100"));
        Assert.Empty(await service.GetDevices());
    }

    [Fact]
    public async Task ReportWriterWritesPdfHoldingTheReportValues()
    {
        // Only the first setting, the data folder, is relied on here: the report path is expected
        // under its Reports/SN-100 subfolder.
        var reportService = new ReportService(new ApplicationSettings(tempDir, "", "", ""), NullLogger<ReportService>.Instance);
        var writer = new ReportWriterService(reportService, NullLogger<ReportWriterService>.Instance);
        // The template holds #-prefixed placeholders that the writer is expected to replace with
        // report fields. FireDelay is set but has no placeholder.
        var template = new MemoryStream(Encoding.ASCII.GetBytes(
            "<html><body><p>#MACHINE_TYPE</p><p>Installer: #INSTALLER_COMPANY</p><p>Delay: #FIRE_DELAY_SECONDS s</p></body></html>"));

        string path = await writer.BuildReport(
            new PcModeInstallationReport { MachineType = "NGFC200", InstallerCompany = "Acme Alarms", FireDelay = "Yes", FireDelaySeconds = "30" },
            template, "SN-100", DateTime.UtcNow);

        var reader = new PdfReader(path);
        // The assertions search the raw content stream of page one, decoded byte for byte as
        // Latin-1, for the substituted text.
        string text = Encoding.Latin1.GetString(reader.GetPageContent(1));
        Assert.StartsWith(Path.Combine(tempDir, "Reports", "SN-100"), path);
        Assert.Contains("NGFC200", text);
        Assert.Contains("Installer: Acme Alarms", text);
        Assert.Contains("Delay: 30 s", text);
    }

    [Fact]
    public void CommandReachesDeviceThroughCommunicationService()
    {
        var fcComm = new RecordingFcComm();
        var communicationService = new CommunicationService(fcComm, null, NullLogger<CommunicationService>.Instance);
        // Two handlers are registered, so the locator has to choose the service-date handler
        // rather than take the only one.
        var locator = new CommandHandlerLocator(new List<ICommandHandler>
        {
            new BuzzerCommandHandler(communicationService),
            new ServiceDateCommandHandler(communicationService),
        });
        var command = new ServiceDateCommand("SN-100", new DateTimeOffset(2024, 3, 7, 10, 0, 0, TimeSpan.Zero), ServiceDateType.Battery);

        Assert.True(locator.LocateHandler(command).Handle(command));
        // The captured string is network id, date type, then year-month-day without zero padding.
        // A Battery date on 7 March 2024 is expected to arrive as id 1 and type 2.
        Assert.Equal("1 2 2024-3-7", fcComm.ServiceDate);
    }

    [Fact]
    public void DeviceMapperMapsDeviceData()
    {
        var mapper = new DeviceMapper(AutoMapperFactory.CreateMapper(), NullLogger<DeviceMapper>.Instance);
        // The raw configuration sets only the fields the assertions below check. Everything else
        // keeps its default.
        var config = new DataConfig
        {
            MachineId1 = "3rd Floor",
            HeatDisableLevel = 2,
            InputTriggerPol = 0b00101,
            ShotConfig = new[] { new ShotConfig { ShotType = 2, ShotTriggerInputs = 0b10 } },
        };

        // The mapper takes the three device structures and combines them into one Device.
        Device device = mapper.Map(config, new MachineData { SerialNumber = "SN-7" }, new DataStatus { TemperatureHeater = 150 });

        Assert.Equal("SN-7", device.SerialNumber);
        Assert.Equal(150, device.HeaterTemperature);
        Assert.Equal("3rd Floor", device.Identity.MachineLocation);
        // HeatDisableLevel 2 is expected to map to the lowest energy-saving mode.
        Assert.Equal(EnergySavingMode.Lowest, device.DeviceConfiguration.EnergySavingMode);
        // InputTriggerPol 0b00101 is expected to give High polarity on the primary input and Low
        // on the secondary.
        Assert.Equal(Polarity.High, device.DeviceConfiguration.TriggerInputPolarityPrimary);
        Assert.Equal(Polarity.Low, device.DeviceConfiguration.TriggerInputPolaritySecondary);
        Assert.Equal(ShotType.Turbo, device.DeviceConfiguration.MandatoryShotConfiguration.ShotType);
        // ShotTriggerInputs 0b10 has its single set bit at position 1 and is expected to list
        // input 1.
        Assert.Equal(new[] { 1 }, device.DeviceConfiguration.MandatoryShotConfiguration.TriggerInputs);
    }

    /// <summary>
    /// Records the service date written to the device; every other member is the stub's.
    /// </summary>
    private class RecordingFcComm : FcCommStub, IClass_FCComm
    {
        /// <summary>
        /// Stays null until the handler's call reaches the explicit WriteServiceDate below.
        /// </summary>
        public string ServiceDate;

        /// <summary>
        /// Re-implementing this one interface member explicitly takes over only this call made
        /// through IClass_FCComm, and the stub's other members keep answering.
        /// </summary>
        FcCommRetVal IClass_FCComm.WriteServiceDate(ushort u16FCNetworkID, byte u8ServiceDateType, ushort u16Year, byte u8Month, byte u8Day)
        {
            ServiceDate = $"{u16FCNetworkID} {u8ServiceDateType} {u16Year}-{u8Month}-{u8Day}";
            return FcCommRetVal.OK;
        }
    }
}
