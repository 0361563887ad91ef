/*
 * Sends JSON GET and POST requests and file downloads through one static HttpClient shared by
 * every instance; that client accepts application/json and times out after ten minutes. Each
 * instance keeps an authorization scheme and value, applied to every request once both are set,
 * and a dictionary of extra headers that the next request takes and then clears. GetDataAsync and
 * PostDataAsync deserialize a successful body into the requested type and return default on any
 * error status. DownloadFileAsync instead throws on an error status and buffers the body into the
 * given file object. Auth and headers must be set before the call they belong to.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Protect.Architecture.Models.SharePoint;
using Protect.Infrastructure.Extensions;

namespace Protect.Infrastructure.DataAccess.Clients
{
    public class ProtectHttpClient
    {
        /// <summary>
        /// Static, so the timeout and Accept header set in the static constructor apply to requests
        /// from all instances.
        /// </summary>
        private static readonly HttpClient client;
        /// <summary>
        /// Auth is sent only when both authType and authValue are non-null, and it stays in place
        /// for every later request until it is overwritten.
        /// </summary>
        private string authValue { get; set; }
        private string authType { get; set; }
        /// <summary>
        /// Holds pending per-request headers; every send method copies them onto its request and
        /// then clears them.
        /// </summary>
        private Dictionary<string, string> headers { get; set; }

        public ProtectHttpClient()
        {
            headers = new Dictionary<string, string>();
        }

        static ProtectHttpClient()
        {
            client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.Timeout = TimeSpan.FromMinutes(10);
        }

        /// <summary>
        /// The key becomes the scheme, for example Bearer, and the value becomes the parameter of
        /// the Authorization header.
        /// </summary>
        public void AddHttpAuthenticationHeader(string key, string value)
        {
            authType = key;
            authValue = value;
        }

        /// <summary>
        /// Throws on a duplicate key until the pending headers are taken by the next request.
        /// </summary>
        public void AddHeader(string key, string value)
        {
            headers.Add(key, value);
        }

        public async Task<T> GetDataAsync<T>(string source, CancellationToken cancellationToken = default)
        {
            // new Uri throws UriFormatException for a relative or malformed source before anything
            // is sent.
            using var request = new HttpRequestMessage(HttpMethod.Get, new Uri(source));

            if(authType != null && authValue != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue(authType, authValue);
            }

            if(headers.Count > 0)
            {
                foreach(var keyValuePair in headers)
                {
                    // If a header name or value is rejected here, the exception skips the Clear
                    // below and the headers stay pending.
                    request.Headers.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            // Clearing here means headers added with AddHeader apply to exactly one request.
            headers.Clear();
            // ResponseHeadersRead returns once headers arrive, so the body is read as a stream
            // rather than buffered first.
            using var result = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            using var content = await result.Content.ReadAsStreamAsync();

            if (result.IsSuccessStatusCode)
                return JsonSerializer.Deserialize<T>(content);

            // An error body is read and dropped; the caller sees only default, which is null for
            // reference types and zero for numbers.
            await StreamToStringAsync(content);
            return default;
        }

        public async Task<TResponse> PostDataAsync<T, TResponse>(
            string source, 
            T values, 
            CancellationToken cancellationToken = default)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, new Uri(source));
            if (authType != null && authValue != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue(authType, authValue);
            }

            if (headers.Count > 0)
            {
                foreach (var keyValuePair in headers)
                {
                    request.Headers.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            headers.Clear();

            // Values are serialized with System.Text.Json defaults and sent with an
            // application/json content type.
            var transformedValues = new StringContent(JsonSerializer.Serialize(values))
            {
                Headers =
                {
                ContentType = new MediaTypeHeaderValue("application/json")
                }
            };

            request.Content = transformedValues;

            using var result = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            using var responseContent = await result.Content.ReadAsStreamAsync();

            if (result.IsSuccessStatusCode)
            {
                // A 204 response has no body to parse, so default is returned instead of
                // deserializing an empty stream, which would throw.
                if (result.StatusCode == System.Net.HttpStatusCode.NoContent)
                    return default;
                return JsonSerializer.Deserialize<TResponse>(responseContent);
            }
                

            await StreamToStringAsync(responseContent);
            return default;
        }

        public async Task<SharePointFileDownload> DownloadFileAsync(string source, SharePointFileDownload sharePointFile)
        {
            // Checked up front so a relative or malformed source fails with
            // InvalidOperationException rather than UriFormatException.
            if (!Uri.TryCreate(source, UriKind.Absolute, out _))
            {
                throw new InvalidOperationException("URI is invalid.");
            }

            using var request = new HttpRequestMessage(HttpMethod.Get, new Uri(source));

            if (authType != null && authValue != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue(authType, authValue);
            }

            if (headers.Count > 0)
            {
                foreach (var keyValuePair in headers)
                {
                    request.Headers.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            headers.Clear();

            // This call takes no cancellation token; an error status throws, so no error body is
            // stored as file data.
            using var result = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            // Throws HttpRequestException for any non-success status.
            result.EnsureSuccessStatusCode();

            // The whole file is buffered in memory before it is wrapped.
            var data = await result.Content.ReadAsByteArrayAsync();
            // Mutates the caller's object and returns that same instance; Position 0 lets readers
            // start at the first byte.
            sharePointFile.Data = new System.IO.MemoryStream(data)
            {
                Position = 0
            };

            return sharePointFile;
        }

        /// <summary>
        /// Returns null when the stream is null; otherwise the reader disposes the stream once it
        /// has read it.
        /// </summary>
        private async Task<string> StreamToStringAsync(System.IO.Stream stream)
        {
            string content = null;
            if (stream != null)
            {
                using var sr = new System.IO.StreamReader(stream);
                content = await sr.ReadToEndAsync();
            }

            return content;
        }
    }
}
