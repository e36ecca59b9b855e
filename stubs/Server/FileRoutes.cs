// Stand-in for the platform's API (in memory): documents kept for an account and a company, and their bytes.
using System;
using System.Linq;
using MelveDor.Client.Files;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Dortebex.Stubs.Server
{
    internal static class FileRoutes
    {
        private static Document Out(HttpContext c, Doc d) => new Document { Id = d.Id, Url = d.Data == null ? null : $"{Http.Base(c)}/files/v3/file/{d.Id}/content" };

        public static void Map(RouteGroupBuilder api, WebApplication app, State s)
        {
            api.MapPost("/files/v3/file", async (HttpContext c) =>
            {
                var b = await Http.Body<CreateFileOptions>(c);
                lock (s)
                {
                    s.Me(c);
                    if (b.AccountId == null && b.CompanyId == null) throw Fail.Invalid("accountId", "A file belongs to an account or a company.");
                    if (b.AccountId != null) s.Member(b.AccountId.Value);
                    if (b.CompanyId != null) s.Firm(b.CompanyId.Value);
                    var d = new Doc { Id = Guid.NewGuid(), AccountId = b.AccountId, CompanyId = b.CompanyId };
                    s.Docs[d.Id] = d;
                    return Http.J(Out(c, d));
                }
            });

            api.MapPost("/files/v3/file/{id:guid}/upload", async (HttpContext c, Guid id) =>
            {
                var file = await Http.Upload(c);
                lock (s)
                {
                    s.Me(c);
                    var d = s.Docs.TryGetValue(id, out var x) ? x : throw Fail.NotFound($"File {id}");
                    (d.Data, d.Type) = (file.Data, file.Type ?? "application/octet-stream");
                    return Http.J(Out(c, d));
                }
            });

            api.MapGet("/files/v3/file/{id:guid}", (HttpContext c, Guid id) =>
            {
                lock (s) { s.Me(c); return Http.J(Out(c, s.Docs.TryGetValue(id, out var d) ? d : throw Fail.NotFound($"File {id}"))); }
            });

            api.MapGet("/files/v3/file", (HttpContext c) =>
            {
                lock (s)
                {
                    s.Me(c);
                    var account = Http.QLong(c, "account_id");
                    var company = Http.QLong(c, "company_id");
                    return Http.J(s.Docs.Values.Where(d => d.Data != null && (account == null || d.AccountId == account) && (company == null || d.CompanyId == company))
                        .Select(d => Out(c, d)).ToList());
                }
            });

            app.MapGet("/files/v3/file/{id:guid}/content", (Guid id) =>
            {
                lock (s) return s.Docs.TryGetValue(id, out var d) && d.Data != null ? Results.Bytes(d.Data, d.Type) : Results.NotFound();
            });
        }
    }
}
