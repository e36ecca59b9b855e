/*
 * Wraps the file routes of a remote service. Each method checks its arguments with Guard, then
 * passes a route, any path segment values and any query values to request helpers inherited from
 * _Base, and returns the Document result. An upload takes two calls in order. The stream is first
 * posted to the file's upload route, and the result of that post is discarded. The file is then
 * fetched again by id, so the caller receives a Document.
 */
namespace MelveDor.Client.Files
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.IO;
    using MelveDor.Client.v1;

    public class Files : _Base
    {
        /// <summary>
        /// Shared route prefix; the upload and single-file routes append the file id to it.
        /// </summary>
        private const string ROUTE = "files/v3/file";

        public Files(String baseUrl, string partnerKey)
            : base(baseUrl, partnerKey)
        {
        }

        public async Task<Document> CreateFileAsync(CreateFileOptions options)
        {
            Guard.ThrowIfNull(options, "options");

            return await PostAsync<Document>(ROUTE, options);
        }

        public async Task<IEnumerable<Document>> GetFilesAsync(long accountId, long? companyId)
        {
            // Account ids below 1 throw before any request is made. companyId is optional and goes
            // into the query dictionary unchanged, even when it is null.
            Guard.ThrowIfLessThan(accountId, 1, "accountId");

            return await GetAsync<Document>(ROUTE, null, new Dictionary<String, Object>()
            {
                {"account_id", accountId},
                {"company_id", companyId},
            });
        }

        public async Task<Document> UploadFileAsync(Guid fileId, Stream stream, string filename, string mimetype)
        {
            Guard.ThrowIfNull(stream, "stream");

            var segments = new Dictionary<String, String>()
            {
                { "file_id", fileId.ToString() }
            };

            await PostFileAsync(ROUTE + "/" + fileId + "/upload", stream, filename, mimetype, segments);
            return await GetOneAsync<Document>(ROUTE + "/" + fileId, segments);
        }

        public async Task<Document> GetFileAsync(Guid fileId)
        {
            Guard.ThrowIfNull(fileId, "fileId");

            // The {file_id} placeholder is filled from the segments dictionary, whereas the upload
            // route concatenates the id directly into the string.
            return await GetOneAsync<Document>(ROUTE + "/{file_id}", new Dictionary<String, String>()
            {
                { "file_id", fileId.ToString() }
            });
        }
    }
}
