/*
 * Asks a proxy HTTP API which of the caller's files have updates, then downloads those files into
 * local manual, firmware and installer folders. CheckForUpdates posts the file list with the API
 * key header, and its non-null result is the input DownloadUpdatedFiles takes. Downloads run at
 * the same time, and each zip archive is replaced by its entries, which keep the archive's folder
 * handle. Each file is routed by the folder part of its handle and written under its own name,
 * after that folder is optionally emptied once per call.
 */
using AutoMapper;
using Protect.Architecture.Configuration;
using Protect.Architecture.Models.SharePoint;
using Protect.Architecture.Services;
using Protect.Infrastructure.DataAccess.Clients;
using Protect.Infrastructure.Extensions;
using Protect.Infrastructure.Helpers;
using Protect.Infrastructure.Mappers;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace Protect.Infrastructure.Services
{
    public class ProxyApiService : IProxyApiService
    {
        /// <summary>
        /// Read once from settings in the constructor; each endpoint URL is this value with a path
        /// such as "/updates/check" appended.
        /// </summary>
        private readonly string BaseUrl;

        private readonly Architecture.Services.IInstructionsService instructionsService;
        private readonly IApplicationSettings settings;

        /// <summary>
        /// Built once per instance and used to turn each FileUpdate entry into a
        /// SharePointFileDownload target.
        /// </summary>
        private Mapper mapper;


        public ProxyApiService(Architecture.Services.IInstructionsService instructionsService, IApplicationSettings settings)
        {
            mapper = AutoMapperFactory.CreateMapper();
            this.instructionsService = instructionsService;
            this.settings = settings;
            BaseUrl = settings.ProxyAPIBaseUrl;
        }


        public async Task<UpdateResponse?> CheckForUpdates(IEnumerable<FileUpdate> files)
        {
            var httpClient = new ProtectHttpClient();
            httpClient.AddHeader(SharePointApiConstants.ApiKey, settings.ApiKey);

            var response = await httpClient.PostDataAsync<UpdateRequest, UpdateResponse>(BaseUrl + "/updates/check", new UpdateRequest()
            {
                FileUpdates = files
            });

            // A null response and an empty FileUpdates list both become null, so callers only need
            // a null check before downloading.
            if (response?.FileUpdates == null || response.FileUpdates.Any() == false)
            {
                return null;
            }

            return response;
        }

        public async Task DownloadUpdatedFiles(UpdateResponse response)
        {
            var httpClient = new ProtectHttpClient();

            _ = mapper.Map<DownloadRequest>(response);

            // Every download is started before any is awaited, and WhenAll returns the results in
            // the order of response.FileUpdates.
            var tasks = new List<Task<SharePointFileDownload?>>();

            foreach (var file in response.FileUpdates)
            {
                var toDownload = mapper.Map<SharePointFileDownload>(file);

                tasks.Add(httpClient.DownloadFileAsync(file.DownloadURL, toDownload));
            }

            var results = (await Task.WhenAll(tasks)).ToList();

            // Each archive taken out by RemoveWhere is expanded, and its entries are appended to
            // the list in its place. One zip holding three files therefore leaves those three
            // files in the list instead of the archive.
            if (results.Any(d => d.MimeType == "application/zip"))
            {
                foreach (var zipFile in results.RemoveWhere(d => d.MimeType == "application/zip"))
                {
                    results.AddRange(UnzipFile(zipFile.Data, zipFile.FolderHandle));
                }
            }

            // These flags empty a folder only at the first file routed there. Later files from the
            // same batch are then added beside it instead of deleting each other.
            bool manualCleanup = true;
            bool firmwareCleanup = false;
            bool installerCleanup = true;

            // Only the second part of the extracted handle picks the folder. A result whose handle
            // matches none of the three known folders is not written anywhere.
            foreach (var result in results)
            {
                (string, string) extracted = SharePointHelper.ExtractFolderHandle(result.FolderHandle);

                if (extracted.Item2 == SharePointApiConstants.ManualsFolderHandle)
                {
                    _ = Directory.CreateDirectory(instructionsService.InstructionsDirPath ?? "");

                    if (manualCleanup)
                    {
                        foreach (var file in Directory.GetFiles(instructionsService.InstructionsDirPath ?? "").Select(x => new FileInfo(x)))
                        {
                            file.Delete();
                        }

                        manualCleanup = false;
                    }

                    // File.Create overwrites an existing file, so two results with the same name
                    // for one folder leave only the last one.
                    using var fileStream = File.Create(Path.Combine(instructionsService.InstructionsDirPath, result.Name));

                    result.Data.CopyTo(fileStream);

                }
                else if (extracted.Item2 == SharePointApiConstants.FirmwareFolderHandle)
                {
                    _ = Directory.CreateDirectory(instructionsService.FirmwareDirPath ?? "");

                    if (firmwareCleanup)
                    {
                        foreach (var file in Directory.GetFiles(instructionsService.FirmwareDirPath ?? "").Select(x => new FileInfo(x)))
                        {
                            file.Delete();
                        }

                        firmwareCleanup = false;
                    }

                    using var fileStream = File.Create(Path.Combine(instructionsService.FirmwareDirPath, result.Name));

                    result.Data.CopyTo(fileStream);
                }
                else if (extracted.Item2 == SharePointApiConstants.InstallerFolderHandle)
                {
                    // Installer files go into a fixed subfolder of InstallerDirPath, and that same
                    // combined path is used for creating, clearing and writing.
                    _ = Directory.CreateDirectory(Path.Combine(instructionsService.InstallerDirPath, "IntelliSuite 2 Installer"));

                    if (installerCleanup)
                    {
                        foreach (var file in Directory.GetFiles(Path.Combine(instructionsService.InstallerDirPath, "IntelliSuite 2 Installer")).Select(x => new FileInfo(x)))
                        {
                            file.Delete();
                        }

                        installerCleanup = false;
                    }

                    using var fileStream = File.Create(Path.Combine(instructionsService.InstallerDirPath, "IntelliSuite 2 Installer", result.Name));

                    result.Data.CopyTo(fileStream);
                }
            }
        }

        /// <summary>
        /// The archive is opened with leaveOpen set to true, so disposing it does not close the
        /// downloaded stream. Each entry becomes a new download that keeps the archive's folder
        /// handle.
        /// </summary>
        private IEnumerable<SharePointFileDownload> UnzipFile(Stream stream, string folderHandle)
        {
            using var zip = new ZipArchive(stream, ZipArchiveMode.Read, true);

            var results = new List<SharePointFileDownload>();

            foreach (var file in zip.Entries)
            {
                // Directory entries have an empty Name and are skipped. Nested files keep only
                // their file name, not their path inside the archive.
                if (string.IsNullOrWhiteSpace(file.Name))
                {
                    continue;
                }

                using var innerStream = file.Open();

                var result = new SharePointFileDownload
                {
                    Name = file.Name,
                    FolderHandle = folderHandle
                };

                innerStream.CopyTo(result.Data);
                // CopyTo leaves the position at the end of the stream, so rewinding is what lets
                // the later write to disk copy the data.
                result.Data.Position = 0;

                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// Returns the server's metadata for all files as received, using the same API key header,
        /// without filtering it or handling a null result.
        /// </summary>
        public async Task<IEnumerable<FileUpdate>?> GetAllFileMetaData()
        {
            var httpClient = new ProtectHttpClient();
            httpClient.AddHeader(SharePointApiConstants.ApiKey, settings.ApiKey);

            return await httpClient.GetDataAsync<IEnumerable<FileUpdate>>(BaseUrl + "/metadata/all");
        }
    }
}
