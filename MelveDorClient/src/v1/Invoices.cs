/*
 * Wraps the invoice endpoints: fetching one invoice by id, listing invoices with an optional
 * company filter plus paging and sorting, and downloading an invoice's file as raw bytes. Each id
 * is turned into text under the invoice_id key so it can fill the matching placeholder in the
 * path.
 */
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class Invoices : _Base
    {
        public Invoices(string baseUrl, string partnerKey)
            : base(baseUrl, partnerKey)
        {
        }

        public async Task<Invoice> GetAsync(long invoiceId)
        {
            var segments = new Dictionary<string, string> { { "invoice_id", invoiceId.ToString() } };
            return await GetOneAsync<Invoice>("v1/invoices/{invoice_id}", segments);
        }

        public async Task<ListResults<Invoice>> GetAsync(long? companyId = null, int page = 1, int perPage = 10, string sort = "date")
        {
            var parameters = new Dictionary<string, object>();
            // A null companyId is handed to AddOptional as is. The defaults ask for page 1 of 10
            // invoices sorted by date.
            AddOptional(parameters, "company_id", companyId);
            AddPaging(parameters, page, perPage);
            AddSorting(parameters, sort);

            return await GetListAsync<Invoice>("v1/invoices", null, parameters);
        }

        public async Task<byte[]> DownloadAsync(long id)
        {
            var segments = new Dictionary<string, string> { { "invoice_id", id.ToString() } };
            return await DownloadFileAsync("v1/invoices/{invoice_id}/download", segments);
        }
    }
}
