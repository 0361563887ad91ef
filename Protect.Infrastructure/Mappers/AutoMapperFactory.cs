/*
 * Builds an AutoMapper mapper that copies Device objects and converts update responses and file
 * updates to and from download requests and SharePoint file downloads.
 */
using AutoMapper;
using Protect.Architecture.Models;
using Protect.Architecture.Models.SharePoint;

namespace Protect.Infrastructure.Mappers
{
    public static class AutoMapperFactory
    {
        public static Mapper CreateMapper()
        {
            var configuration = new MapperConfiguration(config =>
            {
                // A same-type map lets one Device be copied member by member into another
                // instance.
                config.CreateMap<Device, Device>();

                config.CreateMap<UpdateResponse, DownloadRequest>()
                    .ForMember(dest => dest.FilesToDownload, opt => opt.MapFrom(s => s.FileUpdates)).ReverseMap();
                // Data is never filled from a FileUpdate, and on the reverse map to FileUpdate,
                // DownloadURL is left unset.
                config.CreateMap<FileUpdate, SharePointFileDownload>()
                    .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.FileName))
                    .ForMember(dest => dest.FolderHandle, opt => opt.MapFrom(src => src.ParentFolderName))
                    .ForMember(dest => dest.MimeType, opt => opt.MapFrom(src => src.MimeType))
                    .ForMember(dest => dest.Data, opt => opt.Ignore()).ReverseMap()
                    .ForMember(dest => dest.DownloadURL, opt => opt.Ignore())
                    ;
            });
            // Each call builds and validates a fresh configuration, so callers should reuse the
            // result.
            return new Mapper(configuration);
        }
    }
}
