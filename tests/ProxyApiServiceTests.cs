/*
 * Tests the proxy API client against a local HttpListener on a free loopback port, plus the
 * installer check that reads version numbers from file names. The constructor reserves a port,
 * starts the listener and points the service's settings at it. Each test then starts the
 * background loop in Serve with its own answer function. Dispose closes the listener and deletes
 * the temporary folder.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Protect.Architecture.Models;
using Protect.Architecture.Models.SharePoint;
using Protect.Architecture.Services;
using Protect.Infrastructure.Configuration;
using Protect.Infrastructure.Services;
using Xunit;

namespace Protect.Tests;

public class ProxyApiServiceTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory().FullName;
    private readonly HttpListener listener = new();
    private readonly string baseUrl;
    private readonly ProxyApiService service;

    public ProxyApiServiceTests()
    {
        // Binding to port 0 lets the operating system pick a free port. The port is released
        // straight away so the HttpListener can take it.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        baseUrl = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}";
        tcp.Stop();
        // HttpListener only accepts prefixes that end in a slash.
        listener.Prefixes.Add(baseUrl + "/");
        listener.Start();
        // The same temp folder serves as the settings' data folder and the Folders root. The "key"
        // value matches the header the listener checks.
        service = new ProxyApiService(new Folders(dir), new ApplicationSettings(dir, "", "key", baseUrl));
    }

    // Answers every request with the text the test gives for its path (401 without the key header
    // on the API paths, as the real server does).
    private void Serve(Func<string, string> answer) => Task.Run(async () =>
    {
        // The loop runs on a pool thread and handles one request at a time.
        while (listener.IsListening)
        {
            HttpListenerContext ctx = await listener.GetContextAsync();
            string path = ctx.Request.Url!.AbsolutePath;
            // A request without the key still gets a response, but with status 401 and no body.
            if (!path.StartsWith("/files/") && ctx.Request.Headers["X-API-KEY"] != "key")
                ctx.Response.StatusCode = 401;
            else
                ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer(path)));
            // Closing the response sends it to the client.
            ctx.Response.Close();
        }
    });

    [Fact]
    public async Task ProxyApiMetadataDownloadPutsManualInInstructionsFolder()
    {
        // The download URL points under /files/, which the listener serves without the key. The
        // assertion below expects the manual from the "root:Manuals" parent folder to land in
        // Instructions.
        Serve(path => path == "/metadata/all"
            ? $$"""[{"fileId":"1","fileName":"Manual.pdf","parentFolderName":"root:Manuals","lastUpdated":"2024-05-01T10:00:00+00:00","mimeType":"application/pdf","downloadURL":"{{baseUrl}}/files/Manual.pdf"}]"""
            : "manual text");

        IEnumerable<FileUpdate> metadata = await service.GetAllFileMetaData();
        await service.DownloadUpdatedFiles(new UpdateResponse { FileUpdates = metadata });

        Assert.Equal("manual text", File.ReadAllText(Path.Combine(dir, "Instructions", "Manual.pdf")));

        // A download the server refuses fails the update and leaves the manual as it was.
        FileUpdate refused = metadata.Single();
        // A path outside /files/ gets a 401 unless the key header is sent, and the test expects
        // HttpRequestException from the download.
        refused.DownloadURL = baseUrl + "/private/Manual.pdf";
        await Assert.ThrowsAsync<HttpRequestException>(() => service.DownloadUpdatedFiles(new UpdateResponse { FileUpdates = [refused] }));
        Assert.Equal("manual text", File.ReadAllText(Path.Combine(dir, "Instructions", "Manual.pdf")));
    }

    [Fact]
    public async Task ProxyApiCheckForUpdatesIsNullWhenNothingChanged()
    {
        Serve(path => path == "/updates/check" ? """{"fileUpdates":[]}""" : "");

        // A server reply with an empty fileUpdates list is expected to come back as null rather
        // than as an empty response.
        Assert.Null(await service.CheckForUpdates(new[] { new FileUpdate { FileId = "1" } }));
    }

    [Fact]
    public void ProxyApiInstallerCountsOnlyWhenNewerThanProgram()
    {
        var installers = new InstallerService(NullLogger<InstallerService>.Instance, new Folders(dir));
        // InstallerDirPath is the temp root, so the installer subfolder is created directly inside
        // it.
        string folder = Directory.CreateDirectory(Path.Combine(dir, "IntelliSuite 2 Installer")).FullName;

        File.WriteAllText(Path.Combine(folder, "IntelliSuite 2 Installer - V1.14.pdf"), "");
        // A file without a version in its name is passed over.
        File.WriteAllText(Path.Combine(folder, "IntelliSuite 2 Installer notes.pdf"), "");
        // Both assertions hold only if the running program's version is at least 1.14 and below
        // 1.15.
        Assert.False(installers.IsNewerInstallerAvailable());

        File.WriteAllText(Path.Combine(folder, "IntelliSuite 2 Installer - V1.15.pdf"), "");
        Assert.True(installers.IsNewerInstallerAvailable());
    }

    public void Dispose()
    {
        // Closing the listener makes the pending GetContextAsync fail, which ends the Serve loop.
        listener.Close();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Instructions and firmware sit in subfolders of the temp folder, installers sit directly in
    /// it, and the instruction file list is always empty.
    /// </summary>
    private class Folders(string dir) : IInstructionsService
    {
        public string InstructionsDirPath => Path.Combine(dir, "Instructions");
        public string FirmwareDirPath => Path.Combine(dir, "Firmwares");
        public string InstallerDirPath => dir;
        public List<InstructionsFile> GetInstructionFiles() => new();
    }
}
