/*
 * Manager-side contract to list an account's documents and upload one from a stream with a file
 * name and MIME type.
 */
using MelveDor.Client.Files;
using TelraZo.Services;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace TelraZo.Services
{
    public interface IDocumentService_Mngr
    {
        Task<IEnumerable<Document>> GetDocumentsAsync(long accountId);

        Task<Document> UploadDocumentAsync(long accountId, string filename, string mimetype, Stream stream);
    }
}
