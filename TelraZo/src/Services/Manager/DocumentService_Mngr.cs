/*
 * Lists and uploads files for one account within the stored company. An upload takes two calls in
 * order: a file record is created for the account and company, then the stream is uploaded to that
 * record's id. The upload's result is returned.
 */
using MelveDor.Client.Files;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace TelraZo.Services.Manager
{
    public class DocumentService_Mngr : _BaseService, IDocumentService_Mngr
    {
        public DocumentService_Mngr(IStorageService storage) : base(storage) { }

        public async Task<IEnumerable<Document>> GetDocumentsAsync(long accountId)
        {
            return await Documents.GetFilesAsync(accountId, CompanyID);
        }

        public async Task<Document> UploadDocumentAsync(long accountId, string filename, string mimetype, Stream stream)
        {
            var doc = await Documents.CreateFileAsync(new CreateFileOptions()
            {
                AccountId = accountId,
                CompanyId = CompanyID
            });

            return await Documents.UploadFileAsync(doc.Id, stream, filename, mimetype);
        }
    }
}
