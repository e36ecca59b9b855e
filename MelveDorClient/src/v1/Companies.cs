/*
 * Company calls: create, update, get one or search, logo upload and delete, payment account and
 * verification details, and CSV member import. Single-company calls put company_id into the route.
 * The search puts paging and filters in the query. File uploads go through PostFileAsync with a
 * stream, a name and a MIME type.
 */
namespace MelveDor.Client.v1
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading.Tasks;
	using Model;
	using MelveDor.Client.v1.Model.Payments;
	using Flurl;

	public class Companies : _Base
	{
		public Companies(string url, string partnerKey) : base(url, partnerKey) { }

		/// <summary>
		/// The body flattens chosen Company fields plus manager.Id, so a null manager throws when
		/// manager.Id is read; a null plan is still sent as a property.
		/// </summary>
		public async Task<Company> CreateAsync(Company company, Account manager, string plan = null)
		{
			return await PostAsync<Company>("v1/companies", new
			{
				managerId = manager.Id,
				name = company.Name,
				address = company.Address,
				location = company.Location,
				telephone = company.Telephone,
				email = company.Email,
				web = company.Web,
				bookingWindow = company.BookingWindow,
				confirmMembers = company.ConfirmMembers,
				openingTime = company.OpeningTime,
				closingTime = company.ClosingTime,
				plan
			});
		}
		/// <summary>
		/// The route id comes from company.Id and the full Company is the body.
		/// </summary>
		public async Task<Company> UpdateAsync(Company company)
		{
			var seg = new Dictionary<string, string>();
			seg.Add("company_id", company.Id.ToString());
			return await this.PutAsync<Company>("v1/companies/{company_id}", company, seg);
		}
		/// <summary>
		/// Stream, name and MIME type pass straight to PostFileAsync; this method does not close
		/// the stream.
		/// </summary>
		public async Task UploadLogoAsync(long companyId, Stream stream, string filename, string mimeType)
		{
			var seg = new Dictionary<string, string>();
			seg.Add("company_id", companyId.ToString());

			await this.PostFileAsync("v1/companies/{company_id}/logo", stream, filename, mimeType, seg);
		}
		public async Task<bool> CreatePaymentOptionsAsync(long companyId, PaymentAccountDetails details)
		{
			var segs = new Dictionary<string, string>() { { "company_id", companyId.ToString() } };
			return await PostAsync<bool>("v1/companies/{company_id}/paymentaccount", details, segs);
		}
		/// <summary>
		/// The id goes into the route and includeProperties goes into the query under
		/// include_properties.
		/// </summary>
		public async Task<Company> GetAsync(long companyId, string includeProperties = null)
		{
			var segs = new Dictionary<string, string>();
			segs.Add("company_id", companyId.ToString());

			var p = new Dictionary<string, object>();
			AddOptional(p, "include_properties", includeProperties);
			return await this.GetOneAsync<Company>("v1/companies/{company_id}", segs, p);
		}
		/// <summary>
		/// Page and perPage are cast to long before AddOptional, so page 2 becomes 2L, and radius
		/// is widened from int? to long? in the same way. Coordinates use the dotted keys
		/// location.latitude and location.longitude.
		/// </summary>
		public async Task<ListResults<Company>> GetAsync(string name = null,
			double? latitude = null, double? longitude = null,
			int? radius = null,
			bool? isActive = null, string sort = null, int page = 1, int perPage = 10)
		{
			var p = new Dictionary<string, object>();
			AddOptional(p, "page", (long)page);
			AddOptional(p, "per_page", (long)perPage);
			AddOptional(p, "name", name);
			AddOptional(p, "location.latitude", latitude);
			AddOptional(p, "location.longitude", longitude);
			AddOptional(p, "radius", (radius == null ? (long?)null : (long)radius));
			AddOptional(p, "is_active", isActive);
			AddOptional(p, "sort", sort);

			return await this.GetListAsync<Company>("v1/companies", null, p);
		}
		public async Task UpdateCompanyVerificationAsync(long companyId, VerificationDetails verification)
		{
			var segs = new Dictionary<string, string>() { { "company_id", companyId.ToString() } };
			await this.PostAsync("v1/companies/{company_id}/verification", verification, segs);
		}
		public async Task DeleteLogoAsync(long companyId)
		{
			var segs = new Dictionary<string, string>() { { "company_id", companyId.ToString() } };
			await this.DeleteAsync("v1/companies/{company_id}/logo", segs);
		}

		/// <summary>
		/// Opens the file with FileMode.Open and uploads it as text/csv under its Name. It returns
		/// true once PostFileAsync finishes; no result is read from the response.
		/// </summary>
		public async Task<bool> ImportMembersAsync(long companyId, FileInfo file)
		{
			var segs = new Dictionary<string, string>() { { "company_id", companyId.ToString() } };
			await this.PostFileAsync("v1/companies/{company_id}/members/import", file.Open(FileMode.Open), file.Name, "text/csv", segs);
			return true;
		}

		/// <summary>
		/// Guard rejects a companyId below 1 (0 fails, 1 passes) and null options. Missing Collect
		/// and Type get defaults written into the caller's options object before the post to the
		/// /company/v3 route.
		/// </summary>
		public async Task<Verification> CheckVerificationAsync(long companyId, CheckVerificationOptions options)
		{
			Guard.ThrowIfLessThan(companyId, 1, nameof(companyId));
			Guard.ThrowIfNull(options, nameof(options));
			if (options.Collect == null) options.Collect = "currently_due";
			if (options.Type == null) options.Type = "custom_account_verification";

			var segs = new Dictionary<string, string>() { { "company_id", companyId.ToString() } };
			return await PostAsync<Verification>("/company/v3/companies/{company_id}/verification", options, segs);
		}


	}
}
